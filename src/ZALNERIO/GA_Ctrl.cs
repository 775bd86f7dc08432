/*
 * Provides overloads that turn a string, bool or int last argument, and an int middle argument,
 * into text by concatenation and forward category, action and label to AnalyticsCtrl.PostEvent.
 */
using UnityEngine;

namespace ZALNERIO {
    public class GA_Ctrl
    {
        public static void GA_EVENT(string category, string action, string label) {
            AnalyticsCtrl.PostEvent(category, action, "" + label);
        }

        public static void GA_EVENT(string category, string action, bool State) {
            AnalyticsCtrl.PostEvent(category, action, "" + State);
        }

        public static void GA_EVENT(string location, string Type, int State)
        {
            AnalyticsCtrl.PostEvent(location, Type, "" + State);
        }

        public static void GA_EVENT(string location, int Type, int State)
        {
            AnalyticsCtrl.PostEvent(location, "" + Type, "" + State);
        }
    }
}

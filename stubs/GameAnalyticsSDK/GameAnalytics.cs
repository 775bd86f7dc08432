// Stand-in for the GameAnalytics SDK: the GameAnalytics entry point and GA_Wrapper, which records each event as a line of text and logs it.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public enum GAResourceFlowType { Undefined, Source, Sink }

    public class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            GameAnalyticsSDK.Events.GA_Design.NewEvent(eventName);
        }
    }
}

namespace GameAnalyticsSDK.Setup
{
}

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        /// <summary>
        /// Events only collect in this list and the log here; the GameAnalytics SDK sends them to
        /// its servers instead.
        /// </summary>
        public static List<string> events = new List<string>();

        public static void AddDesignEvent(string eventName)
        {
            Record("design " + eventName);
        }

        public static void AddDesignEvent(string eventName, float value)
        {
            Record("design " + eventName + " " + Number(value));
        }

        public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            Record("progression " + Progression(progressionStatus, progression01, progression02, progression03));
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            Record("progression " + Progression(progressionStatus, progression01, progression02, progression03) + " score " + score.ToString(CultureInfo.InvariantCulture));
        }

        public static void AddResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("resource " + flowType + ":" + currency + ":" + Number(amount) + ":" + itemType + ":" + itemId);
        }

        private static string Progression(GAProgressionStatus status, string progression01, string progression02, string progression03)
        {
            List<string> parts = new List<string> { status.ToString() };
            foreach (string level in new[] { progression01, progression02, progression03 })
            {
                if (!string.IsNullOrEmpty(level))
                {
                    parts.Add(level);
                }
            }
            return string.Join(":", parts);
        }

        private static string Number(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static void Record(string line)
        {
            events.Add(line);
            Debug.Log("GameAnalytics " + line);
        }
    }
}

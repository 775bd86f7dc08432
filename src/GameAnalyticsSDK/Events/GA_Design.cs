/*
 * Turns a design event call into a GA_Wrapper.AddDesignEvent call, passing the value only when the
 * caller supplied one; both public overloads go through CreateNewEvent.
 */
using UnityEngine;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Wrapper;
using GameAnalyticsSDK.Setup;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Design
    {

        public static void NewEvent(string eventName, float eventValue)
        {
            CreateNewEvent(eventName, eventValue);
        }

        public static void NewEvent(string eventName)
        {
            CreateNewEvent(eventName, null);
        }

        /// <summary>
        /// A null value selects the value-less wrapper call, so NewEvent(name) records no value,
        /// while NewEvent(name, 0f) still passes 0.
        /// </summary>
        private static void CreateNewEvent(string eventName, float? eventValue)
        {
            if (eventValue.HasValue)
            {
                GA_Wrapper.AddDesignEvent(eventName, eventValue.Value);
            }
            else
            {
                GA_Wrapper.AddDesignEvent(eventName);
            }
        }
    }
}

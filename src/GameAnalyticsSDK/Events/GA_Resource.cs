/*
 * Passes a resource flow event straight to GA_Wrapper.AddResourceEvent, with unchanged arguments
 * and no checks of its own.
 */
using UnityEngine;
using GameAnalyticsSDK.Wrapper;
using GameAnalyticsSDK.Setup;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Resource
    {
        public static void NewEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            GA_Wrapper.AddResourceEvent(flowType, currency, amount, itemType, itemId);
        }
    }
}

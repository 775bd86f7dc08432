// Stand-in for the Facebook SDK (Facebook.Unity.FB): never initialized here; app events are only logged.
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized
        {
            // Always false here; in the Facebook SDK it turns true once FB.Init completes.
            get { return false; }
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string text = "FB app event " + logEvent;
            if (valueToSum.HasValue)
            {
                text += " value " + valueToSum.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            if (parameters != null && parameters.Count > 0)
            {
                text += " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
            }
            UnityEngine.Debug.Log(text);
        }
    }
}

// Stand-in for UnityEngine's Application, Debug and the device enums they use: the device's network,
// platform and language, the log (to stderr) and opening an address (printed).
using System;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Japanese, Korean, German, French, Unknown }

    public static class Application
    {
        /// <summary>
        /// Writable here and starts reachable over a local network; Unity's is read-only and
        /// follows the device.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Fixed at Android, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (System.Globalization.CultureInfo.CurrentUICulture.Name)
                {
                    case "zh-CN": case "zh-Hans": case "zh-SG": return SystemLanguage.ChineseSimplified;
                    case "zh-TW": case "zh-Hant": case "zh-HK": return SystemLanguage.ChineseTraditional;
                }
                switch (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "zh": return SystemLanguage.Chinese;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "de": return SystemLanguage.German;
                    case "fr": return SystemLanguage.French;
                    case "en": return SystemLanguage.English;
                }
                return SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("open " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }

        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }

        public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
    }
}

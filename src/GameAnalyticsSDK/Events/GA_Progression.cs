/*
 * Forwards progression events to GA_Wrapper. Six public overloads cover one to three progression
 * levels, with or without an integer score. Each overload fills the levels it lacks with null
 * before handing off to CreateEvent, which picks the scored or unscored wrapper call.
 */
using UnityEngine;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Wrapper;
using GameAnalyticsSDK.Setup;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Progression
    {
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            CreateEvent(progressionStatus, progression01, null, null, null);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, null);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, null);
        }

        /// <summary>
        /// Passes null for the second and third levels, so the wrapper receives only progression01
        /// plus the score.
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score) {
            CreateEvent(progressionStatus, progression01, null, null, score); }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, score);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, score);
        }

        /// <summary>
        /// Only the presence of a score decides the call: a score of 0 still goes through
        /// AddProgressionEventWithScore, and null levels are passed through unchanged in either
        /// branch.
        /// </summary>
        private static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score)
        {
            if (score.HasValue)
            {
                GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value);
            }
            else
            {
                GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03);
            }
        }
    }
}

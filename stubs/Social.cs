// Stand-in for UnityEngine.Social and its local user: the player starts signed out; only a test signs in by setting LocalUser.authenticated.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public class LocalUser : ILocalUser
    {
        /// <summary>Test-only setter: true signs the player in; the host never sets it.</summary>
        public bool authenticated { get; set; }

        /// <summary>
        /// Authenticate here never signs the player in; it only passes the current authenticated
        /// flag to the callback, while Unity asks the platform to sign the user in.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social: authenticate, signed in = " + authenticated);
            if (callback != null)
            {
                callback(authenticated);
            }
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();

        public static string lastReportedBoard;
        public static long lastReportedScore;

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ShowLeaderboardUI()
        {
            if (!user.authenticated)
            {
                Debug.Log("Social: not signed in, leaderboard not shown");
                return;
            }
            Debug.Log("Social: show leaderboard");
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                Debug.Log("Social: not signed in, score " + score + " for " + board + " not reported");
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }
            lastReportedBoard = board;
            lastReportedScore = score;
            Debug.Log("Social: reported score " + score + " to " + board);
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}

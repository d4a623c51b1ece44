// Stand-in for UnityEngine.Social: sign-in succeeds only when a test sets Engine.SocialUserName; what the
// signed-in player reports or opens is recorded in Engine.SocialLog.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static LocalUser s_User = new LocalUser();

        public static ILocalUser localUser => s_User;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Record("progress:" + achievementID, callback);

        public static void ReportScore(long score, string board, Action<bool> callback) =>
            Record("score:" + board + ":" + score, callback);

        /// <summary>
        /// Unity opens the platform's UI here; these open nothing and only log an entry, and only
        /// when signed in.
        /// </summary>
        public static void ShowAchievementsUI() => Record("achievements", null);
        public static void ShowLeaderboardUI() => Record("leaderboard", null);

        internal static void Reset() => s_User = new LocalUser();

        static void Record(string entry, Action<bool> callback)
        {
            if (s_User.authenticated) Engine.SocialLog.Add(entry);
            callback?.Invoke(s_User.authenticated);
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName => authenticated ? Engine.SocialUserName : "";

            public void Authenticate(Action<bool> callback)
            {
                authenticated = Engine.SocialUserName != null;
                callback?.Invoke(authenticated);
            }
        }
    }
}

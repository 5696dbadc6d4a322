// Stand-in for the Unity engine's social platform API and Game Center. Sign-in is a service that is
// not rebuilt: it always answers "not signed in". The screens the game opens are recorded in
// Social.shownScreens, not drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Social
    {
        public static readonly List<string> shownScreens = new List<string>();

        public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();

        public static void ShowAchievementsUI()
        {
            shownScreens.Add("achievements");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { Today, Week, AllTime }

    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    internal class LocalUser : ILocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }

        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static bool completionBannerShown;

        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
            completionBannerShown = value;
        }

        public static void ShowLeaderboardUI(string leaderboardId, TimeScope timeScope)
        {
            Social.shownScreens.Add("leaderboard " + leaderboardId + " " + timeScope);
        }
    }
}

/*
 * Checks that the Game Center implementation forms ids such as LEAD_WINTER3 from a name and a
 * number, that a successful sign-in shows the completion banner, and that the service opens its
 * screens in call order.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using Xunit;

public class LeaderboardTests : EngineTest
{
    [Fact]
    public void GameCenterNamesItsIdsAndSignInAnswersTheService()
    {
        var gameCenter = new LeaderboardAchievementGameCenter();
        Assert.Equal("LEAD_WINTER3", gameCenter.GetLeaderboardId("winter", 3));
        Assert.Equal("ACH_WINTER3", gameCenter.GetAchievementId("winter", 3));

        LeaderboardAchievementService.ProcessAuthentication(true);
        Assert.True(GameCenterPlatform.completionBannerShown);
        LeaderboardAchievementService.Authenticate();
        // Calling Authenticate after a successful sign-in still leaves Authenticated false.
        Assert.False(LeaderboardAchievementService.Authenticated);

        Social.shownScreens.Clear();
        LeaderboardAchievementService.ShowLeaderboard("winter", 3);
        LeaderboardAchievementService.ShowUI();
        Assert.Equal(new[] { "leaderboard LEAD_WINTER3 AllTime", "achievements" }, Social.shownScreens);
    }
}

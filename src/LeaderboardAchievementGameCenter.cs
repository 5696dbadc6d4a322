/*
 * Game Center backend built on Unity's Social API. Sign-in results are handed to
 * LeaderboardAchievementService.ProcessAuthentication, and IDs are built from the campaign and
 * index.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class LeaderboardAchievementGameCenter : LeaderboardAchievementAbstract
{
    public override void Init()
    {
        // Makes Game Center show its own banner whenever an achievement completes.
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
    }
    public override void Authenticate()
    {
    	Social.localUser.Authenticate(LeaderboardAchievementService.ProcessAuthentication);
    }
    public override void ShowLeaderboard(string leaderboardName)
    {
        GameCenterPlatform.ShowLeaderboardUI(leaderboardName,UnityEngine.SocialPlatforms.TimeScope.AllTime);
    }

    public override string GetLeaderboardId(string campaign,int index)
    {
  		// The campaign is upper-cased and the index appended, so "forest" and 3 give
  		// "LEAD_FOREST3"; a null campaign throws.
  		return "LEAD_"+campaign.ToUpper()+index;
    }

    public override string GetAchievementId(string campaign,int index)
    {
   		return "ACH_"+campaign.ToUpper()+index;
    }

    public override void ShowUI()
    {
    	Social.ShowAchievementsUI();
    }
}

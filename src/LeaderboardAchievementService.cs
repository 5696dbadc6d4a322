using UnityEngine;

/// <summary>
/// The game's way to leaderboards and achievements, on the platform's implementation (Game Center).
/// </summary>
public static class LeaderboardAchievementService
{
	private static readonly LeaderboardAchievementAbstract platform = new LeaderboardAchievementGameCenter();

	public static bool Authenticated { get; private set; }

	public static void Authenticate()
	{
		platform.Authenticate();
	}

	/// <summary>
	/// The platform's answer to Authenticate; once signed in, the platform is set up.
	/// </summary>
	public static void ProcessAuthentication(bool success)
	{
		Authenticated = success;
		LeaderboardsButton.SyncInstance();
		if (success)
		{
			platform.Init();
		}
		else
		{
			Debug.Log("Leaderboards: not signed in");
		}
	}

	public static void ShowLeaderboard(string campaign, int index)
	{
		platform.ShowLeaderboard(platform.GetLeaderboardId(campaign, index));
	}

	public static void ShowUI()
	{
		platform.ShowUI();
	}
}

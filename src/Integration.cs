/// <summary>
/// The integration with the outside services, started by each game scene.
/// </summary>
public static class Integration
{
    /// <summary>
    /// Loads the player's progress from its local backup the first time, and signs in to the
    /// leaderboards.
    /// </summary>
    public static void Init()
    {
        if (The.progress != null)
        {
            return;
        }
        The.progress = Progress.Load();
        if (IntegrationCallbacks.OnLoadFromBackup != null)
        {
            IntegrationCallbacks.OnLoadFromBackup();
        }
        if (IntegrationCallbacks.OnProgressReady != null)
        {
            IntegrationCallbacks.OnProgressReady();
        }
        LeaderboardAchievementService.Authenticate();
    }

    /// <summary>
    /// The leaderboards work once the player is signed in to them.
    /// </summary>
    public static bool EnabledLeaderboards()
    {
        return LeaderboardAchievementService.Authenticated;
    }
}

/*
 * Shows or hides a leaderboards button and opens the leaderboard UI on click. The last instance to
 * wake is kept in a static field so SyncInstance can re-evaluate visibility from elsewhere.
 * OnDestroy clears that field only if it still points here, so a newer instance is not dropped.
 */
using UnityEngine;
/// <summary>
/// Shows leaderboards ui.
/// </summary>
public class LeaderboardsButton : SimpleButton
{
    private static LeaderboardsButton instance;

    internal void DefaultFill()
    {
    }

    void Awake()
    {
        DefaultFill();

        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        Sync();
    }

    void OnClick()
    {
        OpenLeaderboards();
    }

    void OpenLeaderboards()
    {
        LeaderboardAchievementService.ShowUI();
    }

    private void SyncVisibility()
    {
        if (Integration.EnabledLeaderboards() && !Auth.CanLoginWithGoogle())
        {
            NGUITools.SetActiveSelf(gameObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(gameObject, false);
        }
    }

    internal void Sync()
    {
        SyncVisibility();
    }

    public static void SyncInstance()
    {
        if (instance != null)
        {
            instance.Sync();
        }
    }
}

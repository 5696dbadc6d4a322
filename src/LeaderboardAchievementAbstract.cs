/*
 * Platform-neutral contract for signing in, building leaderboard and achievement IDs from a
 * campaign and index, and showing score screens; overriding Init is optional.
 */
using UnityEngine;

public abstract class LeaderboardAchievementAbstract
{
    public virtual void Init()
    {
    }
    public abstract void Authenticate();
    public abstract void ShowLeaderboard(string leaderboardName);
    public abstract string GetLeaderboardId(string campaign,int index);
    public abstract string GetAchievementId(string campaign,int index);
    public abstract void ShowUI();
}

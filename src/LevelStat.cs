using UnityEngine;

/// <summary>
/// The statistics of a finished level, written to the log.
/// </summary>
public static class LevelStat
{
    public static void CollectLevelStat(int level, int score, int stars, string source, bool won, bool replay, int usedBoosters, int startingRubies, int rubiesChange, int rubies)
    {
        Debug.Log(string.Format("Level {0}: score {1}, stars {2}, {3}{4}{5}, boosters {6}, rubies {7} {8:+0;-0;0} = {9}",
            level, score, stars, won ? "won" : "lost", replay ? " again" : string.Empty, string.IsNullOrEmpty(source) ? string.Empty : " (" + source + ")", usedBoosters, startingRubies, rubiesChange, rubies));
    }
}

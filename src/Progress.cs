using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The player's progress: the best score of each completed level, kept in prefs.
/// </summary>
public class Progress
{
    private const string PrefsKey = "progress";

    public Dictionary<string, int> levelScores { get; set; } = new Dictionary<string, int>();

    public static Progress CreateDefaultSave()
    {
        return new Progress();
    }

    public static Progress Load()
    {
        string saved = PlayerPrefs.GetString(PrefsKey, string.Empty);
        return saved != string.Empty ? JsonSerializer.Deserialize<Progress>(saved) : CreateDefaultSave();
    }

    public void Save()
    {
        PlayerPrefs.SetString(PrefsKey, JsonSerializer.Serialize(this));
        PlayerPrefs.Save();
    }
}

public static class ProgressLogic
{
    public static bool IsLevelCompleted(LevelConfigAbstract level)
    {
        return The.progress.levelScores.ContainsKey(Key(level.Campaign, level.Index));
    }

    /// <summary>
    /// Keeps the best score of the level and saves the progress.
    /// </summary>
    public static void SetLevelCompleted(Campaign campaign, int index, int score)
    {
        The.progress.levelScores.TryGetValue(Key(campaign, index), out int best);
        The.progress.levelScores[Key(campaign, index)] = Mathf.Max(best, score);
        The.progress.Save();
    }

    /// <summary>
    /// The stars of the level's best score: one for each needed score it reaches, up to three.
    /// </summary>
    public static int GetStars(LevelConfigAbstract level)
    {
        The.progress.levelScores.TryGetValue(Key(level.Campaign, level.Index), out int score);
        int stars = 0;
        while (stars < 3 && score >= level.GetNeededScoreFor(stars + 1))
        {
            stars++;
        }
        return stars;
    }

    private static string Key(Campaign campaign, int index)
    {
        return campaign + "_" + index;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine's quality levels, in their order.
/// </summary>
public enum Quality
{
    Fastest, Fast, Simple, Good, Beautiful, Fantastic
}

/// <summary>
/// The quality level the game runs at and whether it is detected by itself, both kept in prefs.
/// </summary>
public static class QualityDetection
{
    private const string LevelKey = "quality_level";
    private const string AutotuneKey = "quality_autotune";

    public static List<Quality> GetAllowedQualityLevels()
    {
        return new List<Quality> { Quality.Fast, Quality.Good, Quality.Fantastic };
    }

    public static int GetLevel()
    {
        return PlayerPrefs.GetInt(LevelKey, (int)Quality.Good);
    }

    public static Quality GetQualityLevel()
    {
        return (Quality)GetLevel();
    }

    public static bool IsAutotuneQuality()
    {
        return PlayerPrefs.GetInt(AutotuneKey, 1) == 1;
    }

    public static void SetAutotuneQuality(bool autotune)
    {
        PlayerPrefs.SetInt(AutotuneKey, autotune ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A level set by hand (autotune false) turns the detection off; save writes the prefs to disk.
    /// </summary>
    public static void SetQuality(int level, bool autotune, bool save)
    {
        PlayerPrefs.SetInt(LevelKey, level);
        PlayerPrefs.SetInt(AutotuneKey, autotune ? 1 : 0);
        if (save)
        {
            PlayerPrefs.Save();
        }
    }

    public static string Localize(Quality quality)
    {
        return Localization.Get("Quality" + quality);
    }
}

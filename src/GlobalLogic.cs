using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's boosters (kept in prefs, with the temporary ones earned in a game on top), the
/// rewards for a won level, the failures that make a level easier, and the cheats' switch.
/// </summary>
public static class GlobalLogic
{
    /// <summary>
    /// Each failure of a level adds a tenth to its limits, up to this many tenths.
    /// </summary>
    private const int MaxEasierSteps = 5;
    private const int FirstWinRubies = 1;

    private static readonly Dictionary<SpellKind, int> tempBoosters = new Dictionary<SpellKind, int>();

    public static int GetBoosterCount(SpellKind spell)
    {
        tempBoosters.TryGetValue(spell, out int temp);
        return PlayerPrefs.GetInt(BoosterKey(spell), 0) + temp;
    }

    /// <summary>
    /// A negative count takes the temporary boosters first; the count never goes below zero.
    /// </summary>
    public static void AddBoosterCount(SpellKind spell, int count)
    {
        tempBoosters.TryGetValue(spell, out int temp);
        if (count < 0 && temp > 0)
        {
            int fromTemp = Mathf.Min(temp, -count);
            tempBoosters[spell] = temp - fromTemp;
            count += fromTemp;
        }
        PlayerPrefs.SetInt(BoosterKey(spell), Mathf.Max(0, PlayerPrefs.GetInt(BoosterKey(spell), 0) + count));
        PlayerPrefs.Save();
        UpdateBoosterButton(spell);
    }

    /// <summary>
    /// A booster that lasts for this game only.
    /// </summary>
    public static void AddTempBooster(SpellKind spell, int count)
    {
        tempBoosters.TryGetValue(spell, out int temp);
        tempBoosters[spell] = temp + count;
        UpdateBoosterButton(spell);
    }

    public static void ClearTempBoosters()
    {
        tempBoosters.Clear();
    }

    public static bool CanCastNow(SpellKind spell)
    {
        return GetBoosterCount(spell) > 0;
    }

    /// <summary>
    /// A won level gives back the life spent on it; the first win of a level also gives rubies, and
    /// the level's failures are forgotten.
    /// </summary>
    public static void ApplyReward(LevelConfig level, bool firstTimeCompleted)
    {
        if (!Wealth.IsPremiumAccount())
        {
            Wealth.Add(WealthType.LIVES, 1, TransactionType.BonusIncome);
        }
        if (firstTimeCompleted)
        {
            Wealth.Add(WealthType.RUBIES, FirstWinRubies, TransactionType.BonusIncome);
        }
        PlayerPrefs.SetInt(FailedKey(level), 0);
        PlayerPrefs.Save();
    }

    public static void UpdateTimesFailed()
    {
        PlayerPrefs.SetInt(FailedKey(The.level), PlayerPrefs.GetInt(FailedKey(The.level), 0) + 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The limit grows by a tenth for each time the level was failed, up to half as much again;
    /// no limit (0) stays none. A limit of 20 after two failures is 24.
    /// </summary>
    public static int GetLimitUsingDynamicDifficulty(LevelConfigAbstract level, int limit)
    {
        if (limit <= 0)
        {
            return limit;
        }
        return limit + limit * Mathf.Min(PlayerPrefs.GetInt(FailedKey(level), 0), MaxEasierSteps) / 10;
    }

    /// <summary>
    /// In developer builds F10 turns the cheat keys on and off.
    /// </summary>
    public static void Cheats()
    {
        if (GlobalSetup.developer && Utils.GetKeyDown(KeyCode.F10))
        {
            GlobalSetup.cheats = !GlobalSetup.cheats;
        }
    }

    private static void UpdateBoosterButton(SpellKind spell)
    {
        if (IntegrationCallbacks.UpdateBoosterButton != null)
        {
            IntegrationCallbacks.UpdateBoosterButton(spell);
        }
    }

    private static string BoosterKey(SpellKind spell)
    {
        return "booster_" + spell;
    }

    private static string FailedKey(LevelConfigAbstract level)
    {
        return "failed_" + level.Campaign + "_" + level.Index;
    }
}

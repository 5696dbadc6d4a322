using System.Collections.Generic;

/// <summary>
/// The races' keys and names, their pets, and the race a selector keeps in prefs.
/// </summary>
public static class Races
{
    /// <summary>
    /// The race's localization key, which also names it in the race lists: "RaceCats".
    /// </summary>
    public static string RaceKey(Race race)
    {
        return "Race" + race;
    }

    public static string RaceString(Race race)
    {
        return Localization.Get(RaceKey(race));
    }

    /// <summary>
    /// Race and MonsterKind keep the same order from None, so Cats gives Cat.
    /// </summary>
    public static MonsterKind RaceMonster(Race race)
    {
        return (MonsterKind)(int)race;
    }

    /// <summary>
    /// The key holds an index into None followed by the allowed races, as RaceSelector keeps it;
    /// an index past them gives None.
    /// </summary>
    public static Race GetRaceFromPrefs(string key)
    {
        List<Race> races = new List<Race> { Race.None };
        races.AddRange(The.setup.AllowedRaces);
        int index = new PrefsInt(key, 0);
        return index < races.Count ? races[index] : Race.None;
    }
}

public enum VersusImageKind
{
    Normal, Small
}

public static class VersusImages
{
    /// <summary>
    /// Shows the pet's versus image from the prefab library, or none when it has none.
    /// </summary>
    public static void SetTexture(UI2DSprite sprite, ref MonsterKind monster, VersusImageKind kind)
    {
        sprite.sprite2D = PrefabLibrary.GetVersusImage(monster, kind);
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The developer's switches: the bot plays by itself, cheats turn on the cheat keys, developer
/// builds show the best hint.
/// </summary>
public class GlobalSetup
{
    public static bool bot;
    public static bool cheats;
    public static bool developer;

    /// <summary>
    /// The races a player may pick, in the order of the Race enum.
    /// </summary>
    public List<Race> AllowedRaces = new List<Race> { Race.Cats, Race.Dogs, Race.Birds };

    public static void CheckProjectSettings()
    {
        if (bot || cheats || developer)
        {
            Debug.LogWarning("Developer switches on: bot " + bot + ", cheats " + cheats + ", developer " + developer);
        }
    }
}

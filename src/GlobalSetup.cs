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

    public static void CheckProjectSettings()
    {
        if (bot || cheats || developer)
        {
            Debug.LogWarning("Developer switches on: bot " + bot + ", cheats " + cheats + ", developer " + developer);
        }
    }
}

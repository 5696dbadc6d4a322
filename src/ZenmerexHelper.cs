using UnityEngine;

/// <summary>
/// The publisher's services: the screens the player sees, for its statistics.
/// </summary>
public static class ZenmerexHelper
{
    public static void SendAppScreenHit(string screen)
    {
        Debug.Log("Screen: " + screen);
    }
}

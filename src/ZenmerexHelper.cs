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

    /// <summary>
    /// Ads show until the player buys them off.
    /// </summary>
    public static bool ShowAdsNow()
    {
        return !Billing.IsPaid("no_ads");
    }

    /// <summary>
    /// The publisher's other games are offered with the ads, and go with them.
    /// </summary>
    public static bool ShowMoreGames()
    {
        return ShowAdsNow();
    }
}

/*
 * Button shown only while ShowAdsNow returns true, checked in Awake. Clicking asks
 * IntegrationCallbacks for the no-ads popup, and Remove hides the button.
 */
using UnityEngine;
/// <summary>
/// Show NoAds popup.
/// </summary>
public class RemoveAdsButton : SimpleButton
{
    internal void DefaultFill()
    {
    }

    void Awake()
    {
        DefaultFill();
        Sync();
    }

    private void SyncVisibility()
    {
        if (ZenmerexHelper.ShowAdsNow())
        {
            NGUITools.SetActiveSelf(gameObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(gameObject, false);
        }
    }

    internal void Sync()
    {
        SyncVisibility();
    }

    public void Remove()
    {
        NGUITools.SetActiveSelf(gameObject, false);
    }

    void OnClick()
    {
        IntegrationCallbacks.ShowPopup(PopupKind.NoAdsPopup);
    }

    public void MoreGames()
    {
        // Tries the store's market URI first and falls back to a web page through Utils.OpenURL if
        // that throws.
        try
        {
            Application.OpenURL("market://search?q=pub:Example+Publisher");
        }
        catch
        {
            Utils.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
        }
    }
}

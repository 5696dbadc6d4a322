/*
 * A button that stays active only while ShowMoreGames returns true, checked once in Awake. On
 * click it opens the publisher's store search through a market URI.
 */
using UnityEngine;
/// <summary>
/// Opens the publisher's store listing, shown only when ZenmerexHelper allows it.
/// </summary>
public class MoreGamesButton : SimpleButton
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
        if (ZenmerexHelper.ShowMoreGames())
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
        // Hides the button regardless of the ShowMoreGames result; a later Sync can show it again.
        NGUITools.SetActiveSelf(gameObject, false);
    }

    void OnClick()
    {
        Debug.Log("Opening More Games!");
        MoreGames();
    }

    public void MoreGames()
    {
        // If opening the market URI throws, the web store page is opened through Utils.OpenURL
        // instead.
        try
        {
            Application.OpenURL("market://search?q=pub:Example+Publisher");
        }
        catch
        {
            Utils.OpenURL("https://play.google.com/store/apps/developer?id=Example+Publisher");
        }
    }
}

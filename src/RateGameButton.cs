/*
 * Button visible only when a rate-game popup exists, checked once in Start; clicking opens that
 * popup with a null argument.
 */
using UnityEngine;
/// <summary>
/// Display rategame popup
/// </summary>
public class RateGameButton : SimpleButton
{
    internal void DefaultFill()
    {
    }

    void Awake()
    {
        DefaultFill();
    }

    void Start()
    {
        Sync();
    }

    private void SyncVisibility()
    {
        NGUITools.SetActiveSelf(gameObject, RateGamePopup.PopupExists());
    }

    void OnClick()
    {
        RateGamePopup.ShowPopup(null);
    }

    internal void Sync()
    {
        SyncVisibility();
    }
}

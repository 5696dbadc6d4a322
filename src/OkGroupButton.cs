/*
 * Shows a link button to a group page only when okGroupUrl is set, outside game scenes, and for
 * players signed in through the Ok or OkAndroid partner kinds. Visibility is checked in Awake and
 * again on every login state change through a static event. OnDestroy unsubscribes from that event
 * so the destroyed object is not called.
 */
using UnityEngine;

public class OkGroupButton : SimpleButton
{
    public UIButton okGroupButton;
    public string okGroupUrl = string.Empty;

    internal void DefaultFill()
    {
        if (okGroupButton == null)
        {
            okGroupButton = GetComponent<UIButton>();
        }
    }

    void Awake()
    {
        DefaultFill();

        if (okGroupButton == null)
        {
            Debug.LogError("No okGroupButton found!");
            return;
        }

        // With an empty URL no click handler is attached, and SyncVisibility hides the button
        // anyway.
        if (okGroupButton != null && okGroupUrl != string.Empty)
        {
            EventDelegate.Set(okGroupButton.onClick, () =>
            {
                Utils.OpenURL(okGroupUrl);
            });
        }

        Sync();

        LoginButtons.onChangeLoginState += Sync;
    }

    void OnDestroy()
    {
        LoginButtons.onChangeLoginState -= Sync;
    }

    internal void Sync()
    {
        SyncVisibility();
    }

    private void SyncVisibility()
    {
        if (okGroupButton == null)
        {
            Debug.LogError("No okGroupButton found!");
            return;
        }

        // The game-scene check comes first, so it hides the button even when the URL and partner
        // kind would allow it.
        if (The.scenesLogic.IsGameScene())
        {
            NGUITools.SetActiveSelf(okGroupButton.gameObject, false);
            return;
        }

        if (okGroupUrl != string.Empty)
        {
            if (Auth.GetCurrentPartnerKind() == PartnerKind.Ok || Auth.GetCurrentPartnerKind() == PartnerKind.OkAndroid)
            {
                NGUITools.SetActiveSelf(okGroupButton.gameObject, true);
            }
            else
            {
                NGUITools.SetActiveSelf(okGroupButton.gameObject, false);
            }
        }
        else
        {
            NGUITools.SetActiveSelf(okGroupButton.gameObject, false);
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the popups: each is made from its prefab in the prefab library (or bare when there is
/// none), is known as open until it closes, and runs its opener's onClose when it closes.
/// </summary>
public class IngamePopup : MonoBehaviour
{
    private static readonly List<IngamePopup> shown = new List<IngamePopup>();

    public UIButton closeButton;
    private Action onClose;

    /// <summary>
    /// Whether a popup is open that pauses the game; once a game is over none does.
    /// </summary>
    public static bool PopupsShown()
    {
        shown.RemoveAll(p => p == null);
        return shown.Count > 0 && (The.gameLogicAbstract == null || The.gameLogicAbstract.CanPopupsPauseGame());
    }

    protected static T Open<T>(Action onClose) where T : IngamePopup
    {
        T prefab = PrefabLibrary.GetPopup<T>();
        T popup = prefab != null ? Instantiate(prefab) : new GameObject(typeof(T).Name).AddComponent<T>();
        popup.onClose = onClose;
        SetOnClick(popup.closeButton, popup.Close);
        shown.Add(popup);
        return popup;
    }

    public void Close()
    {
        shown.Remove(this);
        Destroy(gameObject);
        if (onClose != null)
        {
            onClose();
        }
    }

    /// <summary>
    /// A press on the button, where the popup has it, runs the action.
    /// </summary>
    protected static void SetOnClick(UIButton button, EventDelegate.Callback action)
    {
        if (button != null)
        {
            EventDelegate.Set(button.onClick, action);
        }
    }

    protected static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }
}

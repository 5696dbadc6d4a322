using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A booster's button in play: a press casts the booster, or takes back the one it armed; it shows
/// how many the player has, whether it is armed, and its progress.
/// </summary>
public class BoosterButton : MonoBehaviour
{
    private static readonly List<BoosterButton> buttons = new List<BoosterButton>();

    public SpellKind spellKind;
    public UILabel countLabel;
    public UIProgressBar progress;
    public GameObject armedMarker;
    internal bool animated;
    internal bool armed;

    void Awake()
    {
        buttons.Add(this);
    }

    void Start()
    {
        Sync();
    }

    void OnDestroy()
    {
        buttons.Remove(this);
    }

    void OnClick()
    {
        animated = false;
        if (armed)
        {
            The.gameLogic.UnCastBooster();
        }
        else
        {
            The.gameLogicAbstract.CastBooster(spellKind);
        }
    }

    private void Sync()
    {
        countLabel.text = GlobalLogic.GetBoosterCount(spellKind).ToString();
    }

    public static void UpdateBoosterButton(SpellKind spellKind)
    {
        foreach (BoosterButton button in buttons)
        {
            if (button.spellKind == spellKind)
            {
                button.Sync();
            }
        }
    }

    public static void UpdateAllButtons()
    {
        foreach (BoosterButton button in buttons)
        {
            button.Sync();
        }
    }

    public static void SetBoosterState(SpellKind spellKind, bool armed)
    {
        foreach (BoosterButton button in buttons)
        {
            if (button.spellKind == spellKind)
            {
                button.armed = armed;
                button.armedMarker.SetActive(armed);
            }
        }
    }

    public static void SetBoosterProgress(SpellKind spellKind, float value)
    {
        foreach (BoosterButton button in buttons)
        {
            if (button.spellKind == spellKind)
            {
                button.progress.value = value;
            }
        }
    }

    /// <summary>
    /// Draws the player's eye to the button until it is pressed.
    /// </summary>
    public static void AnimateBoosterButton(SpellKind spellKind)
    {
        foreach (BoosterButton button in buttons)
        {
            if (button.spellKind == spellKind)
            {
                button.animated = true;
            }
        }
    }
}

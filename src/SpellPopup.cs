using System;

/// <summary>
/// Asks the player to use a booster they own; used, it is cast on the game before onFinish runs.
/// </summary>
public class SpellPopup : IngamePopup
{
    public UIButton useButton;
    private SpellKind spell;

    public static void ShowPopup(SpellKind spell, Action onFinish)
    {
        SpellPopup popup = Open<SpellPopup>(onFinish);
        popup.spell = spell;
        SetOnClick(popup.useButton, popup.Use);
    }

    public void Use()
    {
        The.gameLogicAbstract.CastBooster(spell);
        Close();
    }
}

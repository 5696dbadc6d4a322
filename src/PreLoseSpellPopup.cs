using System;

/// <summary>
/// Offers a booster before the level is lost: taken, it is bought for rubies (or given, when the
/// offer is free); either way the popup closes and onFinish decides.
/// </summary>
public class PreLoseSpellPopup : IngamePopup
{
    public const int Price = 10;

    public UIButton takeButton;
    public UILabel reasonLabel;
    private SpellKind spell;
    private bool free;

    public static void ShowPopup(LostCondition lostCondition, SpellKind spell, bool free, Action onFinish)
    {
        PreLoseSpellPopup popup = Open<PreLoseSpellPopup>(onFinish);
        popup.spell = spell;
        popup.free = free;
        SetText(popup.reasonLabel, The.level.GetLostTargetText(lostCondition));
        SetOnClick(popup.takeButton, popup.Take);
    }

    public void Take()
    {
        if (free || Wealth.Consume(WealthType.RUBIES, Price, TransactionType.BuyBooster))
        {
            GlobalLogic.AddBoosterCount(spell, 1);
        }
        Close();
    }
}

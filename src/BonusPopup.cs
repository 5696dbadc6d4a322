using System;

/// <summary>
/// The popups that show a reward: its sprite and its name.
/// </summary>
public class BonusPopup : IngamePopup
{
    public UISprite icon;
    public UILabel nameLabel;

    protected static void Show<T>(string spriteName, string name, Action onClose) where T : BonusPopup
    {
        T popup = Open<T>(onClose);
        if (popup.icon != null)
        {
            popup.icon.spriteName = spriteName;
        }
        SetText(popup.nameLabel, name);
    }
}

/// <summary>
/// A popup of its own for one kind of bonus the server sends.
/// </summary>
public class BonusPopup<T> : BonusPopup where T : BonusPopup<T>
{
    public static void ShowPopup(BonusResponse bonus, Action onClose)
    {
        Show<T>(RewardHelper.GetRewardSpriteName(bonus), RewardHelper.GetRewardName(bonus), onClose);
    }
}

public class DailyBonusPopup : BonusPopup<DailyBonusPopup>
{
}

public class BonusPopupRuby : BonusPopup<BonusPopupRuby>
{
}

public class BonusPopupStars : BonusPopup<BonusPopupStars>
{
}

public class BonusPopupGold : BonusPopup<BonusPopupGold>
{
}

public class BonusPopupLife : BonusPopup<BonusPopupLife>
{
}

public class BonusPopupArtifact : BonusPopup<BonusPopupArtifact>
{
}

public class SmallItemPopup : BonusPopup
{
    public static void ShowPopup(string spriteName, string name, Action onClose)
    {
        Show<SmallItemPopup>(spriteName, name, onClose);
    }
}

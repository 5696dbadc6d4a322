using System;

/// <summary>
/// Tells why the level was lost.
/// </summary>
public class LiveLostPopup : IngamePopup
{
    public UILabel reasonLabel;

    public static void ShowPopup(LostCondition lostCondition, Action closeButtonAction)
    {
        LiveLostPopup popup = Open<LiveLostPopup>(closeButtonAction);
        SetText(popup.reasonLabel, The.level.GetLostTargetText(lostCondition));
    }
}

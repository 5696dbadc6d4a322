/*
 * Opens the win popup and fills its labels with the current game's score and, once progress is
 * loaded, the level's stars.
 */
using System;

/// <summary>
/// Shows the won level's score and stars.
/// </summary>
public class WinLevelPopup : IngamePopup
{
    public UILabel scoreLabel;
    public UILabel starsLabel;

    public static void ShowPopup(Action onClose)
    {
        WinLevelPopup popup = Open<WinLevelPopup>(onClose);
        SetText(popup.scoreLabel, The.gameLogic.score.ToString());
        // Without loaded progress the stars label stays blank, and ProgressLogic is not asked.
        SetText(popup.starsLabel, The.progress != null ? ProgressLogic.GetStars(The.level).ToString() : string.Empty);
    }
}

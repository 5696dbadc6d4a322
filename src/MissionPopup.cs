using System;

/// <summary>
/// Shows the level's mission before play; its play button starts the game.
/// </summary>
public class MissionPopup : IngamePopup
{
    public UIButton playButton;
    public UILabel targetLabel;

    public static void ShowPopup(LevelConfig level, Action onPlay)
    {
        MissionPopup popup = Open<MissionPopup>(onPlay);
        SetText(popup.targetLabel, level.GetFullTargetText());
        SetOnClick(popup.playButton, popup.Close);
    }
}

using System;

/// <summary>
/// Asks the player to rate the game; it exists where a scene's prefab config holds it.
/// </summary>
public class RateGamePopup : IngamePopup
{
    public static bool PopupExists()
    {
        return PrefabLibrary.GetPopup<RateGamePopup>() != null;
    }

    public static void ShowPopup(Action onClose)
    {
        Open<RateGamePopup>(onClose);
    }
}

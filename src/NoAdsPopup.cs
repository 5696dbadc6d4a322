using System;

/// <summary>
/// The popup where the ads are bought off, opened by the remove-ads button.
/// </summary>
public class NoAdsPopup : IngamePopup
{
    public static void ShowPopup(Action onClose)
    {
        Open<NoAdsPopup>(onClose);
    }
}

/// <summary>
/// The popups the integration opens by kind.
/// </summary>
public enum PopupKind
{
    NoAdsPopup
}

using System;

/// <summary>
/// What the scenes ask to hear from the integration with the outside services.
/// </summary>
public static class IntegrationCallbacks
{
    public static Action OnProgressReady;
    public static Action<string> OnLoginFailed;
    public static Action<string> OnConnectionFailed;
    public static Action OnLoadFromBackup;
    public static Action OnFriendsReceived;
    public static Action OnPaymentSystemInit;
    public static Action<SpellKind> UpdateBoosterButton;

    public static void ShowPopup(PopupKind kind)
    {
        if (kind == PopupKind.NoAdsPopup)
        {
            NoAdsPopup.ShowPopup(null);
        }
    }
}

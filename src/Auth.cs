using System;

/// <summary>
/// The partners a player signs in with.
/// </summary>
public enum PartnerKind
{
    None, Ok, OkAndroid
}

/// <summary>
/// The player's sign-in. The sign-in services are not rebuilt: the player starts with no partner,
/// and no Google sign-in is offered.
/// </summary>
public static class Auth
{
    private static PartnerKind partner;

    public static bool CanLoginWithGoogle()
    {
        return false;
    }

    public static PartnerKind GetCurrentPartnerKind()
    {
        return partner;
    }

    /// <summary>
    /// The sign-in service's answer: the partner the player is now signed in with.
    /// </summary>
    public static void Login(PartnerKind newPartner)
    {
        partner = newPartner;
        if (LoginButtons.onChangeLoginState != null)
        {
            LoginButtons.onChangeLoginState();
        }
    }
}

public static class LoginButtons
{
    /// <summary>
    /// Fires when the player signs in or out.
    /// </summary>
    public static Action onChangeLoginState;
}

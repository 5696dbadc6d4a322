/// <summary>
/// Icons that IconsHelper names in the atlas.
/// </summary>
public enum Icons
{
	VIP, AddLife, Life, Gold, Ruby, Gift, Key, Time, LifeBroken, LifeUnlimited, Star, Mail, Accept, Reject, Warning
}

public enum IconSize
{
	Normal, Big, Small, Font
}

/// <summary>
/// The player's resource kinds, and the reasons a wealth change is recorded.
/// </summary>
public enum WealthType
{
	RUBIES, LIVES, UNLIMITED_LIVES
}

public enum TransactionType
{
	BonusIncome, SpendLife, BuyBooster, Cheats
}

/*
 * Declares what a store of the player's resources and enchants must offer, leaving the storage to
 * its implementation; amounts and enchants are both keyed by WealthType, and an enchant may be
 * given with an expiry.
 */
using System;

/// <summary>
/// The player's resources and enchants, however they are kept.
/// </summary>
public interface PlayerWealth
{
	bool Fits(WealthType resourceType, int value);
	bool Consume(WealthType resourceType, int value, TransactionType type);
	int Get(WealthType resourceType);
	void Set(WealthType resourceType, int amount);
	bool HasEnchant(WealthType itemType);
	void GiveEnchant(WealthType itemType);
	void GiveEnchant(WealthType itemType, TimeSpan expiresIn);
	void RemoveEnchant(WealthType itemType);
	DateTime LastHeartIncrease { get; set; }
	void AddLocally(WealthType resourceType, int amount, TransactionType txType, DateTime when);
}

/*
 * Keeps the player's resources in one cached ServerSynchronizedWealth read from PlayerPrefs. It is
 * read on first use and again whenever Application.persistentDataPath differs from the path it was
 * read under. A missing save, or one that Deserialize turns into null, starts a new empty wealth.
 * Add and Consume write the whole state back after each change.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's wealth: a ServerSynchronizedWealth kept in prefs as its JSON.
/// </summary>
public static class Wealth
{
	private const string PrefsKey = "wealth";
	private static ServerSynchronizedWealth current;
	private static string loadedFrom;

	private static ServerSynchronizedWealth Current
	{
		get
		{
			// The path check makes a change of data folder reload the cache instead of keeping the
			// old player's wealth.
			if (current == null || loadedFrom != Application.persistentDataPath)
			{
				loadedFrom = Application.persistentDataPath;
				string saved = PlayerPrefs.GetString(PrefsKey, string.Empty);
				current = (saved != string.Empty ? ServerSynchronizedWealth.Deserialize(saved) : null) ?? new ServerSynchronizedWealth();
			}
			return current;
		}
	}

	public static int Get(WealthType type)
	{
		return Current.Get(type);
	}

	public static void Add(WealthType type, int amount, TransactionType transaction)
	{
		Current.AddLocally(type, amount, transaction, DateTime.UtcNow);
		SaveCurrentState();
	}

	public static bool Consume(WealthType type, int amount, TransactionType transaction)
	{
		bool consumed = Current.Consume(type, amount, transaction);
		// Saved whether or not the consume succeeded.
		SaveCurrentState();
		return consumed;
	}

	public static void GiveEnchant(WealthType type, TimeSpan expiresIn)
	{
		// Not saved here: the enchant reaches prefs only on a later save.
		Current.GiveEnchant(type, expiresIn);
	}

	/// <summary>
	/// A player with unlimited lives spends none.
	/// </summary>
	public static bool IsPremiumAccount()
	{
		return Current.HasEnchant(WealthType.UNLIMITED_LIVES);
	}

	public static void SaveCurrentState()
	{
		PlayerPrefs.SetString(PrefsKey, Current.Serialize());
		PlayerPrefs.Save();
	}
}

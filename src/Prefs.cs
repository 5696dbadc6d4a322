using UnityEngine;

/// <summary>
/// The game's preferences, kept by the engine's PlayerPrefs under the names of PrefsKind.
/// </summary>
public static class Prefs
{
	public static string GetString(PrefsKind key, string defaultValue)
	{
		return PlayerPrefs.GetString(key.ToString(), defaultValue);
	}

	public static void SetString(PrefsKind key, string value)
	{
		PlayerPrefs.SetString(key.ToString(), value);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}

public enum PrefsKind
{
	mailbox_prefs
}

using UnityEngine;

/// <summary>
/// A string kept in prefs under its key; reads give the default until a value is set.
/// </summary>
public class PrefsString
{
	private readonly string key;
	private readonly string defaultValue;

	public PrefsString(string key, string defaultValue)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public void SetValue(string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	public override string ToString()
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static implicit operator string(PrefsString prefs)
	{
		return prefs.ToString();
	}
}

/// <summary>
/// An int kept in prefs under its key; reads give the default until a value is set.
/// </summary>
public class PrefsInt
{
	private readonly string key;
	private readonly int defaultValue;

	public PrefsInt(string key, int defaultValue)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public void SetValue(int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public static implicit operator int(PrefsInt prefs)
	{
		return PlayerPrefs.GetInt(prefs.key, prefs.defaultValue);
	}
}

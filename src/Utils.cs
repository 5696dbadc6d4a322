using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Utils
{
	public static long UnixTimeMillis()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	public static int GetUnixTime()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// Turns "\u0444"-style escapes back into their characters; other text stays as it is.
	/// </summary>
	public static string DecodeEncodedNonAsciiCharacters(string value)
	{
		return Regex.Replace(value, @"\\u(?<Value>[a-fA-F0-9]{4})", m => ((char)int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString());
	}

	/// <summary>
	/// The text cut to at most maxLength characters; null stays null.
	/// </summary>
	public static string LimitLength(string text, int maxLength)
	{
		return text == null || text.Length <= maxLength ? text : text.Substring(0, maxLength);
	}

	/// <summary>
	/// The key went down this frame with exactly these modifiers held.
	/// </summary>
	public static bool GetKeyDown(KeyCode key, bool ctrl = false, bool alt = false, bool shift = false)
	{
		return Input.GetKeyDown(key)
			&& ctrl == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
			&& alt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
			&& shift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
	}

	public static void SetTimeScale(float scale)
	{
		Time.timeScale = scale;
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
}

using System;
using System.Globalization;
using System.Text.RegularExpressions;

public static class Utils
{
	public static long UnixTimeMillis()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	/// <summary>
	/// Turns "\u0444"-style escapes back into their characters; other text stays as it is.
	/// </summary>
	public static string DecodeEncodedNonAsciiCharacters(string value)
	{
		return Regex.Replace(value, @"\\u(?<Value>[a-fA-F0-9]{4})", m => ((char)int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString());
	}
}

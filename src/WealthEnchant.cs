using System;
using System.Globalization;
using Boomlagoon.JSON;

/// <summary>
/// A lasting bonus on a resource, such as unlimited lives; one made without a time never expires.
/// </summary>
public class WealthEnchant
{
	public DateTime expires;

	public WealthEnchant()
	{
		expires = DateTime.MaxValue;
	}

	public WealthEnchant(TimeSpan expiresIn)
	{
		expires = DateTime.UtcNow + expiresIn;
	}

	public bool Expired()
	{
		return expires <= DateTime.UtcNow;
	}

	public JsonObject SerializeJson()
	{
		JsonObject source = new JsonObject();
		source.Add("_t", "WealthEnchant");
		source.Add("expires", expires.ToString("o", CultureInfo.InvariantCulture));
		return source;
	}

	public static WealthEnchant DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		WealthEnchant obj = new WealthEnchant();
		if (!string.IsNullOrEmpty(source.GetString("expires")))
		{
			obj.expires = DateTime.Parse(source.GetString("expires"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}
		return obj;
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using Boomlagoon.JSON;
#if INTEGRATE_PARSE_LIBRARY
using Parse;
#endif
using UnityEngine;

public class ServerSynchronizedWealth : RequestDecoder<ServerSynchronizedWealth>, PlayerWealth
{
	public DictionaryFixed<WealthType, pint> Resources;
	public DictionaryFixed<WealthType, WealthEnchant> enchants = new DictionaryFixed<WealthType, WealthEnchant>();
	public System.DateTime lastHeartIncrease;

	public ServerSynchronizedWealth()
	{
		Resources = new DictionaryFixed<WealthType, pint>();
		Resources[WealthType.RUBIES] = (pint)The.rubySetup.StartingRubies();
		Resources[WealthType.LIVES] = (pint)The.rubySetup.MaxLives;

		lastHeartIncrease = DateTime.UtcNow;
	}

	public static ServerSynchronizedWealth Deserialize(string s)
	{
			return DeserializeJson(JsonObject.Parse(s));
	}

	public static ServerSynchronizedWealth DeserializeJson(JsonObject source)
	{
			if (source == null)
			{
					return null;
			}

			ServerSynchronizedWealth obj = new ServerSynchronizedWealth();
			PintHelper.PushMemberName("Resources");
			JsonObject Resources = source.GetObject("Resources");
			if (Resources != null)
			{
					obj.Resources = new DictionaryFixed<WealthType, pint>();
					foreach (KeyValuePair<string, JSONValue> resourceItem in Resources)
					{
							WealthType key = WealthType.RUBIES;
							try
							{
									string key_str = Utils.DecodeEncodedNonAsciiCharacters(resourceItem.Key);
									if (key_str != string.Empty)
									{
											key = (WealthType)Enum.Parse(typeof(WealthType), key_str);
									}
							}
							catch (Exception e)
							{
									Debug.LogError("Enum parse error " + e);
									continue;
							}
							PintHelper.PushMemberName(key.ToString());
							pint value = pint.Parse(resourceItem.Value);
							PintHelper.PopMemberName();
							obj.Resources.Add(key, value);
					}
			}
			PintHelper.PopMemberName();
			PintHelper.PushMemberName("enchants");
			JsonObject enchants = source.GetObject("enchants");
			if (enchants != null)
			{
					obj.enchants = new DictionaryFixed<WealthType, WealthEnchant>();
					foreach (KeyValuePair<string, JSONValue> enchantItem in enchants)
					{
							WealthType enchantKey = WealthType.RUBIES;
							try
							{
									string enchantKeyString = Utils.DecodeEncodedNonAsciiCharacters(enchantItem.Key);
									if (enchantKeyString != string.Empty)
									{
											enchantKey = (WealthType)Enum.Parse(typeof(WealthType), enchantKeyString);
									}
							}
							catch (Exception enchantError)
							{
									Debug.LogError("Enum parse error " + enchantError);
									continue;
							}
							PintHelper.PushMemberName(enchantKey.ToString());
							WealthEnchant enchantValue = WealthEnchant.DeserializeJson(enchantItem.Value.Obj);
							PintHelper.PopMemberName();
							obj.enchants.Add(enchantKey, enchantValue);
					}
			}
			PintHelper.PopMemberName();
			PintHelper.PushMemberName("lastHeartIncrease");
			if (!string.IsNullOrEmpty(source.GetString("lastHeartIncrease")))
			{
					try
					{
							obj.lastHeartIncrease = DateTime.Parse(source.GetString("lastHeartIncrease"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
					}
					catch (FormatException)
					{
							Debug.Log("Wrong date format: " + source.GetString("lastHeartIncrease"));
					}
			}
			PintHelper.PopMemberName();
			PintHelper.PushMemberName("LastHeartIncrease");
			if (!string.IsNullOrEmpty(source.GetString("LastHeartIncrease")))
			{
					try
					{
							obj.LastHeartIncrease = DateTime.Parse(source.GetString("LastHeartIncrease"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
					}
					catch (FormatException)
					{
							Debug.Log("Wrong date format: " + source.GetString("LastHeartIncrease"));
					}
			}
			PintHelper.PopMemberName();

			obj.OnDeserialized();

			return obj;
    }

	public override string Serialize()
	{
			return SerializeJson().ToString();
	}
		            
    public JsonObject SerializeJson()
    {
    		JsonObject source = new JsonObject();

			source.Add("_t", "ServerSynchronizedWealth");
					            
			PintHelper.PushMemberName("Resources");
			if (Resources != null)
			{
					JsonObject resourcesJson = new JsonObject();
					foreach(KeyValuePair<WealthType, pint> item in Resources)
					{
							PintHelper.PushMemberName(item.Key.ToString());
							resourcesJson.Add(item.Key.ToString(), (JSONValue)item.Value.EncryptForSave());
							PintHelper.PopMemberName();
					}
					source.Add("Resources", resourcesJson);
			}
			PintHelper.PopMemberName();
			PintHelper.PushMemberName("enchants");
			if (enchants != null)
			{
					JsonObject enchantsJson = new JsonObject();
					foreach(KeyValuePair<WealthType, WealthEnchant> enchantItem in enchants)
					{
							PintHelper.PushMemberName(enchantItem.Key.ToString());
							if (enchantItem.Value != null)
							{
									enchantsJson.Add(enchantItem.Key.ToString(), enchantItem.Value.SerializeJson());
							}
							PintHelper.PopMemberName();
					}
					source.Add("enchants", enchantsJson);
			}
			PintHelper.PopMemberName();
			PintHelper.PushMemberName("lastHeartIncrease");
			if (lastHeartIncrease != default(DateTime))
			{
					source.Add("lastHeartIncrease", (JSONValue)(lastHeartIncrease.ToString("o", CultureInfo.InvariantCulture)));
			}
			PintHelper.PopMemberName();
			PintHelper.PushMemberName("LastHeartIncrease");
			if (LastHeartIncrease != default(DateTime))
			{
					source.Add("LastHeartIncrease", (JSONValue)(LastHeartIncrease.ToString("o", CultureInfo.InvariantCulture)));
			}
			PintHelper.PopMemberName();
			return source;
    }

	#region PlayerWealth implementation
	public bool Fits(WealthType resourceType, int value)
	{
		if ( !Resources.ContainsKey(resourceType) || (int)Resources[resourceType] < value) return false;
		return true;
	}

	public bool Consume(WealthType resourceType, int value, TransactionType type)
	{
		if ( !Resources.ContainsKey(resourceType) || (int)Resources[resourceType] < value) return false;
		Resources[resourceType] = (pint)((int)Resources[resourceType] - value);
		return true;
	}

	public int Get(WealthType resourceType)
	{
		pint res;
		if (Resources.TryGetValue(resourceType, out res)) {
			return (int)res;
		} else {
			return 0;
		}
	}

	public void Set(WealthType resourceType, int amount)
	{
		int value = amount;
		if (resourceType == WealthType.LIVES) {
			value = Mathf.Min(The.rubySetup.MaxLives, amount);
		}
		Resources[resourceType] = (pint)value;
	}

		public bool HasEnchant(WealthType itemType)
		{
				if (!enchants.ContainsKey(itemType))
				{
						return false;
				}

				if (enchants[itemType].Expired())
				{
						return false;
				}

				return true;
		}

		public void GiveEnchant(WealthType itemType)
		{
				enchants.Add(itemType, new WealthEnchant());
		}

		public void GiveEnchant(WealthType itemType, TimeSpan expiresIn)
		{
				enchants.Add(itemType, new WealthEnchant(expiresIn));
		}

		public void RemoveEnchant(WealthType itemType)
		{
				enchants.Remove(itemType);
		}
				
		public DateTime LastHeartIncrease 
		{
			get {
				return lastHeartIncrease;
			}
			set {
				lastHeartIncrease = value;
			}
		}
		
	public void AddLocally(WealthType resourceType, int amount, TransactionType txType, DateTime when)
	{
				if (!Resources.ContainsKey(resourceType))
				{
						Resources.Add(resourceType, (pint)0);
				}

				int nv = (int)Resources[resourceType] + amount;
				if (resourceType == WealthType.LIVES)
				{
						nv = Mathf.Min(The.rubySetup.MaxLives, nv);
				}

				Resources[resourceType] = (pint)nv;
	}

	#endregion
}

/*
 * Keeps a capped list of received gifts in one preferences string, with each entry encoded by
 * MailboxItem and entries joined by commas. Every read first runs Expire, which drops expired or
 * unparsable entries and writes back only when something was dropped, so counts and lookups skip
 * stale gifts. Adding rejects a duplicate gift id or a full box, then stamps an expiry and appends
 * the entry. Removal matches either the exact entry text or the gift id, and every write goes
 * through SaveListToPrefs.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Class for storing inbox gifts as delimited strings in preferences.
/// Must be consistent with server side resolver inbox features.
/// </summary>
public class MailBox : MonoBehaviour
{
		private static long EXPIRATION_TIME = 259200000L; // 3 days = 3 * 24 * 60 * 60 * 1000 
		/// <summary>
		/// Enforced twice: Add refuses when no slot is free, and SaveListToPrefs refuses any list
		/// longer than this.
		/// </summary>
		private static int capacity = 30;

		public static List<MailboxItem> GetItemsFromPrefs()
		{
				Expire();
				List<MailboxItem> items = new List<MailboxItem>();
				List<string> strings = GetStrings();
				foreach (string str in strings)
				{
						items.Add(MailboxItem.Parse(str));
				}
				return items;
		}

		private static void Expire()
		{
				List<MailboxItem> items = new List<MailboxItem>();
				List<string> strings = GetStrings();
				foreach (string str in strings)
				{
						MailboxItem item = MailboxItem.Parse(str);
						if (item != null && !item.Expired())
						{
								items.Add(item);
						}
						else
						{
								Debug.Log(str + " expired");
						}
				}
				// The counts differ only when an entry was dropped, so an untouched mailbox causes
				// no preference write.
				if (items.Count != strings.Count)
				{
						SaveMailboxItemsToPrefs(items);
				}
		}

		private static List<string> GetStrings()
		{
				return Transform(Prefs.GetString(PrefsKind.mailbox_prefs, string.Empty));
		}

		private static string Transform(List<string> items)
		{
				return string.Join(",", items.ToArray());
		}

		private static List<string> Transform(string itemStrings)
		{
				List<string> items = new List<string>();
				// Splitting an empty string yields one empty element, which would count as one
				// item and then fail to parse, so an empty string must give an empty list.
				if (itemStrings != string.Empty)
				{
						items.AddRange(itemStrings.Split(','));
				}
				return items;
		}

		public static int Count()
		{
				// Because this expires first, FreeSlots, HasFreeSlots and the Add methods all
				// treat expired gifts as freed slots.
				Expire();
				return GetStrings().Count;
		}

		public static int FreeSlots()
		{
				return capacity - Count();
		}

		public static bool HasFreeSlots()
		{
				return FreeSlots() > 0;
		}

		// Common adding function
		private static bool Add(string itemString)
		{
				if (!HasFreeSlots())
				{
						return false;
				}

				List<string> items = GetStrings();
				items.Add(itemString);
				return SaveListToPrefs(items);
		}

		public static bool Contains(GiftResponse gift)
		{
				foreach (MailboxItem item in GetItemsFromPrefs())
				{
						// Only the id is compared; type, sender and data are ignored.
						if (gift.id == item.id)
						{
								return true;
						}
				}
				return false;
		}

		// Add by gift response
		public static bool Add(GiftResponse gift)
		{
				if (Contains(gift))
				{
						return false;
				}
				// Example: a gift added at time T milliseconds expires at T + 259200000 and is
				// dropped by the first Expire after that.
				long expiration = Utils.UnixTimeMillis() + EXPIRATION_TIME;
				return Add(MailboxItem.ItemToString(gift.id, gift.type, gift.uid, gift.data, expiration));
		}

		// Remove by MailBoxItem
		public static bool RemoveByMailboxItem(MailboxItem item)
		{
				// Removes only a stored entry whose text equals item.ToString(), so an item read
				// from prefs matches but one with any changed field does not.
				return RemoveByString(item.ToString());
		}

		// Remove by gift response
		public static bool RemoveByGiftResponse(GiftResponse gift)
		{
				Debug.Log("Removing by gift response:" + gift);
				if (!Contains(gift))
				{
						return false;
				}

				List<MailboxItem> items = GetItemsFromPrefs();
				foreach (MailboxItem item in items)
				{
						if (item.id == gift.id)
						{
								Debug.Log("Removing:" + item);
								items.Remove(item);
								break;
						}
				}
				return SaveMailboxItemsToPrefs(items);
		}

		// Remove from mailbox
		private static bool RemoveByString(string item)
		{
				if (Count() == 0)
				{
						return false;
				}

				List<string> items = GetStrings();
				if (!items.Remove(item))
				{
						return false;
				}
				return SaveListToPrefs(items);
		}

		private static bool SaveMailboxItemsToPrefs(List<MailboxItem> items)
		{
				List<string> itemStrings = new List<string>();
				foreach (MailboxItem item in items)
				{
						itemStrings.Add(item.ToString());
				}
				Debug.Log("SaveMailboxItemsToPrefs:" + items.Count);
				return SaveListToPrefs(itemStrings);
		}

		private static bool SaveListToPrefs(List<string> items)
		{
				if (items == null)
				{
						Debug.LogWarning("GIFTS ARE NULL");
						return false;
				}

				// Rejected lists are not written, so the stored string is left as it was.
				if (items.Count < 0 || items.Count > capacity)
				{
						Debug.LogWarning("GIFTS WRONG SIZE: " + items.Count);
						return false;
				}

				string itemsString = Transform(items);

				Debug.Log("PlayerPrefs.SetString:" + itemsString);
				Prefs.SetString(PrefsKind.mailbox_prefs, itemsString);
				Prefs.Save();
				return true;
		}
}

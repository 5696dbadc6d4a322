/*
 * Encodes one mailbox gift as five '='-separated fields (id, type, sender uid, data, expiry in
 * Unix milliseconds) and parses that text back. MailBox builds new entries with ItemToString, so
 * stored entries and ToString share one format.
 */
using System;
using UnityEngine;

/// <summary>
/// Class for storing inbox gifts as delimited strings in preferences.
/// Must be consistent with server side resolver inbox features.
/// </summary>
public class MailboxItem
{
		public string id;
		public GiftType type;
		public string senderUid;
		public string data;
		public long expires;

		public MailboxItem(string id, GiftType type, string senderUid, string data, long expires)
		{
				this.id = id;
				this.type = type;
				this.senderUid = senderUid;
				this.data = data;
				this.expires = expires;
		}

		private MailboxItem(string id, string type, string senderUid, string data, string expires)
		{
				this.id = id;
				this.type = (GiftType)Enum.Parse(typeof(GiftType), type);
				this.senderUid = senderUid;
				this.data = data;

				long result;
				// If the text is not a number, result stays 0, so the item counts as expired and
				// MailBox.Expire drops it.
				long.TryParse(expires, out result);
				this.expires = result;
		}

		public static MailboxItem Parse(string str)
		{
				string[] strings = str.Split('=');
				// An entry without exactly five fields gives null, which Expire discards like an
				// expired one.
				if (strings.Length != 5)
				{
						Debug.Log("Bad Mailbox item: " + str);
						return null;
				}

				return new MailboxItem(strings[0], strings[1], strings[2], strings[3], strings[4]);
		}

		public override string ToString()
		{
				return ItemToString(id, type, senderUid, data, expires);
		}

		public static string ItemToString(string id, GiftType type, string uid, string data, long expiration)
		{
				// Commas in data become spaces because MailBox joins entries with commas.
				return string.Format("{0}={1}={2}={3}={4}", id, type, uid, data.Replace(',', ' '), expiration);
		}

		public bool Expired()
		{
				return expires < Utils.UnixTimeMillis();
		}
}

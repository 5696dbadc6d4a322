/*
 * Checks the gift mailbox kept under the persistent data path. Gifts are added and listed in
 * order, with at most 30 and unique ids. They are removed by item or by gift, and expired or
 * unreadable entries are skipped when the mailbox is read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MailBoxTests : EngineTest
{
    private static GiftResponse Gift(string id)
    {
        return new GiftResponse { id = id, type = GiftType.LIFE, uid = "sender", data = "a,b" };
    }

    [Fact]
    public void GiftsAreKeptOnDiskAndRemovedByItemOrByGift()
    {
        Assert.True(MailBox.Add(Gift("g1")));
        Assert.True(MailBox.Add(Gift("g2")));
        string folder = Application.persistentDataPath;
        Application.persistentDataPath = folder + "-elsewhere";
        // Pointing the data path elsewhere shows that the gifts live in files in that folder.
        Assert.Equal(0, MailBox.Count());
        Application.persistentDataPath = folder;

        var items = MailBox.GetItemsFromPrefs();
        Assert.Equal(new[] { "g1", "g2" }, items.Select(i => i.id));
        // The comma in the gift data comes back as a space.
        Assert.Equal("a b", items[0].data);
        // Two of the thirty slots are used, which leaves 28 free.
        Assert.Equal(28, MailBox.FreeSlots());
        Assert.True(MailBox.RemoveByMailboxItem(items[0]));
        Assert.True(MailBox.RemoveByGiftResponse(Gift("g2")));
        // Removing the same gift a second time reports false.
        Assert.False(MailBox.RemoveByGiftResponse(Gift("g2")));
        Assert.Equal(0, MailBox.Count());
    }

    [Fact]
    public void RepeatedIdsAndAThirtyFirstGiftAreRefused()
    {
        for (int i = 0; i < 30; i++)
        {
            Assert.True(MailBox.Add(Gift("g" + i)));
        }
        Assert.False(MailBox.Add(Gift("g31")));
        MailBox.RemoveByGiftResponse(Gift("g0"));
        // After g0 is removed there is room, yet g1 is refused as a repeated id, and g31 then
        // fits.
        Assert.False(MailBox.Add(Gift("g1")));
        Assert.True(MailBox.Add(Gift("g31")));
    }

    [Fact]
    public void ExpiredAndBrokenEntriesAreDropped()
    {
        long past = Utils.UnixTimeMillis() - 1000;
        long future = Utils.UnixTimeMillis() + 100000;
        // The entries are joined with commas in one stored string; the middle entry is malformed
        // and the first one has expired.
        Prefs.SetString(PrefsKind.mailbox_prefs, string.Join(",",
            MailboxItem.ItemToString("old", GiftType.LIFE, "u", "d", past),
            "not=an=item",
            MailboxItem.ItemToString("new", GiftType.LIFE, "u", "d", future)));

        Assert.Equal("new", Assert.Single(MailBox.GetItemsFromPrefs()).id);
        Assert.Equal(1, MailBox.Count());
    }
}

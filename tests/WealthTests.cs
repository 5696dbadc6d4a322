/*
 * Checks ServerSynchronizedWealth. A JSON round trip keeps resources, enchants and the last heart
 * time, and unknown keys are skipped. Lives stay within the maximum, spending needs enough
 * balance, and enchants end with their duration.
 */
using System;
using Xunit;

public class WealthTests : EngineTest
{
    [Fact]
    public void WealthGoesToJsonAndBackWithItsResourcesEnchantsAndHeartTime()
    {
        var wealth = new ServerSynchronizedWealth();
        wealth.Set(WealthType.RUBIES, 42);
        wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, TimeSpan.FromHours(2));
        wealth.LastHeartIncrease = new DateTime(2026, 3, 4, 5, 6, 7);

        var back = ServerSynchronizedWealth.Deserialize(wealth.Serialize());

        Assert.Equal(42, back.Get(WealthType.RUBIES));
        // Lives were never set, yet they come back at MaxLives.
        Assert.Equal(The.rubySetup.MaxLives, back.Get(WealthType.LIVES));
        Assert.True(back.HasEnchant(WealthType.UNLIMITED_LIVES));
        Assert.False(back.HasEnchant(WealthType.RUBIES));
        Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), back.LastHeartIncrease);

        // Renaming the LIVES and UNLIMITED_LIVES keys to an unknown name still loads the rest:
        // rubies survive and no stray enchant appears.
        back = ServerSynchronizedWealth.Deserialize(wealth.Serialize().Replace("\"LIVES\"", "\"GEMS\"").Replace("\"UNLIMITED_LIVES\"", "\"GEMS\""));
        Assert.Equal(42, back.Get(WealthType.RUBIES));
        Assert.False(back.HasEnchant(WealthType.RUBIES));
    }

    [Fact]
    public void LivesStayWithinTheMaximumAndConsumeNeedsEnough()
    {
        var wealth = new ServerSynchronizedWealth();
        wealth.Set(WealthType.LIVES, 99);
        // Setting 99 lives clamps to MaxLives, and adding 10 after spending 2 clamps again.
        Assert.Equal(The.rubySetup.MaxLives, wealth.Get(WealthType.LIVES));
        Assert.True(wealth.Consume(WealthType.LIVES, 2, TransactionType.SpendLife));
        wealth.AddLocally(WealthType.LIVES, 10, TransactionType.BonusIncome, DateTime.UtcNow);
        Assert.Equal(The.rubySetup.MaxLives, wealth.Get(WealthType.LIVES));

        // Fits rejects even one UNLIMITED_LIVES; spending one ruby more than the balance fails,
        // while the exact balance fits.
        Assert.False(wealth.Fits(WealthType.UNLIMITED_LIVES, 1));
        Assert.False(wealth.Consume(WealthType.RUBIES, wealth.Get(WealthType.RUBIES) + 1, TransactionType.SpendLife));
        Assert.True(wealth.Fits(WealthType.RUBIES, wealth.Get(WealthType.RUBIES)));
    }

    [Fact]
    public void AnEnchantEndsWhenItsTimeIsUp()
    {
        var wealth = new ServerSynchronizedWealth();
        // A negative duration makes an enchant that has already ended; with no duration the
        // enchant is active at once.
        wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, TimeSpan.FromSeconds(-1));
        Assert.False(wealth.HasEnchant(WealthType.UNLIMITED_LIVES));
        wealth.GiveEnchant(WealthType.UNLIMITED_LIVES);
        Assert.True(wealth.HasEnchant(WealthType.UNLIMITED_LIVES));
        wealth.RemoveEnchant(WealthType.UNLIMITED_LIVES);
        Assert.False(wealth.HasEnchant(WealthType.UNLIMITED_LIVES));
    }
}

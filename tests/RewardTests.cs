/*
 * Checks RewardHelper. Processing a bonus or a friend-event reward adds rubies, lives, unlimited
 * lives or boosters to the player's wealth. The same reward gives its display name, amount text,
 * sprite name and popup. Booster names follow the count and the plural forms of the current
 * language.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RewardTests : EngineTest
{
    [Fact]
    public void ARewardIsGivenNamedAndShownUntilClosed()
    {
        int rubies = Wealth.Get(WealthType.RUBIES);
        var bonus = new BonusResponse { rewardType = RewardType.RUBIES, amount = 5, bonusType = BonusType.ONE_TIME };
        RewardHelper.Process(bonus);
        Assert.Equal(rubies + 5, Wealth.Get(WealthType.RUBIES));
        // With true, the ruby name is the amount followed by an icon tag.
        Assert.Equal("5 [ruby]", RewardHelper.GetRewardName(bonus, true));
        Assert.Equal("5", RewardHelper.GetRewardAmount(bonus));
        Assert.Equal("icon-ruby", RewardHelper.GetRewardSpriteName(bonus));

        bool closed = false;
        RewardHelper.ShowPopup(bonus, () => closed = true);
        BonusPopupRuby popup = Object.FindObjectOfType<BonusPopupRuby>();
        Assert.True(IngamePopup.PopupsShown());
        popup.Close();
        // Closing the popup runs the callback passed to ShowPopup.
        Assert.True(closed);
    }

    [Fact]
    public void LivesUnlimitedLivesAndBoostersAreGivenAndBoostersNamedByCount()
    {
        Wealth.Consume(WealthType.LIVES, 2, TransactionType.SpendLife);
        RewardHelper.Process(new BonusResponse { rewardType = RewardType.LIFE, amount = 1 });
        // After two lives are spent, one life back leaves the count one below the maximum.
        Assert.Equal(The.rubySetup.MaxLives - 1, Wealth.Get(WealthType.LIVES));
        RewardHelper.Process(new FriendEventConfig { eventRewardType = RewardType.UNLIMITED_LIVES, hours = 2 });
        Assert.True(Wealth.IsPremiumAccount());

        int boosters = GlobalLogic.GetBoosterCount(SpellKind.Rocket);
        var rockets = new BonusResponse { rewardType = RewardType.BOOSTER, amount = 3, item = "Rocket", bonusType = BonusType.PER_DAY };
        RewardHelper.Process(rockets);
        Assert.Equal(boosters + 3, GlobalLogic.GetBoosterCount(SpellKind.Rocket));
        // Three rockets take the plural name; one rocket drops the count and gives an empty amount
        // string.
        Assert.Equal("3 Rockets", RewardHelper.GetRewardName(rockets));
        Assert.Equal("BoosterRocket", RewardHelper.GetRewardSpriteName(rockets));
        RewardHelper.ShowPopup(rockets, null);
        Assert.NotNull(Object.FindObjectOfType<SmallItemPopup>());

        rockets.amount = 1;
        Assert.Equal("Rocket", RewardHelper.GetRewardName(rockets));
        Assert.Equal(string.Empty, RewardHelper.GetRewardAmount(rockets));
        LanguageUtils.ChangeLanguage("Russian");
        rockets.amount = 5;
        // In Russian the plural form depends on the count: 5 gives Ракет and 22 gives Ракеты.
        Assert.Equal("5 Ракет", RewardHelper.GetRewardName(rockets));
        rockets.amount = 22;
        Assert.Equal("22 Ракеты", RewardHelper.GetRewardName(rockets));
    }
}

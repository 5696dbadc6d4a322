/*
 * Turns bonus and friend-event rewards into changes to game state and into the text, amount,
 * sprite name and popup shown for them. Both Process overloads reduce their input to a reward
 * type, amount, booster kind, artifact kind and hours, then hand these to one switch that updates
 * Wealth or booster counts. The display helpers switch on the same reward type. ShowPopup picks a
 * popup by bonus type first and reward type second, and feeds some popups from GetRewardSpriteName
 * and GetRewardName.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

// Support for different rewards
public class RewardHelper
{
		public static void Process(BonusResponse bonus)
		{
				// Booster and artifact kinds are read only for the matching reward type, others
				// get None, and hours is always passed as 0.
				Process(bonus.rewardType, bonus.amount, bonus.rewardType == RewardType.BOOSTER ? bonus.GetSpellKind() : SpellKind.None, bonus.rewardType == RewardType.ITEM ? bonus.GetArtifactKind() : ArtifactKind.None, 0);
		}

		public static void Process(FriendEventConfig friendEventConfig)
		{
				Process(friendEventConfig.eventRewardType, friendEventConfig.rewardAmount, friendEventConfig.spellKind, friendEventConfig.artifactKind, friendEventConfig.hours);
		}

		public static void Process(RewardType rewardType, int amount, SpellKind boosterType, ArtifactKind artifactKind, int hours)
		{
				switch (rewardType)
				{
						// Gold, stars and items fall through to break, so processing them changes
						// nothing here.
						case RewardType.GOLD:
						case RewardType.STARS:
						case RewardType.ITEM:
								break;
						case RewardType.UNLIMITED_LIVES:
								// Hours comes only from the caller, e.g. 24 gives one day of
								// unlimited lives; the state is saved right after.
								Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, TimeSpan.FromHours(hours));
								Wealth.SaveCurrentState();
								break;
						case RewardType.RUBIES:
								Wealth.Add(WealthType.RUBIES, amount, TransactionType.BonusIncome);
								break;
						case RewardType.LIFE:
								Wealth.Add(WealthType.LIVES, amount, TransactionType.BonusIncome);
								break;
						case RewardType.BOOSTER:
								GlobalLogic.AddBoosterCount(boosterType, amount);
								break;
				}
		}

		public static string GetRewardName(BonusResponse bonus, bool icons = false)
		{
				switch (bonus.rewardType)
				{
						case RewardType.RUBIES:
						case RewardType.GOLD:
						case RewardType.LIFE:
						case RewardType.STARS:
								// Example: 50 gold with icons gives "50 [gold]"; without icons the
								// amount is followed by Localization.Get("GOLD").
								return icons ? bonus.amount + " " + GetFontIcon(bonus.rewardType) + string.Empty : bonus.amount + " " + Localization.Get(bonus.rewardType.ToString());
						case RewardType.ITEM:
								// A count prefix appears only above one, so a single item shows
								// just its localized artifact name.
								return bonus.amount > 1 ? bonus.amount + " " + Localization.Get(bonus.GetArtifactKind().ToString()) : Localization.Get(bonus.GetArtifactKind().ToString());
						case RewardType.BOOSTER:
								return bonus.amount > 1 ? bonus.amount + " " + LanguageUtils.GetUnits(bonus.amount, bonus.GetSpellKind().ToString()) : LanguageUtils.GetUnits(1, bonus.GetSpellKind().ToString());
						default:
								return string.Empty;
				}
		}

		public static string GetRewardAmount(BonusResponse bonus, bool icons = false)
		{
				switch (bonus.rewardType)
				{
						case RewardType.RUBIES:
						case RewardType.GOLD:
						case RewardType.LIFE:
						case RewardType.STARS:
								return bonus.amount.ToString();
						case RewardType.ITEM:
						case RewardType.BOOSTER:
								// Amount 1 gives an empty string, amount 3 gives "3".
								return bonus.amount > 1 ? bonus.amount.ToString() : string.Empty;
						default:
								return string.Empty;
				}
		}

		private static string GetFontIcon(RewardType rewardType)
		{
				switch (rewardType)
				{
						case RewardType.RUBIES:
								return "[ruby]";
						case RewardType.GOLD:
								return "[gold]";
						case RewardType.LIFE:
								return "[life]";
						case RewardType.STARS:
								return "[star]";
						case RewardType.UNLIMITED_LIVES:
								return "[unlimited]";
				}
				// Reward types without a case get no icon tag.
				return string.Empty;
		}

		// Get sprite name for rewards
		public static string GetRewardSpriteName(BonusResponse bonus)
		{
				switch (bonus.rewardType)
				{
						case RewardType.LIFE:
								return IconsHelper.Get(Icons.Life);
						case RewardType.STARS:
								return IconsHelper.Get(Icons.Star);
						case RewardType.UNLIMITED_LIVES:
								return IconsHelper.Get(Icons.LifeUnlimited);
						case RewardType.RUBIES:
								return IconsHelper.Get(Icons.Ruby);
						case RewardType.GOLD:
								return IconsHelper.Get(Icons.Gold);
						case RewardType.ITEM:
								// Item sprites use the artifact kind name directly, while boosters
								// prepend "Booster" to the spell kind.
								return bonus.GetArtifactKind().ToString();
						case RewardType.BOOSTER:
								return "Booster" + bonus.GetSpellKind();
						default:
								return string.Empty;
				}
		}

		public static void ShowPopup(BonusResponse bonusResponse, Action onClose)
		{
				switch (bonusResponse.bonusType)
				{
						// Chained daily bonuses use their own popup whatever the reward type.
						case BonusType.PER_DAY_CHAINED:
								DailyBonusPopup.ShowPopup(bonusResponse, onClose);
								break;
						case BonusType.PER_DAY:
						case BonusType.ONE_TIME:
						case BonusType.REFERRAL:
						case BonusType.VIP:
								switch (bonusResponse.rewardType)
								{
										case RewardType.UNLIMITED_LIVES:
												SmallItemPopup.ShowPopup(GetRewardSpriteName(bonusResponse), GetRewardName(bonusResponse), onClose);
												break;
										case RewardType.BOOSTER:
												SmallItemPopup.ShowPopup(GetRewardSpriteName(bonusResponse), GetRewardName(bonusResponse), onClose);
												break;
										case RewardType.RUBIES:
												BonusPopupRuby.ShowPopup(bonusResponse, onClose);
												break;
										case RewardType.STARS:
												BonusPopupStars.ShowPopup(bonusResponse, onClose);
												break;
										case RewardType.GOLD:
												BonusPopupGold.ShowPopup(bonusResponse, onClose);
												break;
										case RewardType.LIFE:
												BonusPopupLife.ShowPopup(bonusResponse, onClose);
												break;
										case RewardType.ITEM:
												BonusPopupArtifact.ShowPopup(bonusResponse, onClose);
												break;
								}
								break;
						// For bonus types not listed, and for reward types missing from the inner
						// switch, no popup opens and onClose is not called here.
						default:
								break;
				}
		}
}

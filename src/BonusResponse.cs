using System;

/// <summary>
/// A bonus as the server sends it: what it rewards, how much, why, and the booster or artifact it
/// names in item.
/// </summary>
public class BonusResponse
{
	public RewardType rewardType;
	public int amount;
	public BonusType bonusType;
	public string item;

	public SpellKind GetSpellKind()
	{
		return Parse<SpellKind>();
	}

	public ArtifactKind GetArtifactKind()
	{
		return Parse<ArtifactKind>();
	}

	/// <summary>
	/// None when item names no kind.
	/// </summary>
	private T Parse<T>() where T : struct
	{
		T kind;
		return Enum.TryParse(item, out kind) ? kind : default(T);
	}
}

public enum BonusType
{
	PER_DAY_CHAINED, PER_DAY, ONE_TIME, REFERRAL, VIP
}

public enum RewardType
{
	RUBIES, GOLD, LIFE, STARS, UNLIMITED_LIVES, ITEM, BOOSTER
}

/// <summary>
/// The artifacts a reward gives, each named in the localization file.
/// </summary>
public enum ArtifactKind
{
	None, Bone, Feather, Yarn
}

/// <summary>
/// The reward of a friend event; hours is how long unlimited lives last.
/// </summary>
public class FriendEventConfig
{
	public RewardType eventRewardType;
	public int rewardAmount;
	public SpellKind spellKind;
	public ArtifactKind artifactKind;
	public int hours;
}

/*
 * Holds a level's settings as an abstract Unity component, alongside two components that only
 * carry lists of assets. Subclasses provide star thresholds, target texts, serialization and a
 * structure hash. The base class clamps and repairs fields in CheckAndFix, builds display names,
 * and passes raw limits through GlobalLogic's dynamic-difficulty adjustment before gameplay uses
 * them. Calling CheckAndFix ensures at least one limit is positive, so
 * LoseConditionForLevelArrange never yields None afterwards.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public abstract class LevelConfigAbstract : MonoBehaviour
{
	public const int AuthorMaxLength = 40;
	public const int AuthorEmailMaxLength = 50;
	public const int DescriptionMaxLength = 200;

	public Campaign Campaign;
	public Campaign CampaignOriginal;

	public int Index;
	public int IndexOriginal;

	public string author;
	public string authorEmail;
	public string id;
	public string description;
	public int TargetScore = 100000;
	public WinCondition WinCondition;
	public int TimeLimit;
	public int MoveLimit = 50;
	public int version;
	public string IntroScene = string.Empty;

	public virtual string Name {
		get {
			ProjectConfig config = The.config;
			// Index is padded to two digits and a non-empty description is appended in
			// parentheses, so Index 7 with description "boss" gives codename + "07 (boss)".
			return string.Format("{0}{1:00}{2}", config.codename, Index, !string.IsNullOrEmpty(description) ? " (" + description + ")" : string.Empty);
		}
	}

	public string FullName {
		get {
			return string.Format("{0} {1} ({2})",
				this.description,
				this.author,
				this.id);
		}
	}

	public override string ToString()
	{
		return "" + Campaign + " " + Index + " " + Name;
	}


	/// <summary>
	/// If some invariable is broken, check and try to fix it, in case it's possible.
	/// </summary>
	public virtual void CheckAndFix()
	{
		MoveLimit = Mathf.Max(0, MoveLimit);
		TimeLimit = Mathf.Max(0, TimeLimit);

		// The minimum here is 1 rather than 0, so a level always has a positive score to reach.
		TargetScore = Mathf.Max(1, TargetScore);

		author = Utils.LimitLength(author, AuthorMaxLength);
		authorEmail = Utils.LimitLength(authorEmail, AuthorEmailMaxLength);
		description = Utils.LimitLength(description, DescriptionMaxLength);

		if (WinCondition == WinCondition.Unknown)
		{
			WinCondition = WinCondition.Scores;
		}

		// A level with neither limit would have no way to lose, so moves become the fallback. For
		// example, MoveLimit -5 and TimeLimit 0 both clamp to 0, which then sets MoveLimit to 1.
		if (!IsTimeLimit && !IsMoveLimit) {
			MoveLimit = 1;
		}
	}

	public string GetLevelName() {
		return Name;
	}


	public string GetTargetText() {
		string text = string.Format(Localization.Get("TargetScore"), TargetScore);
		return text.Trim();
	}

	public virtual bool IsTimeLimit {
		get {
			return TimeLimit > 0;
		}
	}

	public virtual bool IsMoveLimit {
		get {
			return MoveLimit > 0;
		}
	}

	internal int GetTimeLimit() {
		// Gameplay should call these two methods rather than reading the raw fields, because the
		// raw values skip the difficulty adjustment.
		return GlobalLogic.GetLimitUsingDynamicDifficulty(this, TimeLimit);
	}

	internal int GetMoveLimit() {
		return GlobalLogic.GetLimitUsingDynamicDifficulty(this, MoveLimit);
	}

	public LoseConditionForLevelArrange LoseConditionForLevelArrange {
		get {
			// When both limits are positive, moves take priority over time.
			return IsMoveLimit ? LoseConditionForLevelArrange.Moves : IsTimeLimit ? LoseConditionForLevelArrange.Time : LoseConditionForLevelArrange.None;
		}
	}

	public abstract int GetNeededScoreFor(int stars);

	public int IndexTotal {
		get {
			return CampaignLevelIndex.GetLevelNumber(Campaign, Index);
		}
	}

	public void AssignRandomUid()
	{
		string id = string.Empty;

		byte[] value = new byte[16];
		for (int i = 0; i < value.Length; i ++) {
			// Each of the 16 random bytes is written as two lowercase hex digits, giving a
			// 32-character id. For example, byte 10 formats as "a" and is padded to "0a".
			value[i] = (byte)UnityEngine.Random.Range(0, 255);
			string digit = value[i].ToString("x");
			id += digit.PadLeft(2, '0');
		}
		this.id = id;
	}


	public Race GetRace() {
		return The.campaignSetup.GetCampaign(Campaign).Race;
	}

	public virtual string GetWinConditionDescription() {
		return string.Format("Level: {0} {1}",
			Index,
			WinCondition);
	}

	public virtual void BeforeSave() {
		version = Utils.GetUnixTime();
	}

	/// <summary>
	/// Scene in Unity: 0 none, 1 Level Map, 2 Level
	/// </summary>
	/// <returns>The scene.</returns>
	public virtual int GetScene()	{
		return 2;
	}

	public virtual string GetSceneString() {
		return string.Empty;
	}

	public void NormalizeName()
	{
		// The GameObject is renamed to the computed Name, so the hierarchy matches the level's
		// display name.
		transform.name = Name;
	}

	public abstract string GetLostTargetText(LostCondition lostCondition);

	public abstract string GetShortTargetText();

	public abstract string GetFullTargetText();

	public abstract string Serialize();

	public abstract string GetStructureHash();
}

/// <summary>
/// This attribute makes the component also run in the editor, not only in play mode.
/// </summary>
[ExecuteInEditMode]
public class PrefabConfig : MonoBehaviour {
	public List<IngamePopup>		Popups;
	public List<Texture2D>			DialogFaces;
	public List<MusicConfig>		MusicTracks;
	public List<MonsterTextureAlternative>		VersusImages;
	public List<MonsterTextureAlternative>		SmallVersusImages;
}

public class PrefabConfigList : MonoBehaviour {
	public List<PrefabConfig> PrefabConfigs;
}

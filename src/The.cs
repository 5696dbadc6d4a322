/// <summary>
/// The game's shared setups and state, reachable from everywhere.
/// </summary>
public static class The
{
	public static RubySetup rubySetup = new RubySetup();
	public static ProjectConfig config = new ProjectConfig();
	public static CampaignSetup campaignSetup = new CampaignSetup();

	/// <summary>
	/// What the game scene plays: GameKind.Campaign and the others take nextLevel.
	/// </summary>
	public static GameKind gameKind;
	public static LevelConfig nextLevel;

	/// <summary>
	/// The player's progress, once it is loaded (Integration.Init).
	/// </summary>
	public static Progress progress;

	/// <summary>
	/// The game being played and its copy of the level.
	/// </summary>
	public static GameLogicAbstract gameLogicAbstract;
	public static LevelConfigAbstract levelAbstract;

	public static GameLogic gameLogic
	{
		get { return gameLogicAbstract as GameLogic; }
	}

	public static LevelConfig level
	{
		get { return levelAbstract as LevelConfig; }
	}

	public static LanguageSetup languageSetup = new LanguageSetup();
	public static GlobalSetup setup = new GlobalSetup();
	public static ScenesLogic scenesLogic = new ScenesLogic();

	/// <summary>
	/// The level editor, once it is awake.
	/// </summary>
	public static EditorGui editorGui;
}

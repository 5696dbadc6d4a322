/// <summary>
/// Names six scenes, from Loader through Starring, as plain enum values.
/// </summary>
public enum Scenes { Loader, Menu, Game, WorldMap, Editor, Starring }

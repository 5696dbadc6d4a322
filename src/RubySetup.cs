/// <summary>
/// What a new player starts with: rubies, and lives, which are also the most a player can hold.
/// </summary>
public class RubySetup
{
	public int MaxLives = 5;
	public int startingRubies = 10;

	public int StartingRubies()
	{
		return startingRubies;
	}
}

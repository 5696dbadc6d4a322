/// <summary>
/// The game's shared setups and state, reachable from everywhere.
/// </summary>
public static class The
{
	public static RubySetup rubySetup = new RubySetup();
}

/// <summary>
/// A request to the game server: its JSON body and the path it is posted to.
/// </summary>
public abstract class AbstractRequest
{
	public abstract string Serialize();

	public abstract string url { get; }
}

/// <summary>
/// A finished request to the game server: the address, the answer's text, and the error if it
/// failed.
/// </summary>
public class WWWRequest
{
	public string url;
	public string text;
	public string error;
}

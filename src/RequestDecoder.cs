/// <summary>
/// Base of what the game reads from and writes to the server as JSON.
/// </summary>
public abstract class RequestDecoder<T>
{
	public abstract string Serialize();

	/// <summary>
	/// Runs once all fields are read back from JSON.
	/// </summary>
	public virtual void OnDeserialized()
	{
	}
}

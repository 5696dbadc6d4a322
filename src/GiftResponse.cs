/// <summary>
/// A gift as the server sends it: its unique id, its type, the sender's uid and its data.
/// </summary>
public class GiftResponse
{
	public string id;
	public GiftType type;
	public string uid;
	public string data;
}

public enum GiftType
{
	LIFE, LIFE_REQUEST
}

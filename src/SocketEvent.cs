/// <summary>
/// Sent by HttpSocket on the main thread. DATA carries one received message as a string in data;
/// the other types carry nothing.
/// </summary>
public class SocketEvent : BaseEvent
{
	public static readonly string CONNECT = "connect";
	public static readonly string CONNECT_FAILED = "connectFailed";
	public static readonly string CLOSE = "close";
	public static readonly string DATA = "data";

	public object data;

	public SocketEvent(string type) : this(type, null)
	{
	}

	public SocketEvent(string type, object data) : base(type)
	{
		this.data = data;
	}
}

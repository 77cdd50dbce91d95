/// <summary>
/// Carries a game server reply. Type is the reply's op as a string ("101"), or "<op>_ERROR" for an
/// error reply, which also carries the error code in error. data is the reply's "data" value as
/// decoded, usually a Hashtable.
/// </summary>
public class HttpRequestEvent : BaseEvent
{
	public object data;
	public string error;

	public HttpRequestEvent(string type, object data) : this(type, data, null)
	{
	}

	public HttpRequestEvent(string type, object data, string error) : base(type)
	{
		this.data = data;
		this.error = error;
	}
}

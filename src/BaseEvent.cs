/// <summary>
/// An event passed to EventDispatcher listeners. Type is the key the listeners registered under;
/// Target is the dispatcher that sent it, set when it is dispatched.
/// </summary>
public class BaseEvent
{
	private string _type;
	public string Type
	{
		get
		{
			return _type;
		}
	}

	public object Target;

	public BaseEvent(string type)
	{
		this._type = type;
	}
}

/*
 * An event carrying a decoded Hashtable payload; the constants are the type names that SDK maps op
 * codes onto.
 */
using System.Collections;

public class SDKEvent : BaseEvent
{
	public static readonly string LOGIN = "login";
	public static readonly string REGISTER = "register";
	public static readonly string LOGOUT = "logout";
	public static readonly string GET_SERVER_LIST = "getServerList";
	public static readonly string INIT_SERVER = "initServer";
	public static readonly string PURCHASE = "purchase";
	public static readonly string LEAVE_PLATFORM = "leavePlatform";
	public static readonly string LOGIN_SDK = "loginSDK";
	
	private Hashtable _data;
	public Hashtable data {
		get {
			return _data;
		}
	}
	
	/// <summary>
	/// The type goes to BaseEvent; the table is exposed read-only through data.
	/// </summary>
	public SDKEvent(string type, Hashtable data) : base(type)
	{
		this._data = data;
	}
}

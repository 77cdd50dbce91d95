/*
 * Bridges the game to the current Android activity through JNI. TryInit caches that activity in
 * jo, and the Try methods that call jo rely on TryInit having run first. Most requests open a
 * UIConnecting window and then call a Java method by name. JSON replies arrive at SDKHandler,
 * which closes the window and shows purchase feedback. It then handles logout itself, or
 * rebroadcasts the decoded table as an SDKEvent on the static dispatcher.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SDK : MonoBehaviour {
	public static EventDispatcher dispatcher = new EventDispatcher();
	
    private static AndroidJavaObject jo = null;
	/// <summary>
	/// Indexed by op code, so slot i holds the event name for Operation value i; the empty string
	/// fills slot 0, which no Operation uses.
	/// </summary>
	private static List<string> SDKEventList = new List<string>() {"", SDKEvent.LOGIN, SDKEvent.REGISTER, SDKEvent.LOGOUT, SDKEvent.GET_SERVER_LIST, SDKEvent.INIT_SERVER, SDKEvent.PURCHASE, SDKEvent.LEAVE_PLATFORM, SDKEvent.LOGIN_SDK};
    private enum Operation:int
    {
        OpLogin = 1,
        OpRegister = 2,
        OpLogout = 3,
        OpGetServerList = 4,
        OpInitServer = 5,
        OpPurchase = 6,
        OpLeavePlatform = 7,
        OpLoginSDK = 8,
    }
	
	public static bool SetClipboardData(string text)
	{
		return SetClipboardData(text, "内容已经复制到剪贴板！");
	}
	
	public static bool SetClipboardData(string text, string msg)
	{
		// result becomes true once the Java Copy call returns, so the popup shows whenever msg is
		// non-empty.
		bool result = false;
		
		jo.Call("Copy", text);
		result = true;
		
		if (result == true)
		{
			if (!string.IsNullOrEmpty(msg))
			{
				UIManager.Popup(msg, 3000);
			}
		}
		
		return result;
	}
	
	public static void TryInit()
    {
		if (jo == null)
		{
			var UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			jo = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		}
        jo.Call("Init");
    }
	
	public static void TryLogin()
	{
		UIConnecting window = UIManager.Open<UIConnecting>();
        window.Init("");
		jo.Call("Login");
    }
	
	public static void TryGetServerList()
	{
		UIConnecting window = UIManager.Open<UIConnecting>();
        window.Init("正在获取列表...");
		jo.Call("GetServerList");
    }
	
	public static void TryInitServer(string server)
	{
		UIConnecting window = UIManager.Open<UIConnecting>();
		window.Init("");
		jo.Call("InitServer", server);
	}
	
	public static void TryPurchase(string productId, int count, int price, string subject)
	{
		UIConnecting window = UIManager.Open<UIConnecting>();
		window.Init("");
		
		// Joins market, platform, player id (0 with no player) and current milliseconds, e.g. "m",
		// 2, 15, 1000 gives "m_2_15_1000".
		string order = string.Format("{0}_{1}_{2}_{3}", App.market, App.platform, Global.Player != null ? Global.Player.Id : 0, Now.Milliseconds);
		
		jo.Call("Purchase", productId, order, count, price, subject);
	}
	
	public static void TryPause()
	{
		
	}
	
	public static void TryShowUserCenter()
	{
		jo.Call("ShowUserCenter");
	}
	
	public static void TrySetPushNotifyToken(string deviceToken)
	{
		
	}
	
	public static void TryResetPushNotify()
	{
		
	}
	
	public static void TryToggleToolBar(bool show)
	{
		jo.Call("ToggleToolBar", show);
	}
	
	public static void TryExit()
	{
		jo.Call("Exit");
	}
	
	public static void TrySetRoleInfo()
	{
		if (Global.Player != null)
		{

		}
	}
	
    public void SDKHandler(string message)
    {
		// The reply must decode to a Hashtable with an "op" entry; purchase replies also read
		// "result" and an optional "error".
		Hashtable data = (Hashtable)JsonSerializer.Decode(message);
        int op = System.Convert.ToInt32(data["op"]);
		
		switch ((Operation)op)
		{
            case Operation.OpLogin:
            case Operation.OpGetServerList:
            case Operation.OpInitServer:
            case Operation.OpLeavePlatform:
                UIManager.Close<UIConnecting>();
                break;
			case Operation.OpPurchase:
				int result = System.Convert.ToInt32(data["result"]);
				bool hasErrorField = (data.ContainsKey("error") && !string.IsNullOrEmpty((string)data["error"]));
				// Result 0 shows the error text if present, else a success popup; a nonzero result
				// alerts only when error text exists.
				if (result == 0)
				{
					if (hasErrorField)
					{
						UIManager.Alert((string)data["error"]);
					}
					else
					{
						UIManager.Popup("购买商品成功，请随时检查钻石数量", 3000);
					}					
				}
				else if (hasErrorField)
				{
					UIManager.Alert("购买商品失败，如有疑问请联系客服");
				}
				UIManager.Close<UIConnecting>();
				break;
		}
		
		// Logout returns before dispatching, so no LOGOUT event is sent from here.
		if (op == (int)Operation.OpLogout)
		{
			Global.LogoutAndReturnToMain(false);
			return;
		}
		
		// op indexes SDKEventList directly, e.g. op 6 sends PURCHASE with the whole table as data.
		dispatcher.DispatchEvent(new SDKEvent(SDKEventList[op], data));
    }
}

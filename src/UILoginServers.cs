/*
 * Server-selection dialog. It listens for the SDK's server-list event, shows the saved server name
 * if there is one, and requests the list. Results are added to a scrolling list whose cells show
 * each server's name. Tapping a cell's server button passes that server's name, URL and region to
 * the login screen and closes the dialog, and Terminate removes the listener.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILoginServers : BaseUILoginServers, IModal
{
	protected override void Initialite()
	{
		base.Initialite ();

		SDK.dispatcher.AddEventListener (SDKEvent.GET_SERVER_LIST, onServerList);

		if (string.IsNullOrEmpty (PlayerPrefs.GetString ("serverName")))
		{
			mServerButton.gameObject.SetActive (false);
		} else
		{
			mNameLabel.text = PlayerPrefs.GetString ("serverName");
		}

		SDK.TryGetServerList ();
	}
	protected override void Terminate()
	{
		SDK.dispatcher.RemoveEventListener (SDKEvent.GET_SERVER_LIST, onServerList);

		base.Terminate ();
	}
	protected void onServerList(BaseEvent e)
	{
		SDKEvent sdk = (SDKEvent)e;
		// A result of 0 fills the list, a negative result reports a network error with its code,
		// and a positive one shows the server's error text if present; with no result key nothing
		// happens.
		if (sdk.data.ContainsKey ("result"))
		{
			int result = (int)sdk.data ["result"];
			if (result == 0)
			{
				List<Server> list = Server.GetServerList (sdk.data);
				foreach (Server s in list)
				{
					mList.addData(s);
				}
			}
			else if (result < 0)
			{
				UIManager.Alert ("网络不给力啊，我们稍后再试试吧，错误代码:"+result);
			}
			else if (sdk.data.ContainsKey ("error"))
			{
				UIManager.Alert (sdk.data ["error"] as string+"，错误代码:"+result);
			}
		}
	}
	protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target)
	{
		Server server = mList.getData (go) as Server;
        BaseUILoginServers.PanelList.Cell cell = BaseUILoginServers.PanelList.Get(go);
		// Only taps on the cell's server button select a server; other parts of the cell do
		// nothing.
		if (server != null && target == cell.ServerButton.gameObject)
		{
			UIManager.Get <UILogin>().UpdateServer(server.serverName, server.serverUrl, server.regionId);
			UIManager.Close (this);
		}
	}
	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		Server server = mList.getData (go) as Server;
        BaseUILoginServers.PanelList.Cell cell = BaseUILoginServers.PanelList.Get(go);
		if (server != null)
		{
			cell.NameLabel.text = server.serverName;
		}
	}
    /// <summary>
    /// 由BaseUI的EnableHandler触发
    /// </summary>
    /// <param name="go">Go.</param>
	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == mBackButton.gameObject)
		{
			UIManager.Close(this);
		}else if (go == mServerButton.gameObject)
		{
			UIManager.Close(this);
		}
	}
}

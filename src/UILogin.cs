/*
 * Drives the login screen from SDK sign-in through server choice to the game server's user login.
 * Initialite registers SDK and HTTP listeners, shows panel 2 and locks the UI with OnLock, which
 * starts the SDK login. A successful SDK login saves the sso and person values, shows panel 1 and,
 * if no region is saved, takes the first server from the SDK list. The start button points the
 * HTTP client at the saved server and asks the SDK to init that region; that event's success sends
 * the user login request, whose reply builds the player or opens user creation. Terminate removes
 * every listener Initialite added.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UILogin : BaseUILogin
{
	public static string version = "V 0.9";

	/// <summary>
	/// Puts the main camera at a fixed position and aims it at a fixed point; also called after a
	/// token error reopens this screen.
	/// </summary>
	public static void ResetCamera()
	{
		Camera.main.transform.localPosition = new Vector3 (0.7584085f, 11.0803f, 38.68417f);
		Camera.main.fieldOfView = App.mainCameraFOV (23);
		Camera.main.transform.LookAt (new Vector3 (0, -0.2177773f, -17.27459f));
	}
	
	/// <summary>
	/// Handle of the pending retry timer; it is removed before a new one is set, on every SDK event
	/// and in Terminate, so at most one retry waits.
	/// </summary>
	private int handler;
	/// <summary>
	/// The order of adding fixes the index used by ChangeState: 0, 1 and 2 map to mState0, mState1
	/// and mState2.
	/// </summary>
	protected List<GameObject> states = new List<GameObject> ();
	protected override void Initialite()
	{
		base.Initialite ();
		states.Add (mState0.gameObject);
		states.Add (mState1.gameObject);
		states.Add (mState2.gameObject);
		
		SDK.dispatcher.AddEventListener (SDKEvent.LOGIN, onSDKEvent);
		SDK.dispatcher.AddEventListener (SDKEvent.INIT_SERVER, onSDKEvent);
		SDK.dispatcher.AddEventListener (SDKEvent.GET_SERVER_LIST, onSDKEvent);
		SDK.dispatcher.AddEventListener (SDKEvent.LEAVE_PLATFORM, onSDKEvent);

		mHttp.AddEventListener (Protocol.USER_LOGIN_ERROR, HttpRequestHandler);
		mHttp.AddEventListener (Protocol.USER_LOGIN, HttpRequestHandler);

		AudioManager.PlayMusic ("Music_1");
		mLogoutButton.gameObject.SetActive (false);
		// Restores the server name saved by UpdateServer in an earlier session.
		if (!string.IsNullOrEmpty (PlayerPrefs.GetString ("serverName")))
		{
			mServerLabel.text = PlayerPrefs.GetString ("serverName");
		} else
		{
			mServerLabel.text = string.Empty;
		}

		InitUser ();
	}
	/// <summary>
	/// 向爸爸SDK发起user/init，然后请求user/login,准备玩家数据
	/// </summary>
	public void InitUser()
	{
		ChangeState (2);
		// OnLock is passed as the lock callback; it unlocks and starts the SDK login.
		UIManager.Lock (OnLock);
	}
	public void UpdateServer(string serverName, string serverUrl, string regionId)
	{
		PlayerPrefs.SetString ("serverName", serverName);
		PlayerPrefs.SetString ("serverUrl", serverUrl);
		PlayerPrefs.SetString ("regionId", regionId);
		mServerLabel.text = serverName;
	}
	/// <summary>
	/// For example, index 1 with three panels activates only states[1]; an index outside 0 to 2
	/// hides all of them.
	/// </summary>
	protected void ChangeState(int index)
	{
		for (int i = 0; i < states.Count; i++)
		{
			states [i].SetActive (i == index);
		}
	}
	protected override void Terminate()
	{
		// Cancels any pending retry so it cannot relock the UI after this screen is gone.
		TaskManager.Remove (ref handler);

		SDK.dispatcher.RemoveEventListener (SDKEvent.LOGIN, onSDKEvent);
		SDK.dispatcher.RemoveEventListener (SDKEvent.INIT_SERVER, onSDKEvent);
		SDK.dispatcher.RemoveEventListener (SDKEvent.GET_SERVER_LIST, onSDKEvent);
		SDK.dispatcher.RemoveEventListener (SDKEvent.LEAVE_PLATFORM, onSDKEvent);
		mHttp.RemoveEventListener (Protocol.USER_LOGIN_ERROR, HttpRequestHandler);
		mHttp.RemoveEventListener (Protocol.USER_LOGIN, HttpRequestHandler);
		UIManager.Unlock ();
		if (Camera.main != null)
		{
			UICamera c = Camera.main.gameObject.GetComponent<UICamera>();
			if (c != null)
			{
				Destroy (c);
			}
		}
		base.Terminate ();
	}

	protected void OnLock()
	{
		UIManager.Unlock ();
		SDK.TryLogin ();
	}
	private void LockScreen()
	{
		TaskManager.Remove (ref handler);
		// After a delay of 1000, locking again reruns OnLock and so retries the SDK login.
		handler = TaskManager.Timeout (delegate() {
			UIManager.Lock (OnLock);
		}, 1000);
	}
	protected void onSDKEvent(BaseEvent e)
	{
		TaskManager.Remove (ref handler);
		SDKEvent evt = (SDKEvent)e;
		// Events without a "result" entry are ignored.
		if (evt.data.ContainsKey ("result"))
		{
			int result = (int)evt.data ["result"];
			if (result == 0)
			{
				if (evt.Type == SDKEvent.LOGIN)
				{
					AudioManager.PlaySound ("UI_SoundNormal1");
					PlayerPrefs.SetString ("sso", evt.data ["klsso"] as string);
					PlayerPrefs.SetString ("person", evt.data ["klperson"] as string);
					
					UIManager.Unlock ();
					ChangeState (1);
					// The server list is fetched only when no region is saved; its first entry
					// becomes the default.
					if (string.IsNullOrEmpty (PlayerPrefs.GetString ("regionId")))
					{
						SDK.TryGetServerList ();
					}
				} else if (evt.Type == SDKEvent.GET_SERVER_LIST)
				{
					if (evt.data.ContainsKey ("servers"))
					{
						List<Server> list = Server.GetServerList (evt.data);
						if (list.Count > 0)
						{
							Server s = list[0];
							UpdateServer (s.serverName, s.serverUrl, s.regionId);
						}
					}
				}else if (evt.Type == SDKEvent.INIT_SERVER)
				{
					string sso = PlayerPrefs.GetString ("sso");
					string person = PlayerPrefs.GetString ("person");
					// Platform code: 1 on iPhone, 2 on Android, 3 on any other platform such as
					// the editor.
					int platform = 3;
					if (Application.platform == RuntimePlatform.IPhonePlayer)
					{
						platform = 1;
					} else if (Application.platform == RuntimePlatform.Android)
					{
						platform = 2;
					}
					string deviceId = SystemInfo.deviceUniqueIdentifier;

					// Reached after the start button sets the HTTP base URL, so the request goes
					// to the chosen server.
					mHttp.Request (Protocol.PackUserLogin (sso, person, platform, deviceId));
				} else if (evt.Type == SDKEvent.LEAVE_PLATFORM)
				{
					LockScreen ();
				}
			}
			else if (result < 0)
			{
				UIManager.Alert ("网络不给力啊，我们稍后再试试吧，错误代码:"+result, delegate() {
					if (evt.Type == SDKEvent.LOGIN)
					{
						LockScreen ();
					}
				});
			}
			else if (evt.data.ContainsKey ("error"))
			{
				UIManager.Alert (evt.data ["error"] as string+"，错误代码:"+result, delegate() {
					if (evt.Type == SDKEvent.LOGIN)
					{
						LockScreen ();
					}
				});
			}
		}
	}
	
	protected void HttpRequestHandler(BaseEvent e)
	{
		HttpRequestEvent evt = (HttpRequestEvent)e;
		Hashtable data = (Hashtable)evt.data;
		if (evt.Type == Protocol.USER_LOGIN)
		{
			mHttp.InitSpecial ((string)data ["token"], (string)data ["chatServer"], (int)data ["pushPos"]);
			Now.CorrectTime (Convert.ToInt32 (data ["serverTime"]));
			HashUtil.TryGetValue (data, "zoneOffset", ref Now.ZoneOffset);
			// Next refresh moment: server mSeconds plus current Now.Seconds plus 10, e.g. 3600 +
			// 1000 + 10 = 4610.
			Now.RefreshDiffSeconds = (int)data ["mSeconds"] + Now.Seconds + 10;
			
			UIManager.Close (this);
			// Existing users get a Player built from userData; new users are sent to a scene that
			// opens user creation with the returned name.
			if (data ["userData"] != null)
			{
				Global.Player = new Player ();
				Global.Player.RefreshTime = Now.RefreshDiffSeconds;
				Global.Player.InitUserData ((Hashtable)data ["userData"]);
			} else
			{
				UILoading.LoadScene ("Scene-mv", delegate() {
					UIManager.Open<UICreateUser>().Init (data ["userName"] as string);
				}, true);
			}
		}
		else if (evt.Type == Protocol.USER_LOGIN_ERROR && evt.error == "core.errToken")
		{
			UIManager.Close (this);
			UIManager.Open<UILogin>();
			ResetCamera ();
		}
	}
	/// <summary>
	/// 由BaseUI的EnableHandler触发
	/// </summary>
	/// <param name="go">Go.</param>
	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == mLoginButton.gameObject)
		{
			if (!string.IsNullOrEmpty (mUsernameInput.value))
			{
				PlayerPrefs.SetString ("username", mUsernameInput.value);
				ChangeState (1);
			}
		} else if (go == mChangeButton.gameObject)
		{
			UIManager.Open<UILoginServers> ();
		} else if (go == mLogoutButton.gameObject)
		{
			// Clears the stored login values, then restarts the SDK login flow.
			PlayerPrefs.SetString ("sso", null);
			PlayerPrefs.SetString ("person", null);
			PlayerPrefs.SetString ("username", null);
			PlayerPrefs.SetString ("password", null);
			InitUser ();
		} else if (go == mStartButton.gameObject)
		{
			// The HTTP base URL must be set before the SDK init, because that init's success event
			// sends the HTTP login.
			mHttp.Init (PlayerPrefs.GetString ("serverUrl"));
			SDK.TryInitServer (PlayerPrefs.GetString ("regionId"));
			SDK.TryToggleToolBar (true);
		}
	}
}

/*
 * Sends HTTP POST requests one at a time from a queue and listens on a long-lived socket for
 * pushed updates, turning both kinds of reply into events. Request adds each request to
 * requestDataList and posts it at once only when nothing is in flight. The shared Callback always
 * answers the head of that queue, and TryNextRequest removes the head and posts the next, so
 * replies are matched to requests by order. Init must set the URL before any request, and
 * InitSpecial must set host and port before OpenSocket.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class Http : EventDispatcher
{
	/// <summary>
	/// Snapshot of one queued request, so a retry or the next send can repeat the same fields and
	/// options.
	/// </summary>
	struct RequestData
	{
		public Hashtable fields;
		public bool lockScreen;
		public bool gzip;

		public RequestData(Hashtable fields, bool lockScreen, bool gzip)
		{
			this.fields = fields;
			this.lockScreen = lockScreen;
			this.gzip = gzip;
		}
	}

	public static string verCheckStr = "1";

	private string token = null;
	private string chatServer = null;
	private string url;
	private string host;
	private int port;

	/// <summary>
	/// Highest push version handled so far; socket messages whose data.v is not greater are
	/// dropped.
	/// </summary>
	public int pushPos = 0;
	private HttpSocket socket;
	private Dictionary<string, string> headers;
	/// <summary>
	/// Requests in the order they were made; index 0 is the one awaiting a reply.
	/// </summary>
	private List<RequestData> requestDataList = new List<RequestData>();
	/// <summary>
	/// True while a request is in flight or waiting for a retry; Request posts directly only when
	/// this is false.
	/// </summary>
	private bool connecting = false;
	// cacheCount 的默認值是 20
	private int cacheCount = 20;
	private int reconnectHandle = 0;

	public Http()
	{
		headers = new Dictionary<string, string>();
		headers["Accept-Encoding"] = "gzip";

		// Every reply from HttpRequest.post arrives in Callback, which pairs it with the head of
		// the queue.
		HttpRequest.DefaultCallback = Callback;

		socket = new HttpSocket();
		socket.AddEventListener(SocketEvent.CONNECT, socketEventHandler);
		socket.AddEventListener(SocketEvent.CONNECT_FAILED, socketEventHandler);
		socket.AddEventListener(SocketEvent.CLOSE, socketEventHandler);
		socket.AddEventListener(SocketEvent.DATA, socketEventHandler);
	}

	public void Init(string host)
	{
		url = host;
		if (host.IndexOf("http") != 0)
		{
			url = "http://" + host;
		}
	}

	public void InitSpecial(string token, string chatServer, int pushPos)
	{
		this.token = token;
		this.chatServer = chatServer;
		this.pushPos = pushPos;

		// Expects "host:port", so "chat1.svc:9000" gives host "chat1.svc" and port 9000; without a
		// colon, parts[1] throws.
		string[] parts = chatServer.Split(':');

		host = parts[0];
		port = Convert.ToInt32(parts[1]);
	}

	public void Request(int op, Hashtable fields)
	{
		Request(op.ToString(), fields);
	}

	public void Request(string op, Hashtable fields)
	{
		if (fields == null)
		{
			fields = new Hashtable();
		}

		// Writes into the caller's table, which becomes the queued payload itself.
		fields["op"] = op;

		Request(fields);
	}

	public void Request(Hashtable fields)
	{
		Request(fields, true, false);
	}

	public void Request(Hashtable fields, bool lockScreen)
	{
		Request(fields, lockScreen, false);
	}

	public void Request(Hashtable fields, bool lockScreen, bool gzip)
	{
		if (!string.IsNullOrEmpty(token))
		{
			fields["token"] = token;
		}

		fields["v"] = verCheckStr;

		// A fresh random value makes each payload differ, even when the other fields are
		// identical.
		fields["r"] = UnityEngine.Random.value;

		// Queued before sending, so Callback finds this request at index 0.
		requestDataList.Add(new RequestData(fields, lockScreen, gzip));

		if (!connecting)
		{
			_Request(fields, lockScreen, gzip);
		}
	}

	private void _Request(Hashtable fields, bool lockScreen, bool gzip)
	{
		connecting = true;

		if (lockScreen)
		{
			UIManager.Open<UIConnecting>();
		}

		Dictionary<string, string> curHeaders;
		if (gzip)
		{
			// Copied so the gzip header does not leak into the shared headers that plain requests
			// use.
			curHeaders = new Dictionary<string, string>(headers);
			curHeaders["content-encoding"] = "gzip";
		}
		else
		{
			curHeaders = headers;
		}

		HttpRequest.post(url, fields, curHeaders);
	}

	public void OpenSocket()
	{
		socket.Connect(host, port);
	}

	public void CloseSocket()
	{
		TaskManager.Remove(ref reconnectHandle);
		socket.Disconnect();
	}

	public void Close()
	{
		CloseSocket();

		connecting = false;
		// A reply that arrives after this finds an empty queue and is ignored in Callback.
		requestDataList.Clear();

		UIManager.Close<UIConnecting>();
	}

	private void Callback(HttpRequest.HttpResponse response)
	{
		if (requestDataList.Count == 0)
		{
			return;
		}

		UIManager.Close<UIConnecting>();

		RequestData request = requestDataList[0];

		if (!string.IsNullOrEmpty(response.error))
		{
			// On a transport error the head stays queued and connecting stays true, so later
			// Request calls only queue until a retry succeeds.
			UIManager.Alert("网络请求出错，请检查网络！", "网络错误", () =>
			{
				_Request(request.fields, request.lockScreen, request.gzip);
			}, "重试");
		}
		else
		{
			// A null result means the body was not a JSON object; a server error reply still
			// returns a non-null result, so it is not retried and the queue moves on.
			if (Callback(response.text) == null)
			{
				UIManager.Alert("请求数据出错，请重新尝试！", "网络错误", () =>
				{
					_Request(request.fields, request.lockScreen, request.gzip);
				}, "重试");
			}
			else
			{
				TryNextRequest();
			}
		}
	}

	private void TryNextRequest()
	{
		requestDataList.RemoveAt(0);

		if (requestDataList.Count > 0)
		{
			RequestData request = requestDataList[0];
			_Request(request.fields, request.lockScreen, request.gzip);
		}
		else
		{
			connecting = false;
		}
	}

	// return null on error
	private object Callback(string text)
	{
		var json = JsonSerializer.Decode(text) as Hashtable;
		if (json == null)
		{
			return null;
		}

		Callback(json);
		return json;
	}

	// return null on error
	private object Callback(Hashtable json)
	{
		object data = json["data"];

		// With no "error" key, "changes" and "removes" are applied to the player, then an event
		// named after the op is raised with data.
		if (null == json["error"])
		{
			Hashtable changes = json.Contains("changes") ? json["changes"] as Hashtable : null;
			Hashtable removes = json.Contains("removes") ? json["removes"] as Hashtable : null;

			if (Global.Player != null)
			{
				if (changes != null || removes != null)
				{
					Global.Player.CommitChanges(changes, removes);
				}
			}

			DispatchEvent(new HttpRequestEvent(json["op"].ToString(), data));
		}
		else
		{
			string errCode = Convert.ToString(json["error"]);
			int errType;
			string errMsg = Global.GetErrorMsg(errCode, out errType);

			UnityEngine.Debug.Log(errMsg + " " + errCode + " " + errType);

			// The errType from Global.GetErrorMsg picks the handling: 2 forces a relogin and 3
			// offers one. Other types go to an op + "_ERROR" listener if one exists, otherwise to
			// a popup for type 1 or an alert.
			switch (errType)
			{
				case 2:
					UIManager.Alert(errMsg, () =>
					{
						// Passes true only for the "core.versionUpdate" code.
						Global.LogoutAndReturnToMain(errCode == "core.versionUpdate");
					}, "重登陆");
					break;
				case 3:
					UIManager.Confirm(errMsg, (bool result) =>
					{
						if (result)
						{
							Global.LogoutAndReturnToMain(false);
						}
					}, "重登陆", "关闭");
					break;
				case 4:
					UIManager.Confirm(errMsg, (bool result) =>
					{
						UnityEngine.Application.Quit();
						if (result)
						{
							UnityEngine.Application.OpenURL("http://www.gameportal.example");
						}
					}, "去论坛", "退出");
					break;
				default:
					if (HasEventListener(json["op"] + "_ERROR"))
					{
						DispatchEvent(new HttpRequestEvent(json["op"] + "_ERROR", data, errCode));
					}
					else if (errType == 1)
					{
						UIManager.Popup(errMsg, 3000);
					}
					else
					{
						UIManager.Alert(errMsg);
					}
					break;
			}
		}

		// Returned even for server errors, so the caller treats the reply as handled and the queue
		// moves on.
		return data;
	}

	public bool IsSocketConnected()
	{
		return socket.connected;
	}

	private void socketEventHandler(BaseEvent evt)
	{
		SocketEvent socketEvt = (SocketEvent)evt;

		if (socketEvt.Type == SocketEvent.CONNECT)
		{
			Player player = Global.Player;

			if (player == null)
			{
				Debugger.Log("No Player!!");
				CloseSocket();
				return;
			}

			// Uses the first dot-separated label of chatServer as the prefix for the channel names
			// in the path.
			var bufferHost = chatServer.Split('.')[0];

			// For chatServer "c1.x:9000", cacheCount 20 and player 42, this gives
			// "/sub/c1world.b20/c1user42.b20/c1pay42.b20".
			var path = string.Format(
				"/sub/{0}world.b{1}/{0}user{2}.b{1}/{0}pay{2}.b{1}",
				bufferHost,
				cacheCount, player.Id);

			Debugger.Log("Socket: Connected: " + path);

			var msg = "GET " + path + " HTTP/1.1 \r\n";
			msg += "Host: " + host + "\r\n";
			msg += "Accept-Charset: UTF-8,*;q=0.5\r\n";
			msg += "Connection: Keep-Alive\r\n";
			msg += "Cache-Control: no-cache\r\n";
			msg += "\r\n";

			var packet = Encoding.UTF8.GetBytes(msg);
			socket.Send(packet, 0, packet.Length);
		}
		else if (socketEvt.Type == SocketEvent.DATA)
		{
			string rawData = (string)socketEvt.data;
			Debugger.Log("Socket: " + rawData);

			// Whitespace around the JSON is trimmed before decoding.
			Hashtable data = JsonSerializer.Decode(rawData.Trim()) as Hashtable;

			if (data != null)
			{
				Hashtable buffer = data["data"] as Hashtable;
				if (buffer != null && Global.Player != null)
				{
					if (buffer.Contains("v"))
					{
						int v = (int)buffer["v"];

						// Only strictly newer versions are applied, so repeated or out-of-order
						// pushes are skipped.
						if (pushPos < v)
						{
							pushPos = v;
							// Handled like an HTTP reply, but the request queue is not touched.
							Callback(data);
						}
					}
				}
			}
		}
		else if (socketEvt.Type == SocketEvent.CONNECT_FAILED || socketEvt.Type == SocketEvent.CLOSE)
		{
			Debugger.Log("Socket: Disconnected " + socketEvt.Type);
			TaskManager.Remove(ref reconnectHandle);
			// Retries after 5000 ms; removing the old handle first leaves at most one pending
			// timer.
			reconnectHandle = TaskManager.Timeout(OpenSocket, 5000);
		}
	}
}

// Stand-in for the platform SDK's Java side: com.unity3d.player.UnityPlayer.currentActivity with the
// methods SDK.cs calls (Init, Login, GetServerList, InitServer, Purchase, ShowUserCenter,
// ToggleToolBar, Exit, Copy). Like a real SDK it answers a little later from another thread, through
// UnitySendMessage(<SDK object>, "SDKHandler", json) in the form SDK.SDKHandler parses.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace GameServer
{
	public class SdkActivity : IJavaObject
	{
		/// <summary>The UnityPlayer class's statics: only currentActivity.</summary>
		private class UnityPlayerClass : IJavaObject
		{
			private readonly AndroidJavaObject activity;

			public UnityPlayerClass(SdkActivity sdk)
			{
				activity = new AndroidJavaObject(sdk);
			}

			public object Call(string method, object[] args)
			{
				throw new MissingMethodException("com.unity3d.player.UnityPlayer", method);
			}

			public object Get(string field)
			{
				if (field == "currentActivity")
				{
					return activity;
				}
				throw new MissingFieldException("com.unity3d.player.UnityPlayer", field);
			}
		}

		public class ServerEntry
		{
			public string RegionId;
			public string Name;
			public string Url;
		}

		private readonly StandInSettings settings;
		private readonly List<ServerEntry> servers = new List<ServerEntry>();
		private int session;
		private Task replies = Task.CompletedTask;

		private readonly List<string> calls = new List<string>();

		/// <summary>Every call received so far, as "Method(arg, ...)" (a copy, for tests).</summary>
		public string[] Calls
		{
			get { lock (calls) return calls.ToArray(); }
		}
		public bool Initialized { get; private set; }
		/// <summary>The platform account Login answers with (klperson).</summary>
		public string User { get; set; }
		/// <summary>Login's result: 0 success, below 0 a network failure, above 0 refused with LoginError.</summary>
		public int LoginResult { get; set; }
		public string LoginError { get; set; } = "登录失败";
		/// <summary>Purchase's result: 1 with PurchaseError (not paid) unless a test sets 0.</summary>
		public int PurchaseResult { get; set; } = 1;
		public string PurchaseError { get; set; } = "支付未完成";
		public bool ToolBarShown { get; private set; }
		public bool UserCenterShown { get; private set; }
		public bool ExitRequested { get; private set; }
		public string Clipboard { get; private set; }
		/// <summary>The region id InitServer last accepted.</summary>
		public string CurrentRegion { get; private set; }
		public IReadOnlyList<ServerEntry> Servers => servers;

		public SdkActivity(StandInSettings settings, string gameServerAddress)
		{
			this.settings = settings;
			User = settings.SdkUser;
			servers.Add(new ServerEntry { RegionId = "1", Name = "本地一服", Url = gameServerAddress });
			servers.Add(new ServerEntry { RegionId = "2", Name = "本地二服", Url = gameServerAddress });
		}

		/// <summary>Registers UnityPlayer with the engine's Android bridge.</summary>
		public void Register()
		{
			AndroidJavaClass.Register("com.unity3d.player.UnityPlayer", new UnityPlayerClass(this));
		}

		public object Get(string field)
		{
			throw new MissingFieldException("UnityPlayerActivity", field);
		}

		public object Call(string method, object[] args)
		{
			args = args ?? new object[0];
			lock (calls) calls.Add(method + "(" + string.Join(", ", args) + ")");
			switch (method)
			{
				case "Init":
					Initialized = true;
					return null;
				case "Login":
					Login();
					return null;
				case "GetServerList":
					GetServerList();
					return null;
				case "InitServer":
					InitServer(args.Length > 0 ? Convert.ToString(args[0]) : null);
					return null;
				case "Purchase":
					Reply(new JsonObject { ["op"] = 6, ["result"] = PurchaseResult, ["error"] = PurchaseResult == 0 ? "" : PurchaseError });
					return null;
				case "ShowUserCenter":
					UserCenterShown = true;
					if (!string.IsNullOrEmpty(settings.SdkSwitchUser))
					{
						// The user switches account there: the platform logs the current one out.
						User = settings.SdkSwitchUser;
						Logout();
					}
					return null;
				case "ToggleToolBar":
					ToolBarShown = args.Length > 0 && Convert.ToBoolean(args[0]);
					return null;
				case "Exit":
					// The platform's exit dialog answered yes: the application ends.
					ExitRequested = true;
					Later(() => Engine.Post(Application.Quit));
					return null;
				case "Copy":
					Clipboard = args.Length > 0 ? Convert.ToString(args[0]) : null;
					return null;
				default:
					throw new MissingMethodException("UnityPlayerActivity", method);
			}
		}

		private void Login()
		{
			if (LoginResult != 0)
			{
				var failed = new JsonObject { ["op"] = 1, ["result"] = LoginResult };
				if (LoginResult > 0) failed["error"] = LoginError;
				Reply(failed);
				return;
			}
			session++;
			Reply(new JsonObject
			{
				["op"] = 1,
				["result"] = 0,
				["klsso"] = "sso-" + User + "-" + session + "-" + Guid.NewGuid().ToString("N").Substring(0, 8),
				["klperson"] = User,
			});
		}

		private void GetServerList()
		{
			var list = new JsonArray();
			foreach (ServerEntry s in servers)
			{
				string[] hostPort = s.Url.Split(':');
				list.Add(new JsonObject
				{
					["id"] = s.RegionId,
					["productId"] = "1",
					["regionId"] = s.RegionId,
					["runningStatus"] = "1",
					["onlineStatus"] = "1",
					["activitiesStatus"] = "0",
					["serverName"] = s.Name,
					["serverHost"] = hostPort[0],
					["serverPort"] = hostPort.Length > 1 ? hostPort[1] : "80",
					["serverDate"] = "2014-01-01",
					["serverStatus"] = "1",
					["serverUrl"] = s.Url,
					["mjCheckServer"] = "",
					["inited"] = true,
					["initedtime"] = "2014-01-01 00:00:00",
				});
			}
			// "servers" is a JSON text holding {"servers":[...]}, as Server.GetServerList decodes it.
			Reply(new JsonObject { ["op"] = 4, ["result"] = 0, ["servers"] = J.Text(new JsonObject { ["servers"] = list }) });
		}

		private void InitServer(string regionId)
		{
			ServerEntry found = servers.Find(s => s.RegionId == regionId);
			if (found == null)
			{
				Reply(new JsonObject { ["op"] = 5, ["result"] = 1, ["error"] = "服务器不存在" });
				return;
			}
			CurrentRegion = regionId;
			Reply(new JsonObject { ["op"] = 5, ["result"] = 0 });
		}

		/// <summary>The platform logs the user out (op 3): the game returns to its login screen.</summary>
		public void Logout()
		{
			Reply(new JsonObject { ["op"] = 3, ["result"] = 0 });
		}

		/// <summary>The user leaves the platform's own screens (op 7).</summary>
		public void LeavePlatform()
		{
			UserCenterShown = false;
			Reply(new JsonObject { ["op"] = 7, ["result"] = 0 });
		}

		private void Reply(JsonObject message)
		{
			string text = J.Text(message);
			Later(() => Engine.UnitySendMessage(settings.SdkObjectName, "SDKHandler", text));
		}

		// Replies go out one after another, in the order of the calls.
		private void Later(Action action)
		{
			lock (calls)
			{
				replies = replies.ContinueWith(_ =>
				{
					Thread.Sleep(Math.Max(0, settings.SdkDelayMs));
					action();
				});
			}
		}
	}
}

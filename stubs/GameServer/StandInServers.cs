// Stand-in for the game's server side as a whole: starts the update server, the game server and the
// push socket on 127.0.0.1 and registers the platform SDK's Java side, in-process, for tests and
// the start program.
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace GameServer
{
	/// <summary>What Start started: ports, addresses and the servers themselves.</summary>
	public class StandInInfo
	{
		/// <summary>0 when the update server was not started.</summary>
		public int UpdatePort;
		public int GamePort;
		public int PushPort;
		/// <summary>"http://127.0.0.1:<port>/", or null when the update server was not started.</summary>
		public string UpdateUrl;
		/// <summary>"127.0.0.1:<port>", the serverUrl the SDK's server list gives.</summary>
		public string GameAddress;
		/// <summary>"127.0.0.1:<port>", the chatServer the login gives.</summary>
		public string PushAddress;
		/// <summary>"https://update.game.example/=http://127.0.0.1:<port>/", the Engine.UrlMap entry (GAME_URL_MAP form); without the update server it names a loopback port nobody listens on.</summary>
		public string UrlMapEntry;
		/// <summary>The entry's two sides: the game's update host and where it goes.</summary>
		public string UrlMapPrefix;
		public string UrlMapTarget;
		public string AssetsPath;
	}

	public static class StandInServers
	{
		private static readonly object gate = new object();

		public static StandInSettings Settings { get; private set; }
		public static StandInInfo Info { get; private set; }
		public static UpdateServer Update { get; private set; }
		public static GameServer Game { get; private set; }
		public static PushServer Push { get; private set; }
		public static SdkActivity Sdk { get; private set; }

		public static bool Running => Info != null;

		/// <summary>
		/// Starts the servers (stopping any started before) and registers the SDK with the engine;
		/// null settings = defaults (free ports, state in memory).
		/// </summary>
		public static StandInInfo Start(StandInSettings settings = null)
		{
			lock (gate)
			{
				Stop();
				settings = (settings ?? new StandInSettings()).Copy();
				settings.AssetsPath = settings.ResolveAssetsPath();
				Settings = settings;
				try
				{
					Push = new PushServer(settings.PushPort);
					Push.Start();
					PushServer push = Push;
					Game = new GameServer(settings, () => push.Port, () => push.Version);
					Game.Pushes = push;
					Game.Start();
					if (settings.StartUpdateServer)
					{
						Update = new UpdateServer(settings);
						Update.Start();
					}
				}
				catch (Exception)
				{
					Stop();
					throw;
				}

				var info = new StandInInfo
				{
					GamePort = Game.Port,
					PushPort = Push.Port,
					GameAddress = "127.0.0.1:" + Game.Port,
					PushAddress = "127.0.0.1:" + Push.Port,
					AssetsPath = settings.AssetsPath,
				};
				if (Update != null)
				{
					info.UpdatePort = Update.Port;
					info.UpdateUrl = "http://127.0.0.1:" + Update.Port + "/";
				}
				// Without the update server the host still goes to loopback, to a port that
				// refuses connections, so the version check fails without leaving the machine.
				info.UrlMapPrefix = settings.UpdateHost;
				info.UrlMapTarget = info.UpdateUrl ?? "http://127.0.0.1:" + ClosedPort() + "/";
				info.UrlMapEntry = info.UrlMapPrefix + "=" + info.UrlMapTarget;
				if (settings.ApplyUrlMap)
				{
					lock (Engine.UrlMap) Engine.UrlMap[info.UrlMapPrefix] = info.UrlMapTarget;
				}
				if (settings.RegisterSdk)
				{
					Sdk = new SdkActivity(settings, info.GameAddress);
					Sdk.Register();
				}
				Info = info;
				return info;
			}
		}

		/// <summary>A loopback port free at this moment (bound, then released).</summary>
		private static int ClosedPort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>Registers the SDK's Java side again (after Engine.Reset has cleared the engine's registrations).</summary>
		public static void RegisterSdk()
		{
			lock (gate)
			{
				if (Info == null)
				{
					throw new InvalidOperationException("the stand-in servers are not started");
				}
				if (Sdk == null)
				{
					Sdk = new SdkActivity(Settings, Info.GameAddress);
				}
				Sdk.Register();
			}
		}

		/// <summary>Stops every server started by Start; the SDK registration stays until the next Start replaces it.</summary>
		public static void Stop()
		{
			lock (gate)
			{
				Update?.Stop();
				Game?.Stop();
				Push?.Stop();
				Update = null;
				Game = null;
				Push = null;
				Sdk = null;
				Info = null;
			}
		}
	}
}

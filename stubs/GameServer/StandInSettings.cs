// Stand-in servers' settings: ports, data paths and the values the game's servers and SDK would
// have been configured with.
using System;
using System.IO;

namespace GameServer
{
	public class StandInSettings
	{
		/// <summary>Port of the update server; 0 = a free port.</summary>
		public int UpdatePort;
		/// <summary>Port of the game server; 0 = a free port.</summary>
		public int GamePort;
		/// <summary>Port of the push socket; 0 = a free port.</summary>
		public int PushPort;
		/// <summary>False leaves the update server unstarted, so the game's version check fails.</summary>
		public bool StartUpdateServer = true;
		/// <summary>True: Start puts the update host's entry in Engine.UrlMap.</summary>
		public bool ApplyUrlMap = true;
		/// <summary>False leaves the SDK's Java side unregistered.</summary>
		public bool RegisterSdk = true;

		/// <summary>The Assets folder; the servers read its Csv/ tables. Null = env GAME_ASSETS_DIR, else the first Assets folder up from the current directory, then from the program's folder.</summary>
		public string AssetsPath;
		/// <summary>Folder of server-state.json, so a later run sees the same accounts; null keeps the state in memory only.</summary>
		public string DataFolder;
		/// <summary>Starting-state file; null = the built-in start-state.json.</summary>
		public string StartStatePath;

		public string Market = "downjoy";
		public string Platform = "android";
		/// <summary>The game's hard-coded update host; the URL map entry sends it to the update server.</summary>
		public string UpdateHost = "https://update.game.example/";
		/// <summary>The version file's "check", which the client then sends as "v"; the game server answers another "v" with core.versionUpdate. Null = no check.</summary>
		public string VersionCheck = "1";
		/// <summary>The version file's "ver".</summary>
		public string GameVersion = "1.0.0";
		/// <summary>True: each bundle's crc is its CRC-32; false: 0 (no check).</summary>
		public bool SendCrc = true;
		/// <summary>Seconds east of UTC of the server's clock (its day starts at local midnight).</summary>
		public int ZoneOffset = 8 * 3600;

		/// <summary>Name of the scene object holding the SDK behaviour (SDK.SDKHandler).</summary>
		public string SdkObjectName = "SDK";
		/// <summary>The platform account the SDK logs in (klperson); the game server keys accounts by it.</summary>
		public string SdkUser = "player1";
		/// <summary>Delay of each SDK reply, in milliseconds.</summary>
		public int SdkDelayMs = 100;
		/// <summary>Chance in 100 that a won stage meets an ally (another player, not yet a friend) to befriend.</summary>
		public int AllyOdds = 10;
		/// <summary>Chance in 100 that a won stage meets a friend boss (a FriendBoss row drawn at random) that the player then owns.</summary>
		public int BossOdds = 10;

		/// <summary>
		/// Settings from environment variables: GAME_ASSETS_DIR, GAME_SERVER_DATA (data folder),
		/// GAME_UPDATE_PORT, GAME_SERVER_PORT, GAME_PUSH_PORT, GAME_SDK_USER, GAME_NO_UPDATE_SERVER=1, GAME_BATTLE_ALLY (AllyOdds), GAME_BATTLE_BOSS (BossOdds).
		/// </summary>
		public static StandInSettings FromEnvironment()
		{
			var s = new StandInSettings();
			s.AssetsPath = Environment.GetEnvironmentVariable("GAME_ASSETS_DIR");
			s.DataFolder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			s.UpdatePort = EnvInt("GAME_UPDATE_PORT");
			s.GamePort = EnvInt("GAME_SERVER_PORT");
			s.PushPort = EnvInt("GAME_PUSH_PORT");
			string user = Environment.GetEnvironmentVariable("GAME_SDK_USER");
			if (!string.IsNullOrEmpty(user)) s.SdkUser = user;
			s.StartUpdateServer = Environment.GetEnvironmentVariable("GAME_NO_UPDATE_SERVER") != "1";
			if (int.TryParse(Environment.GetEnvironmentVariable("GAME_BATTLE_ALLY"), out int ally)) s.AllyOdds = ally;
			if (int.TryParse(Environment.GetEnvironmentVariable("GAME_BATTLE_BOSS"), out int boss)) s.BossOdds = boss;
			return s;
		}

		private static int EnvInt(string name)
		{
			int value;
			return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : 0;
		}

		public StandInSettings Copy()
		{
			return (StandInSettings)MemberwiseClone();
		}

		/// <summary>AssetsPath, or the Assets folder found as its comment says.</summary>
		public string ResolveAssetsPath()
		{
			if (!string.IsNullOrEmpty(AssetsPath)) return Path.GetFullPath(AssetsPath);
			string env = Environment.GetEnvironmentVariable("GAME_ASSETS_DIR");
			if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
			foreach (string from in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (var dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
				{
					string candidate = Path.Combine(dir.FullName, "Assets");
					if (Directory.Exists(candidate)) return candidate;
				}
			}
			return Path.GetFullPath("Assets");
		}
	}
}

// Stand-in for the game's update/CDN host (https://update.game.example/): serves the version file
// <market>_<platform>.txt that UILoadingLogin.CheckVersion reads and csv.assetbundle, packed on the
// fly as a zip of <AssetsPath>/Csv/* (entry <name>.<ext>, the form the engine stand-in's AssetBundle
// reads).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class UpdateServer
	{
		public const string CsvBundle = "csv.assetbundle";

		private readonly StandInSettings settings;
		private readonly MiniHttpServer http;
		private readonly Dictionary<string, byte[]> bundles = new Dictionary<string, byte[]>();

		public int Port => http.Port;

		private readonly List<string> requests = new List<string>();

		/// <summary>Paths requested so far (a copy, for tests).</summary>
		public string[] Requests
		{
			get { lock (requests) return requests.ToArray(); }
		}

		public UpdateServer(StandInSettings settings)
		{
			this.settings = settings;
			http = new MiniHttpServer("update server", Handle);
		}

		public void Start() => http.Start(settings.UpdatePort);

		public void Stop() => http.Stop();

		public string VersionFileName => settings.Market + "_" + settings.Platform + ".txt";

		/// <summary>The zip of the Csv folder: one entry a file, named as the file.</summary>
		public byte[] BuildCsvBundle()
		{
			string folder = Path.Combine(settings.AssetsPath, "Csv");
			var files = Directory.Exists(folder) ? new List<string>(Directory.GetFiles(folder)) : new List<string>();
			files.Sort(StringComparer.Ordinal);
			using (var buffer = new MemoryStream())
			{
				using (var zip = new ZipArchive(buffer, ZipArchiveMode.Create, true))
				{
					foreach (string file in files)
					{
						// A fixed time stamp keeps the bytes (and so the crc and version) the same
						// for the same contents.
						ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileName(file), CompressionLevel.Optimal);
						entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
						using (Stream to = entry.Open())
						using (Stream from = File.OpenRead(file))
						{
							from.CopyTo(to);
						}
					}
				}
				return buffer.ToArray();
			}
		}

		/// <summary>The version file's JSON: url, ver, check and one res entry for csv.assetbundle.</summary>
		public JsonObject BuildVersionFile()
		{
			byte[] bundle = BuildCsvBundle();
			uint crc = Crc32.Compute(bundle);
			// The bundle's version follows its contents, so changed tables are downloaded again
			// (the cache key is the URL, which holds the version).
			string ver = crc.ToString("x8");
			lock (bundles) bundles[ver] = bundle;

			var res = new JsonObject
			{
				["file"] = CsvBundle,
				["ver"] = ver,
				["size"] = bundle.Length,
				["crc"] = settings.SendCrc ? crc : 0u,
				["num"] = 1,
			};
			return new JsonObject
			{
				["url"] = settings.UpdateHost.TrimEnd('/') + "/res",
				["ver"] = settings.GameVersion,
				["check"] = settings.VersionCheck,
				["res"] = new JsonArray(res),
			};
		}

		private HttpResponseData Handle(HttpRequestData request)
		{
			lock (requests) requests.Add(request.Path);
			if (request.Method != "GET" && request.Method != "HEAD")
			{
				return HttpResponseData.Text(405, "GET only");
			}
			string path = request.Path.TrimStart('/');
			if (path == VersionFileName)
			{
				return HttpResponseData.Text(200, J.Text(BuildVersionFile()));
			}
			// res/<ver>/csv.assetbundle
			string[] parts = path.Split('/');
			if (parts.Length == 3 && parts[0] == "res" && parts[2] == CsvBundle)
			{
				byte[] bundle;
				lock (bundles)
				{
					if (!bundles.TryGetValue(parts[1], out bundle))
					{
						bundle = null;
					}
				}
				if (bundle == null)
				{
					// A version never announced (say, cached from an older run): pack the tables
					// as they are now.
					bundle = BuildCsvBundle();
				}
				return new HttpResponseData { ContentType = "application/octet-stream", Body = bundle };
			}
			return HttpResponseData.Text(404, "not found: " + request.Path);
		}
	}

	/// <summary>CRC-32 (IEEE 802.3, the zip and Unity polynomial) of a byte array.</summary>
	public static class Crc32
	{
		private static readonly uint[] table = BuildTable();

		private static uint[] BuildTable()
		{
			var t = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				}
				t[i] = c;
			}
			return t;
		}

		public static uint Compute(byte[] data)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data)
			{
				crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFFu;
		}
	}
}

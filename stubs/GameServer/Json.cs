// Stand-in server helpers: reading and writing the JSON values the stand-in servers keep and send
// (System.Text.Json nodes; integers are written as JSON integers, as the client's casts need).
using System;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class J
	{
		private static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		private static readonly JsonSerializerOptions indented = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true };

		/// <summary>JSON text with only the escapes JSON requires (Chinese text and quotes stay as they are).</summary>
		public static string Text(JsonNode node, bool indent = false)
		{
			return node == null ? "null" : node.ToJsonString(indent ? indented : plain);
		}

		public static int Int(JsonNode node, string key, int fallback = 0)
		{
			JsonNode value = node?[key];
			if (value == null)
			{
				return fallback;
			}
			if (value is JsonValue v)
			{
				if (v.TryGetValue(out int i)) return i;
				if (v.TryGetValue(out long l)) return (int)l;
				if (v.TryGetValue(out double d)) return (int)d;
				if (v.TryGetValue(out bool b)) return b ? 1 : 0;
				if (v.TryGetValue(out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
				if (v.TryGetValue(out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out l)) return (int)l;
			}
			return fallback;
		}

		public static string Str(JsonNode node, string key)
		{
			JsonNode value = node?[key];
			if (value is JsonValue v)
			{
				if (v.TryGetValue(out string s)) return s;
				return v.ToJsonString();
			}
			return null;
		}

		public static JsonObject Obj(JsonNode node, string key)
		{
			return node?[key] as JsonObject;
		}

		/// <summary>The object under key, created empty if missing.</summary>
		public static JsonObject ObjOf(JsonObject node, string key)
		{
			if (!(node[key] is JsonObject o))
			{
				o = new JsonObject();
				node[key] = o;
			}
			return o;
		}

		/// <summary>The array under key, created empty if missing.</summary>
		public static JsonArray ArrOf(JsonObject node, string key)
		{
			if (!(node[key] is JsonArray a))
			{
				a = new JsonArray();
				node[key] = a;
			}
			return a;
		}

		/// <summary>Seconds the stand-in servers' clock is ahead of the real one (StandInSettings.ClockHour).</summary>
		public static int Shift;

		/// <summary>Unix seconds now (on the stand-in servers' clock).</summary>
		public static int Now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Shift;
		}
	}
}

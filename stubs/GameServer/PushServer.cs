// Stand-in for the game's push socket (an nginx push-stream style subscriber endpoint): accepts the
// raw "GET /sub/<P>world.b20/<P>user<ID>.b20/<P>pay<ID>.b20 HTTP/1.1" that Http.OpenSocket writes,
// answers with HTTP response headers ("HTTP/1.1 200 OK", Transfer-Encoding: chunked), keeps the
// connection open and writes each pushed message as one chunk whose text is one JSON object
// followed by "\r\n": {"op":..,"data":{..,"v":<int, increasing>},"changes"?,"removes"?}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class PushServer
	{
		private class Subscriber
		{
			public TcpClient Client;
			public Stream Stream;
			public List<string> Channels = new List<string>();
		}

		private readonly int requestedPort;
		private TcpListener listener;
		private volatile bool running;
		private readonly List<Subscriber> subscribers = new List<Subscriber>();
		private int version;

		public int Port { get; private set; }

		/// <summary>The last push version handed out; a login's pushPos.</summary>
		public int Version
		{
			get { lock (subscribers) return version; }
		}

		private readonly List<string> subscriptions = new List<string>();

		/// <summary>Subscription paths received so far (a copy, for tests).</summary>
		public string[] Subscriptions
		{
			get { lock (subscriptions) return subscriptions.ToArray(); }
		}

		public PushServer(int port)
		{
			requestedPort = port;
		}

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, requestedPort);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			running = true;
			new Thread(AcceptLoop) { IsBackground = true, Name = "push socket accept" }.Start();
		}

		public void Stop()
		{
			running = false;
			try { listener?.Stop(); } catch (SocketException) { }
			lock (subscribers)
			{
				foreach (Subscriber s in subscribers)
				{
					try { s.Client.Close(); } catch (Exception) { }
				}
				subscribers.Clear();
			}
		}

		/// <summary>How many connections have subscribed to the channel of that user (`user<ID>`), or to any channel when userId is 0.</summary>
		public int SubscriberCount(int userId = 0)
		{
			lock (subscribers)
			{
				int n = 0;
				foreach (Subscriber s in subscribers)
				{
					if (userId == 0 || s.Channels.Contains("user" + userId))
					{
						n++;
					}
				}
				return n;
			}
		}

		private void AcceptLoop()
		{
			while (running)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					break;
				}
				new Thread(() => Serve(client)) { IsBackground = true, Name = "push socket connection" }.Start();
			}
		}

		private void Serve(TcpClient client)
		{
			var subscriber = new Subscriber { Client = client };
			try
			{
				Stream stream = client.GetStream();
				string requestLine = MiniHttpServer.ReadLine(stream);
				if (requestLine == null)
				{
					client.Close();
					return;
				}
				string line;
				while ((line = MiniHttpServer.ReadLine(stream)) != null && line.Length > 0) { }

				string[] parts = requestLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				string path = parts.Length > 1 ? parts[1] : "";
				if (parts.Length < 2 || parts[0] != "GET" || !path.StartsWith("/sub/"))
				{
					Write(stream, "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
					client.Close();
					return;
				}
				lock (subscriptions) subscriptions.Add(path);

				// Each channel is "<prefix><name>.b<backlog>"; the prefix (the text of the chat
				// server address before its first dot) is the same for all, so the channel is
				// known by the name: world, user<ID> or pay<ID>.
				foreach (string piece in path.Substring(5).Split('/', StringSplitOptions.RemoveEmptyEntries))
				{
					string channel = piece;
					int b = channel.LastIndexOf(".b", StringComparison.Ordinal);
					if (b >= 0)
					{
						channel = channel.Substring(0, b);
					}
					foreach (string name in new[] { "world", "user", "pay" })
					{
						int at = channel.LastIndexOf(name, StringComparison.Ordinal);
						if (at >= 0)
						{
							subscriber.Channels.Add(channel.Substring(at));
							break;
						}
					}
				}

				subscriber.Stream = stream;
				lock (subscribers)
				{
					Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nTransfer-Encoding: chunked\r\nConnection: keep-alive\r\nCache-Control: no-cache\r\n\r\n");
					subscribers.Add(subscriber);
				}

				// The client sends nothing more; reading until it closes tells when to drop it.
				var buffer = new byte[256];
				while (running && stream.Read(buffer, 0, buffer.Length) > 0) { }
			}
			catch (IOException) { }
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
			lock (subscribers) subscribers.Remove(subscriber);
			try { client.Close(); } catch (Exception) { }
		}

		private static void Write(Stream stream, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
			stream.Flush();
		}

		/// <summary>
		/// Pushes one message to the subscribers of a channel ("world", "user<ID>", "pay<ID>"); the
		/// message's data gets the next version "v". Returns the number of connections written to.
		/// </summary>
		public int Push(string channel, int op, JsonObject data, JsonObject changes = null, JsonObject removes = null)
		{
			lock (subscribers)
			{
				version++;
				data = data ?? new JsonObject();
				data["v"] = version;
				var message = new JsonObject { ["op"] = op, ["data"] = data };
				if (changes != null) message["changes"] = changes;
				if (removes != null) message["removes"] = removes;
				byte[] text = Encoding.UTF8.GetBytes(J.Text(message) + "\r\n");
				byte[] head = Encoding.ASCII.GetBytes(text.Length.ToString("x") + "\r\n");
				byte[] tail = Encoding.ASCII.GetBytes("\r\n");

				int sent = 0;
				foreach (Subscriber s in subscribers.ToArray())
				{
					if (!s.Channels.Contains(channel))
					{
						continue;
					}
					try
					{
						s.Stream.Write(head, 0, head.Length);
						s.Stream.Write(text, 0, text.Length);
						s.Stream.Write(tail, 0, tail.Length);
						s.Stream.Flush();
						sent++;
					}
					catch (Exception)
					{
						subscribers.Remove(s);
						try { s.Client.Close(); } catch (Exception) { }
					}
				}
				return sent;
			}
		}

		/// <summary>Pushes to one player (channel user<ID>).</summary>
		public int PushToUser(int userId, int op, JsonObject data, JsonObject changes = null, JsonObject removes = null)
		{
			return Push("user" + userId, op, data, changes, removes);
		}

		/// <summary>Pushes to every subscriber (channel world).</summary>
		public int PushToWorld(int op, JsonObject data)
		{
			return Push("world", op, data);
		}
	}
}

// Stand-in for the web server software in front of the game's servers: a minimal HTTP/1.1 server on
// 127.0.0.1 (one thread a connection, keep-alive, Content-Length or chunked request bodies, gzip
// request bodies) that hands each request to a handler.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Accepts loopback TCP connections on one background thread, gives each connection its own
	/// thread, and there reads requests one after another. ReadRequest parses the request line and
	/// headers, reads a body framed by Content-Length or chunked encoding, and unpacks it when it
	/// starts as gzip. The handler's response is written with a fixed set of headers; if the
	/// handler throws, a 500 carrying the exception text is written instead. A connection ends when
	/// the client closes it, when it sends Connection: close, or when Stop closes every open
	/// client.
	/// </summary>
	public class HttpRequestData
	{
		public string Method;
		public string Path;
		public string Query;
		public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public byte[] Body = new byte[0];

		public string Header(string name)
		{
			string value;
			return Headers.TryGetValue(name, out value) ? value : null;
		}
	}

	public class HttpResponseData
	{
		public int Status = 200;
		public string ContentType = "text/plain; charset=utf-8";
		public byte[] Body = new byte[0];

		public static HttpResponseData Text(int status, string text, string contentType = "text/plain; charset=utf-8")
		{
			return new HttpResponseData { Status = status, ContentType = contentType, Body = Encoding.UTF8.GetBytes(text) };
		}
	}

	public class MiniHttpServer
	{
		private readonly Func<HttpRequestData, HttpResponseData> handler;
		private readonly string name;
		private TcpListener listener;
		private Thread acceptThread;
		private volatile bool running;
		private readonly List<TcpClient> clients = new List<TcpClient>();

		public int Port { get; private set; }

		public MiniHttpServer(string name, Func<HttpRequestData, HttpResponseData> handler)
		{
			this.name = name;
			this.handler = handler;
		}

		public void Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			running = true;
			acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = name + " accept" };
			acceptThread.Start();
		}

		public void Stop()
		{
			running = false;
			try { listener?.Stop(); } catch (SocketException) { }
			lock (clients)
			{
				foreach (TcpClient c in clients)
				{
					try { c.Close(); } catch (Exception) { }
				}
				clients.Clear();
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
				lock (clients) clients.Add(client);
				new Thread(() => Serve(client)) { IsBackground = true, Name = name + " connection" }.Start();
			}
		}

		private void Serve(TcpClient client)
		{
			try
			{
				using (client)
				{
					Stream stream = client.GetStream();
					while (running)
					{
						HttpRequestData request = ReadRequest(stream);
						if (request == null)
						{
							break;
						}
						HttpResponseData response;
						try
						{
							response = handler(request);
						}
						catch (Exception e)
						{
							response = HttpResponseData.Text(500, e.ToString());
						}
						// Only an explicit Connection: close ends the connection, so an HTTP/1.0
						// request without keep-alive is kept open here, unlike a real HTTP/1.1
						// server, which closes it.
						bool close = string.Equals(request.Header("Connection"), "close", StringComparison.OrdinalIgnoreCase);
						WriteResponse(stream, response, close);
						if (close)
						{
							break;
						}
					}
				}
			}
			catch (IOException) { }
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
			finally
			{
				lock (clients) clients.Remove(client);
			}
		}

		// Reads one line ending in LF (CR dropped); null at end of stream.
		internal static string ReadLine(Stream stream)
		{
			var bytes = new List<byte>();
			while (true)
			{
				int b = stream.ReadByte();
				if (b < 0)
				{
					return bytes.Count == 0 ? null : Encoding.UTF8.GetString(bytes.ToArray());
				}
				if (b == '\n')
				{
					break;
				}
				bytes.Add((byte)b);
			}
			if (bytes.Count > 0 && bytes[bytes.Count - 1] == '\r')
			{
				bytes.RemoveAt(bytes.Count - 1);
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}

		private static void ReadExactly(Stream stream, byte[] buffer, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
				{
					throw new IOException("connection closed inside a body");
				}
				read += n;
			}
		}

		private static HttpRequestData ReadRequest(Stream stream)
		{
			string line = ReadLine(stream);
			while (line != null && line.Length == 0)
			{
				line = ReadLine(stream);
			}
			if (line == null)
			{
				return null;
			}
			string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 2)
			{
				return null;
			}
			var request = new HttpRequestData { Method = parts[0].ToUpperInvariant() };
			string target = parts[1];
			int q = target.IndexOf('?');
			request.Path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
			request.Query = q < 0 ? "" : target.Substring(q + 1);

			while ((line = ReadLine(stream)) != null && line.Length > 0)
			{
				int colon = line.IndexOf(':');
				if (colon > 0)
				{
					request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
			}

			if (string.Equals(request.Header("Expect"), "100-continue", StringComparison.OrdinalIgnoreCase))
			{
				byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
				stream.Write(cont, 0, cont.Length);
			}

			var body = new MemoryStream();
			if (string.Equals(request.Header("Transfer-Encoding"), "chunked", StringComparison.OrdinalIgnoreCase))
			{
				while (true)
				{
					string sizeLine = ReadLine(stream) ?? "0";
					int semi = sizeLine.IndexOf(';');
					int size = Convert.ToInt32((semi < 0 ? sizeLine : sizeLine.Substring(0, semi)).Trim(), 16);
					if (size == 0)
					{
						while (!string.IsNullOrEmpty(ReadLine(stream))) { }
						break;
					}
					var chunk = new byte[size];
					ReadExactly(stream, chunk, size);
					body.Write(chunk, 0, size);
					ReadLine(stream);
				}
			}
			else
			{
				string length = request.Header("Content-Length");
				if (!string.IsNullOrEmpty(length))
				{
					int size = int.Parse(length);
					var buffer = new byte[size];
					ReadExactly(stream, buffer, size);
					body.Write(buffer, 0, size);
				}
			}
			request.Body = body.ToArray();

			string encoding = request.Header("Content-Encoding");
			if (encoding != null && encoding.IndexOf("gzip", StringComparison.OrdinalIgnoreCase) >= 0 && IsGzip(request.Body))
			{
				using (var gz = new GZipStream(new MemoryStream(request.Body), CompressionMode.Decompress))
				using (var plain = new MemoryStream())
				{
					gz.CopyTo(plain);
					request.Body = plain.ToArray();
				}
			}
			return request;
		}

		// A client may send the content-encoding header without compressing the body (the game's
		// Http only adds the header), so the body is unpacked only when it starts as gzip does.
		private static bool IsGzip(byte[] body)
		{
			return body.Length >= 2 && body[0] == 0x1f && body[1] == 0x8b;
		}

		private static void WriteResponse(Stream stream, HttpResponseData response, bool close)
		{
			var head = new StringBuilder();
			head.Append("HTTP/1.1 ").Append(response.Status).Append(' ').Append(Reason(response.Status)).Append("\r\n");
			head.Append("Content-Type: ").Append(response.ContentType).Append("\r\n");
			head.Append("Content-Length: ").Append(response.Body.Length).Append("\r\n");
			head.Append("Cache-Control: no-cache\r\n");
			head.Append(close ? "Connection: close\r\n" : "Connection: keep-alive\r\n");
			head.Append("\r\n");
			byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
			stream.Write(headBytes, 0, headBytes.Length);
			stream.Write(response.Body, 0, response.Body.Length);
			stream.Flush();
		}

		private static string Reason(int status)
		{
			// Any status not listed gets the reason phrase Internal Server Error, unlike a real
			// server, which sends the phrase that matches the code.
			switch (status)
			{
				case 200: return "OK";
				case 400: return "Bad Request";
				case 404: return "Not Found";
				case 405: return "Method Not Allowed";
				default: return "Internal Server Error";
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// A TCP client for the push stream. The caller writes the request itself (Send) once CONNECT
/// arrives. What comes back is an HTTP reply: the status line and headers are skipped, the body
/// is read as it arrives (unpacking "Transfer-Encoding: chunked" when the headers say so) and cut
/// into lines; each non-blank line (UTF-8, without its line end) is one DATA event. A reply that
/// does not start with "HTTP/" is read as a body from its first byte.
/// Events (CONNECT, CONNECT_FAILED, CLOSE, DATA) are dispatched on the main thread through
/// Engine.Post. CLOSE is sent when the other side closes or the connection breaks, never for
/// Disconnect, and nothing from a connection arrives after it was disconnected.
/// </summary>
public class HttpSocket : EventDispatcher
{
	private TcpClient client;
	private NetworkStream stream;
	// Counts connections, so events of an old one are dropped once it is replaced or closed.
	private int generation = 0;
	private bool _connected = false;

	public bool connected
	{
		get
		{
			return _connected;
		}
	}

	public void Connect(string host, int port)
	{
		Disconnect();

		int current = generation;
		TcpClient tcp = new TcpClient();
		tcp.NoDelay = true;
		client = tcp;

		System.Threading.Tasks.Task.Run(async () =>
		{
			try
			{
				await tcp.ConnectAsync(host, port);
			}
			catch (Exception e)
			{
				tcp.Close();
				Deliver(current, () =>
				{
					UnityEngine.Debug.Log("HttpSocket: connect to " + host + ":" + port + " failed: " + e.GetBaseException().Message);
					client = null;
					DispatchEvent(new SocketEvent(SocketEvent.CONNECT_FAILED));
				});
				return;
			}

			NetworkStream netStream = tcp.GetStream();
			Deliver(current, () =>
			{
				stream = netStream;
				_connected = true;
				DispatchEvent(new SocketEvent(SocketEvent.CONNECT));
			});

			await ReadLoop(current, tcp, netStream);
		});
	}

	public void Disconnect()
	{
		generation++;
		_connected = false;
		if (client != null)
		{
			client.Close();
		}
		client = null;
		stream = null;
	}

	public void Send(byte[] buffer, int offset, int size)
	{
		if (stream == null)
		{
			return;
		}

		try
		{
			stream.Write(buffer, offset, size);
			stream.Flush();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.Log("HttpSocket: send failed: " + e.GetBaseException().Message);
			Lost(generation);
		}
	}

	/// <summary>
	/// Runs the action on the main thread if the connection it belongs to is still the current one.
	/// </summary>
	private void Deliver(int current, Action action)
	{
		UnityEngine.Engine.Post(() =>
		{
			if (current == generation)
			{
				action();
			}
		});
	}

	private void Lost(int current)
	{
		Deliver(current, () =>
		{
			Disconnect();
			DispatchEvent(new SocketEvent(SocketEvent.CLOSE));
		});
	}

	private async System.Threading.Tasks.Task ReadLoop(int current, TcpClient tcp, NetworkStream netStream)
	{
		PushReader reader = new PushReader(current, this);
		byte[] buffer = new byte[8192];
		try
		{
			while (true)
			{
				int count = await netStream.ReadAsync(buffer, 0, buffer.Length);
				if (count <= 0 || !reader.Feed(buffer, count))
				{
					break;
				}
			}
		}
		catch (Exception)
		{
			// A read that fails because Disconnect closed the socket ends quietly: its events are
			// dropped by generation. Any other failure is a lost connection, as is the end of data.
		}
		Lost(current);
	}

	/// <summary>
	/// Turns the bytes of the reply into DATA events: skips the headers, undoes chunked framing,
	/// and cuts the body into lines.
	/// </summary>
	private class PushReader
	{
		private enum State { Start, Headers, Body, ChunkSize, ChunkData, ChunkEnd, Done }

		private int current;
		private HttpSocket socket;
		private State state = State.Start;
		private bool chunked = false;
		private int chunkLeft = 0;
		private List<byte> headerBytes = new List<byte>();
		private List<byte> sizeLine = new List<byte>();
		private List<byte> line = new List<byte>();

		public PushReader(int current, HttpSocket socket)
		{
			this.current = current;
			this.socket = socket;
		}

		/// <summary>Returns false once the body has ended (the last chunk).</summary>
		public bool Feed(byte[] buffer, int count)
		{
			for (int i = 0; i < count; i++)
			{
				byte b = buffer[i];
				switch (state)
				{
					case State.Start:
						headerBytes.Add(b);
						if (headerBytes.Count == 5)
						{
							if (Encoding.ASCII.GetString(headerBytes.ToArray()) == "HTTP/")
							{
								state = State.Headers;
							}
							else
							{
								state = State.Body;
								foreach (byte early in headerBytes)
								{
									BodyByte(early);
								}
								headerBytes.Clear();
							}
						}
						break;
					case State.Headers:
						headerBytes.Add(b);
						if (EndsWithBlankLine(headerBytes))
						{
							string headers = Encoding.ASCII.GetString(headerBytes.ToArray());
							chunked = headers.IndexOf("transfer-encoding: chunked", StringComparison.OrdinalIgnoreCase) >= 0;
							headerBytes.Clear();
							state = chunked ? State.ChunkSize : State.Body;
						}
						break;
					case State.Body:
						BodyByte(b);
						break;
					case State.ChunkSize:
						if (b == '\n')
						{
							string text = Encoding.ASCII.GetString(sizeLine.ToArray()).Trim();
							sizeLine.Clear();
							int semicolon = text.IndexOf(';');
							if (semicolon >= 0)
							{
								text = text.Substring(0, semicolon);
							}
							if (text.Length == 0)
							{
								break;
							}
							chunkLeft = Convert.ToInt32(text, 16);
							if (chunkLeft == 0)
							{
								FlushLine();
								state = State.Done;
								return false;
							}
							state = State.ChunkData;
						}
						else
						{
							sizeLine.Add(b);
						}
						break;
					case State.ChunkData:
						BodyByte(b);
						chunkLeft--;
						if (chunkLeft == 0)
						{
							state = State.ChunkEnd;
						}
						break;
					case State.ChunkEnd:
						// The line end after a chunk's data.
						if (b == '\n')
						{
							state = State.ChunkSize;
						}
						break;
					case State.Done:
						return false;
				}
			}
			return true;
		}

		private static bool EndsWithBlankLine(List<byte> bytes)
		{
			int n = bytes.Count;
			if (n >= 2 && bytes[n - 1] == '\n' && bytes[n - 2] == '\n')
			{
				return true;
			}
			return n >= 4 && bytes[n - 1] == '\n' && bytes[n - 2] == '\r' && bytes[n - 3] == '\n' && bytes[n - 4] == '\r';
		}

		private void BodyByte(byte b)
		{
			if (b == '\n')
			{
				FlushLine();
			}
			else
			{
				line.Add(b);
			}
		}

		private void FlushLine()
		{
			string text = Encoding.UTF8.GetString(line.ToArray());
			line.Clear();
			if (text.Trim().Length == 0)
			{
				return;
			}
			socket.Deliver(current, () =>
			{
				socket.DispatchEvent(new SocketEvent(SocketEvent.DATA, text));
			});
		}
	}
}

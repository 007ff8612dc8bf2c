// Stands in for the game's battle server: its Socket.IO v4 endpoint, Engine.IO 4 over WebSocket only
// (`/socket.io/?EIO=4&transport=websocket`). One connection is one client on the root namespace "/":
// open packet `0{...}`, namespace connect `40` answered `40{"sid":...}`, events `42["name",...args]`,
// the server pings `2` and the client answers `3`. Outgoing packets leave in the order they were queued.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer.Battle
{
	public sealed class SocketIOConnection
	{
		public const int PingInterval = 25000;
		public const int PingTimeout = 20000;
		const int MaxPayload = 1000000;

		readonly WebSocket m_socket;
		readonly Channel<string> m_outgoing = Channel.CreateUnbounded<string>(new UnboundedChannelOptions { SingleReader = true });
		readonly CancellationTokenSource m_closed = new CancellationTokenSource();
		long m_lastReceived;

		SocketIOConnection(WebSocket socket)
		{
			m_socket = socket;
			Sid = NewId();
			m_lastReceived = Environment.TickCount64;
		}

		/// <summary>Engine.IO session id.</summary>
		public string Sid { get; private set; }
		/// <summary>True once the client has joined the root namespace and until it leaves or the socket closes.</summary>
		public bool IsConnected { get; private set; }
		/// <summary>Whatever the battle server keeps with this connection.</summary>
		public object Tag { get; set; }

		/// <summary>Called with the event name and its arguments (a JSON array without the name).</summary>
		public event Action<SocketIOConnection, string, JArray> OnEvent;
		/// <summary>Called once when the client leaves the namespace or the socket closes.</summary>
		public event Action<SocketIOConnection> OnDisconnect;

		static string NewId()
		{
			return Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		/// <summary>Answers an HTTP request on the Socket.IO path: a WebSocket upgrade with EIO=4 becomes a connection.</summary>
		public static async Task Accept(HttpContext context, Action<SocketIOConnection> onOpen)
		{
			string eio = context.Request.Query["EIO"];
			string transport = context.Request.Query["transport"];
			if (eio != "4")
			{
				await Refuse(context, 5, "Unsupported protocol version");
				return;
			}
			if (transport != "websocket" || !context.WebSockets.IsWebSocketRequest)
			{
				await Refuse(context, 0, "Transport unknown");
				return;
			}
			WebSocket socket = await context.WebSockets.AcceptWebSocketAsync();
			var connection = new SocketIOConnection(socket);
			onOpen(connection);
			await connection.Run();
		}

		static Task Refuse(HttpContext context, int code, string message)
		{
			context.Response.StatusCode = 400;
			context.Response.ContentType = "application/json";
			return context.Response.WriteAsync(JsonConvert.SerializeObject(new { code = code, message = message }));
		}

		/// <summary>Sends the event to the client; ignored once the connection is gone.</summary>
		public void Emit(string eventName, params object[] args)
		{
			var packet = new JArray();
			packet.Add(eventName);
			foreach (object arg in args ?? new object[0])
			{
				packet.Add(arg == null ? JValue.CreateNull() : (arg as JToken ?? JToken.FromObject(arg)));
			}
			Queue("42" + packet.ToString(Formatting.None));
		}

		/// <summary>Ends the connection from the server side.</summary>
		public void Close()
		{
			if (IsConnected)
			{
				Queue("41");
			}
			m_outgoing.Writer.TryComplete();
		}

		void Queue(string packet)
		{
			m_outgoing.Writer.TryWrite(packet);
		}

		async Task Run()
		{
			var open = new JObject {
				["sid"] = Sid,
				["upgrades"] = new JArray(),
				["pingInterval"] = PingInterval,
				["pingTimeout"] = PingTimeout,
				["maxPayload"] = MaxPayload,
			};
			Queue("0" + open.ToString(Formatting.None));

			Task writer = WriteLoop();
			Task pinger = PingLoop();
			try
			{
				await ReadLoop();
			}
			catch (Exception)
			{
				// A broken socket ends the connection like a close.
			}
			finally
			{
				m_outgoing.Writer.TryComplete();
				m_closed.Cancel();
				Left();
			}
			try
			{
				await Task.WhenAll(writer, pinger);
			}
			catch (Exception)
			{
			}
			if (m_socket.State == WebSocketState.Open || m_socket.State == WebSocketState.CloseReceived)
			{
				try
				{
					using (var cts = new CancellationTokenSource(2000))
					{
						await m_socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, cts.Token);
					}
				}
				catch (Exception)
				{
				}
			}
			m_socket.Dispose();
		}

		async Task ReadLoop()
		{
			var buffer = new byte[8192];
			var message = new MemoryStream();
			while (m_socket.State == WebSocketState.Open)
			{
				WebSocketReceiveResult result = await m_socket.ReceiveAsync(new ArraySegment<byte>(buffer), m_closed.Token);
				if (result.MessageType == WebSocketMessageType.Close)
				{
					return;
				}
				message.Write(buffer, 0, result.Count);
				if (!result.EndOfMessage)
				{
					continue;
				}
				Interlocked.Exchange(ref m_lastReceived, Environment.TickCount64);
				if (result.MessageType == WebSocketMessageType.Text)
				{
					string text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
					if (!HandleEnginePacket(text))
					{
						return;
					}
				}
				message.SetLength(0);
			}
		}

		// Returns false when the client closes the Engine.IO session.
		bool HandleEnginePacket(string text)
		{
			if (text.Length == 0)
			{
				return true;
			}
			switch (text[0])
			{
				case '1':
					return false;
				case '2':
					Queue("3" + text.Substring(1));
					return true;
				case '4':
					HandleSocketPacket(text.Substring(1));
					return true;
				default:
					// '3' (pong) only refreshes the last-received time; '5' and '6' belong to the
					// polling upgrade that this endpoint does not offer.
					return true;
			}
		}

		void HandleSocketPacket(string text)
		{
			if (text.Length == 0)
			{
				return;
			}
			char type = text[0];
			int pos = 1;
			string nsp = "/";
			if (pos < text.Length && text[pos] == '/')
			{
				int comma = text.IndexOf(',', pos);
				nsp = comma < 0 ? text.Substring(pos) : text.Substring(pos, comma - pos);
				pos = comma < 0 ? text.Length : comma + 1;
			}
			switch (type)
			{
				case '0':
					if (nsp != "/")
					{
						Queue("44" + nsp + "," + JsonConvert.SerializeObject(new { message = "Invalid namespace" }));
						return;
					}
					if (!IsConnected)
					{
						IsConnected = true;
						Queue("40" + JsonConvert.SerializeObject(new { sid = NewId() }));
					}
					return;
				case '1':
					if (nsp == "/")
					{
						Left();
					}
					return;
				case '2':
					if (nsp != "/" || !IsConnected)
					{
						return;
					}
					// An acknowledgement id may sit between the header and the array; the client's
					// emits carry none and none is answered.
					while (pos < text.Length && char.IsDigit(text[pos]))
					{
						pos++;
					}
					JArray data;
					try
					{
						data = JArray.Parse(text.Substring(pos));
					}
					catch (JsonException)
					{
						return;
					}
					if (data.Count == 0 || data[0].Type != JTokenType.String)
					{
						return;
					}
					string eventName = (string)data[0];
					data.RemoveAt(0);
					var handler = OnEvent;
					if (handler != null)
					{
						handler(this, eventName, data);
					}
					return;
				default:
					// Acks (3) and binary packets (5, 6) are not used by the game.
					return;
			}
		}

		void Left()
		{
			if (!IsConnected)
			{
				return;
			}
			IsConnected = false;
			var handler = OnDisconnect;
			if (handler != null)
			{
				handler(this);
			}
		}

		async Task WriteLoop()
		{
			try
			{
				while (await m_outgoing.Reader.WaitToReadAsync(m_closed.Token))
				{
					string packet;
					while (m_outgoing.Reader.TryRead(out packet))
					{
						byte[] bytes = Encoding.UTF8.GetBytes(packet);
						await m_socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, m_closed.Token);
					}
				}
				// Completed by Close: the server ends the session.
				if (m_socket.State == WebSocketState.Open)
				{
					using (var cts = new CancellationTokenSource(2000))
					{
						await m_socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, cts.Token);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		// The server pings every PingInterval; a client silent for PingInterval + PingTimeout is dropped.
		async Task PingLoop()
		{
			try
			{
				while (!m_closed.IsCancellationRequested)
				{
					await Task.Delay(PingInterval, m_closed.Token);
					Queue("2");
					await Task.Delay(PingTimeout, m_closed.Token);
					if (Environment.TickCount64 - Interlocked.Read(ref m_lastReceived) > PingInterval + PingTimeout)
					{
						m_socket.Abort();
						return;
					}
				}
			}
			catch (OperationCanceledException)
			{
			}
		}
	}
}

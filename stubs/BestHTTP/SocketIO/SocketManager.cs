// Stands in for BestHTTP (Pro) Socket.IO: SocketManager, one Socket.IO (v4, Engine.IO 4) connection,
// handed on to the SocketIOClient package. The URI's path is the server's Socket.IO path (e.g.
// http://127.0.0.1:3000/socket.io/); the root namespace "/" is the Socket. Every state change and event
// reaches the game on the engine's frame loop (EngineLoop.Post).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SocketIOClient;
using SocketIOClient.Transport;

namespace BestHTTP.SocketIO
{
	public sealed class SocketManager
	{
		public enum States
		{
			Initial,
			Opening,
			Open,
			Closed,
		}

		static readonly TimeSpan s_Timeout = TimeSpan.FromSeconds(20);

		readonly Uri m_Uri;
		readonly SocketOptions m_Options;
		readonly List<KeyValuePair<string, object[]>> m_Offline = new List<KeyValuePair<string, object[]>>();
		SocketIOClient.SocketIO m_Client;
		Task m_SendChain = Task.CompletedTask;

		public SocketManager(Uri uri, SocketOptions options)
		{
			m_Uri = uri;
			m_Options = options ?? new SocketOptions();
			State = States.Initial;
			Socket = new Socket(this);
			if (m_Options.AutoConnect)
			{
				Open();
			}
		}

		public States State { get; private set; }
		public Socket Socket { get; private set; }

		public void Open()
		{
			if (State == States.Opening || State == States.Open)
			{
				return;
			}
			State = States.Opening;

			string path = m_Uri.AbsolutePath.TrimEnd('/');
			var options = new SocketIOOptions {
				Path = path.Length == 0 ? "/socket.io" : path,
				EIO = 4,
				Reconnection = m_Options.Reconnection,
				Transport = m_Options.ConnectWith == Transports.TransportTypes.WebSocket ? TransportProtocol.WebSocket : TransportProtocol.Polling,
				AutoUpgrade = m_Options.ConnectWith == Transports.TransportTypes.Polling,
				ConnectionTimeout = s_Timeout,
				Query = ParseQuery(m_Uri.Query),
			};
			var client = new SocketIOClient.SocketIO(new Uri(m_Uri.GetLeftPart(UriPartial.Authority)), options);
			m_Client = client;
			m_SendChain = Task.CompletedTask;

			client.OnConnected += (sender, e) => Post(client, () => {
				State = States.Open;
				Socket.IsOpen = true;
				foreach (var item in m_Offline)
				{
					Send(item.Key, item.Value);
				}
				m_Offline.Clear();
				Socket.Fire(SocketIOEventTypes.Connect, Socket.NameOf(SocketIOEventTypes.Connect), string.Empty, new object[0]);
			});
			client.OnDisconnected += (sender, reason) => Post(client, () => {
				State = m_Options.Reconnection ? States.Opening : States.Closed;
				Socket.IsOpen = false;
				Socket.Fire(SocketIOEventTypes.Disconnect, Socket.NameOf(SocketIOEventTypes.Disconnect), string.Empty, new object[0]);
			});
			client.OnError += (sender, message) => Post(client, () => {
				Socket.Fire(SocketIOEventTypes.Error, Socket.NameOf(SocketIOEventTypes.Error), message, new object[] { message });
			});
			client.OnAny((eventName, response) => {
				// Read here: the response's JSON is not kept past this call.
				var args = new object[response.Count];
				for (int i = 0; i < args.Length; i++)
				{
					args[i] = ToArg(response.GetValue(i));
				}
				string payload = response.ToString();
				Post(client, () => Socket.Fire(SocketIOEventTypes.Event, eventName, payload, args));
			});

			Task.Run(async () => {
				try
				{
					await client.ConnectAsync().ConfigureAwait(false);
				}
				catch (Exception e)
				{
					Post(client, () => {
						State = States.Closed;
						Socket.IsOpen = false;
						Socket.Fire(SocketIOEventTypes.Error, Socket.NameOf(SocketIOEventTypes.Error), e.Message, new object[] { e.Message });
					});
				}
			});
		}

		/// <summary>Closes the connection; the Socket's disconnect handlers are called at once if it was open.</summary>
		public void Close()
		{
			if (State == States.Closed)
			{
				return;
			}
			var client = m_Client;
			bool wasOpen = Socket.IsOpen;
			m_Client = null;
			m_Offline.Clear();
			State = States.Closed;
			Socket.IsOpen = false;
			if (client != null)
			{
				m_SendChain = m_SendChain.ContinueWith(async t => {
					try
					{
						await client.DisconnectAsync().ConfigureAwait(false);
					}
					catch (Exception)
					{
					}
					client.Dispose();
				}).Unwrap();
			}
			if (wasOpen)
			{
				Socket.Fire(SocketIOEventTypes.Disconnect, Socket.NameOf(SocketIOEventTypes.Disconnect), string.Empty, new object[0]);
			}
		}

		internal void Emit(string eventName, object[] args)
		{
			if (State == States.Open)
			{
				Send(eventName, args);
			}
			else if (State != States.Closed)
			{
				m_Offline.Add(new KeyValuePair<string, object[]>(eventName, args));
			}
		}

		// Emits go out one after another, in the order they were made.
		void Send(string eventName, object[] args)
		{
			var client = m_Client;
			m_SendChain = m_SendChain.ContinueWith(async t => {
				try
				{
					await client.EmitAsync(eventName, args).ConfigureAwait(false);
				}
				catch (Exception e)
				{
					UnityEngine.EngineLoop.Post(() => UnityEngine.Debug.LogException(e));
				}
			}).Unwrap();
		}

		void Post(SocketIOClient.SocketIO client, Action action)
		{
			UnityEngine.EngineLoop.Post(() => {
				// A closed or reopened manager ignores what its old connection still reports.
				if (m_Client == client)
				{
					action();
				}
			});
		}

		// A string argument arrives as a string, a number as long or double, an object or array as a
		// Newtonsoft JToken whose ToString() is its JSON text.
		static object ToArg(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
					{
						return l;
					}
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				case JsonValueKind.Object:
				case JsonValueKind.Array:
					using (var reader = new JsonTextReader(new StringReader(e.GetRawText())) { DateParseHandling = DateParseHandling.None })
					{
						return JToken.ReadFrom(reader);
					}
				default:
					return null;
			}
		}

		static List<KeyValuePair<string, string>> ParseQuery(string query)
		{
			var list = new List<KeyValuePair<string, string>>();
			foreach (string part in query.TrimStart('?').Split('&'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				int eq = part.IndexOf('=');
				string key = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
				string value = eq < 0 ? string.Empty : Uri.UnescapeDataString(part.Substring(eq + 1));
				list.Add(new KeyValuePair<string, string>(key, value));
			}
			return list;
		}
	}
}

// Stands in for Photon Chat (ExitGames.Client.Photon.Chat.ChatClient): the chat service is a hub in this process
// (ChatHub) that every ChatClient connects to; messages reach the clients subscribed to a channel, and private
// messages reach the sender and the client logged in as the target. As with Photon, every listener callback is
// raised from Service(), which the game calls each frame.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
	/// <summary>
	/// Imitates Photon Chat in one process: a static ChatHub keeps the connected clients, each
	/// channel's subscribers and its last 100 messages, and each ChatClient queues every listener
	/// callback, its own state changes included, for Service to run. Connect takes two Service
	/// calls: the first runs the state change, joins the hub and sets ConnectedToFrontEnd, while
	/// the callbacks that posts, OnConnected among them, wait for the second.
	/// </summary>
	public class ChatClient
	{
		readonly IChatClientListener listener;
		readonly Queue<Action> pending = new Queue<Action>();
		readonly Dictionary<string, ChatChannel> publicChannels = new Dictionary<string, ChatChannel>();
		readonly Dictionary<string, ChatChannel> privateChannels = new Dictionary<string, ChatChannel>();
		ChatState state = ChatState.Uninitialized;
		int onlineStatus;

		/// <summary>How many messages each channel keeps on this client (0 keeps all).</summary>
		public int MessageLimit;

		internal string UserId { get; private set; }

		public ChatClient(IChatClientListener listener)
		{
			this.listener = listener;
		}

		public ChatState State
		{
			get { return state; }
		}

		bool CanChat
		{
			get { return state == ChatState.ConnectedToFrontEnd; }
		}

		void SetState(ChatState value)
		{
			if (state == value)
				return;
			state = value;
			Post(() => listener.OnChatStateChange(value));
		}

		internal void Post(Action callback)
		{
			lock (pending)
				pending.Enqueue(callback);
		}

		void Debug(DebugLevel level, string message)
		{
			Post(() => listener.DebugReturn(level, message));
		}

		/// <summary>Runs the callbacks that arrived since the last call (those they cause wait for the next call).</summary>
		public void Service()
		{
			int count;
			lock (pending)
				count = pending.Count;
			for (int i = 0; i < count; i++)
			{
				Action callback;
				lock (pending)
					callback = pending.Dequeue();
				callback();
			}
		}

		public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
		{
			// As Photon does, the channels of an earlier session are dropped even if this call fails.
			publicChannels.Clear();
			privateChannels.Clear();
			if (state != ChatState.Uninitialized && state != ChatState.Disconnected)
			{
				Debug(DebugLevel.ERROR, "Connect() failed: the client is not disconnected.");
				return false;
			}
			UserId = authValues != null ? authValues.UserId : null;
			if (string.IsNullOrEmpty(UserId))
				UserId = Guid.NewGuid().ToString();
			// The state goes straight to ConnectingToFrontEnd and then ConnectedToFrontEnd,
			// whereas Photon first passes through the name server and authentication states, so a
			// listener here never sees those.
			SetState(ChatState.ConnectingToFrontEnd);
			Post(() =>
			{
				if (state != ChatState.ConnectingToFrontEnd)
					return;
				ChatHub.Join(this);
				SetState(ChatState.ConnectedToFrontEnd);
				Post(() => listener.OnConnected());
			});
			return true;
		}

		public void Disconnect()
		{
			if (state == ChatState.Uninitialized || state == ChatState.Disconnected || state == ChatState.Disconnecting)
				return;
			ChatHub.Leave(this);
			SetState(ChatState.Disconnecting);
			Post(() =>
			{
				SetState(ChatState.Disconnected);
				Post(() => listener.OnDisconnected());
			});
		}

		public bool Subscribe(string[] channels, int messagesFromHistory)
		{
			if (!CanChat)
			{
				Debug(DebugLevel.ERROR, "Subscribe called while not connected to front end server.");
				return false;
			}
			if (channels == null || channels.Length == 0)
			{
				Debug(DebugLevel.WARNING, "Subscribe can't be called for empty or null channels-list.");
				return false;
			}
			var names = (string[])channels.Clone();
			var results = new bool[names.Length];
			var histories = new List<KeyValuePair<string, ChatHub.Message[]>>();
			for (int i = 0; i < names.Length; i++)
			{
				results[i] = !string.IsNullOrEmpty(names[i]);
				if (results[i])
					histories.Add(new KeyValuePair<string, ChatHub.Message[]>(names[i], ChatHub.Subscribe(this, names[i], messagesFromHistory)));
			}
			Post(() =>
			{
				for (int i = 0; i < names.Length; i++)
				{
					if (results[i] && !publicChannels.ContainsKey(names[i]))
						publicChannels.Add(names[i], new ChatChannel(MessageLimit));
				}
				listener.OnSubscribed(names, results);
			});
			foreach (var history in histories)
			{
				if (history.Value.Length > 0)
					ReceiveMessages(history.Key, history.Value);
			}
			return true;
		}

		public bool Unsubscribe(string[] channels)
		{
			if (!CanChat)
			{
				Debug(DebugLevel.ERROR, "Unsubscribe called while not connected to front end server.");
				return false;
			}
			if (channels == null || channels.Length == 0)
			{
				Debug(DebugLevel.WARNING, "Unsubscribe can't be called for empty or null channels-list.");
				return false;
			}
			var names = (string[])channels.Clone();
			foreach (var name in names)
				ChatHub.Unsubscribe(this, name);
			Post(() =>
			{
				foreach (var name in names)
					publicChannels.Remove(name);
				listener.OnUnsubscribed(names);
			});
			return true;
		}

		/// <summary>
		/// forwardAsWebhook is ignored here, unlike Photon, which passes it to the server.
		/// </summary>
		public bool PublishMessage(string channelName, object message, bool forwardAsWebhook)
		{
			if (!CanChat)
			{
				Debug(DebugLevel.ERROR, "PublishMessage called while not connected to front end server.");
				return false;
			}
			if (string.IsNullOrEmpty(channelName) || message == null)
			{
				Debug(DebugLevel.WARNING, "PublishMessage parameters must be non-null and not empty.");
				return false;
			}
			if (!ChatHub.Publish(this, channelName, message))
			{
				Debug(DebugLevel.ERROR, "PublishMessage failed: not subscribed to channel " + channelName + ".");
				return false;
			}
			return true;
		}

		/// <summary>
		/// encrypt is ignored here, unlike Photon, which sends the message encrypted when it is
		/// true.
		/// </summary>
		public bool SendPrivateMessage(string target, object message, bool encrypt)
		{
			if (!CanChat)
			{
				Debug(DebugLevel.ERROR, "SendPrivateMessage called while not connected to front end server.");
				return false;
			}
			if (string.IsNullOrEmpty(target) || message == null)
			{
				Debug(DebugLevel.WARNING, "SendPrivateMessage parameters must be non-null and not empty.");
				return false;
			}
			ChatHub.SendPrivate(this, target, message);
			return true;
		}

		public bool SetOnlineStatus(int status)
		{
			if (!CanChat)
			{
				Debug(DebugLevel.ERROR, "SetOnlineStatus called while not connected to front end server.");
				return false;
			}
			// The status is only stored in this stub, whereas Photon sends it to the server so
			// that friends get OnStatusUpdate; no client here is told.
			onlineStatus = status;
			return true;
		}

		public bool TryGetChannel(string channelName, out ChatChannel channel)
		{
			if (publicChannels.TryGetValue(channelName, out channel))
				return true;
			return privateChannels.TryGetValue(channelName, out channel);
		}

		/// <summary>Called by the hub: messages of a subscribed channel, added to the channel then handed to the listener.</summary>
		internal void ReceiveMessages(string channelName, ChatHub.Message[] messages)
		{
			Post(() =>
			{
				ChatChannel channel;
				if (!publicChannels.TryGetValue(channelName, out channel))
				{
					listener.DebugReturn(DebugLevel.WARNING, "Channel " + channelName + " for incoming message event not found.");
					return;
				}
				var senders = new string[messages.Length];
				var contents = new object[messages.Length];
				for (int i = 0; i < messages.Length; i++)
				{
					senders[i] = messages[i].Sender;
					contents[i] = messages[i].Content;
					channel.Add(senders[i], contents[i]);
				}
				listener.OnGetMessages(channelName, senders, contents);
			});
		}

		/// <summary>Called by the hub: a private message this client sent or received. The channel is named "me:other".</summary>
		internal void ReceivePrivate(string sender, string target, object message)
		{
			string other = sender == UserId ? target : sender;
			string channelName = UserId + ":" + other;
			Post(() =>
			{
				ChatChannel channel;
				if (!privateChannels.TryGetValue(channelName, out channel))
				{
					channel = new ChatChannel(MessageLimit);
					privateChannels.Add(channelName, channel);
				}
				channel.Add(sender, message);
				listener.OnPrivateMessage(sender, message, channelName);
			});
		}
	}

	/// <summary>The chat service: the connected clients, who is subscribed to which channel, and each channel's history.</summary>
	internal static class ChatHub
	{
		/// <summary>How many messages the service keeps per channel for Subscribe's history.</summary>
		const int HistoryLength = 100;

		internal struct Message
		{
			public string Sender;
			public object Content;
		}

		static readonly object sync = new object();
		static readonly List<ChatClient> clients = new List<ChatClient>();
		static readonly Dictionary<string, List<ChatClient>> subscribers = new Dictionary<string, List<ChatClient>>();
		static readonly Dictionary<string, List<Message>> histories = new Dictionary<string, List<Message>>();

		internal static void Join(ChatClient client)
		{
			lock (sync)
			{
				if (!clients.Contains(client))
					clients.Add(client);
			}
		}

		internal static void Leave(ChatClient client)
		{
			lock (sync)
			{
				clients.Remove(client);
				foreach (var list in subscribers.Values)
					list.Remove(client);
			}
		}

		/// <summary>Subscribes and returns the last messagesFromHistory messages (-1: all, 0: none).</summary>
		internal static Message[] Subscribe(ChatClient client, string channel, int messagesFromHistory)
		{
			lock (sync)
			{
				List<ChatClient> list;
				if (!subscribers.TryGetValue(channel, out list))
				{
					list = new List<ChatClient>();
					subscribers.Add(channel, list);
				}
				if (!list.Contains(client))
					list.Add(client);

				List<Message> history;
				if (messagesFromHistory == 0 || !histories.TryGetValue(channel, out history))
					return new Message[0];
				int count = messagesFromHistory < 0 ? history.Count : Math.Min(messagesFromHistory, history.Count);
				return history.GetRange(history.Count - count, count).ToArray();
			}
		}

		internal static void Unsubscribe(ChatClient client, string channel)
		{
			lock (sync)
			{
				List<ChatClient> list;
				if (channel != null && subscribers.TryGetValue(channel, out list))
					list.Remove(client);
			}
		}

		internal static bool Publish(ChatClient sender, string channel, object content)
		{
			ChatClient[] receivers;
			var message = new Message { Sender = sender.UserId, Content = content };
			lock (sync)
			{
				List<ChatClient> list;
				if (!subscribers.TryGetValue(channel, out list) || !list.Contains(sender))
					return false;
				List<Message> history;
				if (!histories.TryGetValue(channel, out history))
				{
					history = new List<Message>();
					histories.Add(channel, history);
				}
				history.Add(message);
				if (history.Count > HistoryLength)
					history.RemoveAt(0);
				receivers = list.ToArray();
			}
			foreach (var receiver in receivers)
				receiver.ReceiveMessages(channel, new[] { message });
			return true;
		}

		internal static void SendPrivate(ChatClient sender, string target, object content)
		{
			ChatClient[] receivers;
			lock (sync)
				receivers = clients.FindAll(c => c != sender && c.UserId == target).ToArray();
			sender.ReceivePrivate(sender.UserId, target, content);
			foreach (var receiver in receivers)
				receiver.ReceivePrivate(sender.UserId, target, content);
		}
	}
}

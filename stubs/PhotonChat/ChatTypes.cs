// Stands in for Photon Chat (ExitGames.Client.Photon.Chat) and its Photon3Unity3D base: the small types the listener and the client use.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	/// <summary>The level of a message handed to IChatClientListener.DebugReturn.</summary>
	public enum DebugLevel : byte
	{
		ERROR = 1,
		WARNING = 2,
	}
}

namespace ExitGames.Client.Photon.Chat
{
	/// <summary>The connection state of a ChatClient.</summary>
	public enum ChatState
	{
		Uninitialized = 0,
		ConnectingToFrontEnd = 6,
		ConnectedToFrontEnd = 7,
		Disconnecting = 10,
		Disconnected = 11,
	}

	/// <summary>Online status values for ChatClient.SetOnlineStatus.</summary>
	public static class ChatUserStatus
	{
		public const int Online = 2;
	}

	/// <summary>The user a client connects as.</summary>
	public class AuthenticationValues
	{
		internal string UserId;

		public AuthenticationValues(string userId)
		{
			UserId = userId;
		}
	}

	/// <summary>The chat settings asset: the application id passed to Connect.</summary>
	public class ChatSettings
	{
		static ChatSettings s_instance;

		public static ChatSettings Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new ChatSettings();
				return s_instance;
			}
		}

		public string AppId = string.Empty;
	}

	/// <summary>A channel as one client sees it: the senders and messages received, oldest first.</summary>
	public class ChatChannel
	{
		readonly int MessageLimit;

		public readonly List<string> Senders = new List<string>();
		public readonly List<object> Messages = new List<object>();

		internal ChatChannel(int messageLimit)
		{
			MessageLimit = messageLimit;
		}

		internal void Add(string sender, object message)
		{
			Senders.Add(sender);
			Messages.Add(message);
			// Only the newest MessageLimit messages are kept (0 keeps all).
			if (MessageLimit > 0 && Messages.Count > MessageLimit)
			{
				int excess = Messages.Count - MessageLimit;
				Senders.RemoveRange(0, excess);
				Messages.RemoveRange(0, excess);
			}
		}
	}

	/// <summary>The callbacks a ChatClient makes, all from inside ChatClient.Service.</summary>
	public interface IChatClientListener
	{
		void DebugReturn(DebugLevel level, string message);
		void OnDisconnected();
		void OnConnected();
		void OnChatStateChange(ChatState state);
		void OnGetMessages(string channelName, string[] senders, object[] messages);
		void OnPrivateMessage(string sender, object message, string channelName);
		void OnSubscribed(string[] channels, bool[] results);
		void OnUnsubscribed(string[] channels);
		void OnStatusUpdate(string user, int status, bool gotMessage, object message);
	}
}

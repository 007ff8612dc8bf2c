/*
 * Tests the chat panel that the lobby login opens, against the chat service, with other players
 * simulated as Peer clients. OpenChat logs in and waits for the first English channel. It then
 * moves the panel to a fresh numbered channel, so messages published by earlier tests cannot reach
 * it. Each test lets the World loop run the panel's client while pumping the peers by hand.
 * Assertions read the panel's visible texts and its m_Senders list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Newtonsoft.Json.Linq;

namespace Game.Tests
{
	// The chat panel (UIPopUp_Chat) as the login opens it, on the chat service stand-in: its channel, the one-line
	// preview of channel messages and whispers, and the new login after a nick change. Other players are plain
	// ChatClients on the same service.
	public class ChatTests
	{
		/// <summary>
		/// A peer moves nothing on its own: each send, subscribe or receive only happens when a
		/// test calls Client.Service.
		/// </summary>
		sealed class Peer : IChatClientListener
		{
			public readonly ChatClient Client;
			/// <summary>
			/// Channel messages are recorded as "channel:msg1|msg2" and whispers as "p
			/// channel:msg", so both kinds land in one list.
			/// </summary>
			public readonly List<string> Got = new List<string>();
			/// <summary>
			/// Only channel messages add senders, in arrival order, so Senders[0] is the sender of
			/// the first channel message received.
			/// </summary>
			public readonly List<string> Senders = new List<string>();
			/// <summary>
			/// Connect only starts the login; the tests let a couple of frames pass and call
			/// Service before subscribing or sending.
			/// </summary>
			public Peer(string id) { Client = new ChatClient(this); Client.Connect("", "1.0", new AuthenticationValues(id)); }
			public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message) { }
			public void OnDisconnected() { }
			public void OnConnected() { }
			public void OnChatStateChange(ChatState state) { }
			public void OnGetMessages(string channelName, string[] senders, object[] messages) { Got.Add(channelName + ":" + string.Join("|", messages)); Senders.AddRange(senders); }
			public void OnPrivateMessage(string sender, object message, string channelName) { Got.Add("p " + channelName + ":" + message); }
			public void OnSubscribed(string[] channels, bool[] results) { }
			public void OnUnsubscribed(string[] channels) { }
			public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
		}

		/// <summary>
		/// The table rows World.Start loads: the lobby's server messages and a single FlowDefine
		/// whose ContentID is the chat menu.
		/// </summary>
		static Dictionary<Type, object[]> Rows()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.ServerStringTable.ServerMessage), LobbySupport.ServerMessages() },
				{ typeof(TBL.ClientTable.FlowDefine), new object[] { new TBL.ClientTable.FlowDefine { ID = 1, ContentID = (int)eTitleMenuID.Chat } } },
			};
		}

		// The chat ID the panel logs in with ("nick[tag]@uid").
		static string MyChatId()
		{
			// For nick "Ann", tag 12 and uid 300 this gives "Ann[12]@300"; senders appear in the
			// preview with the "@uid" part dropped.
			var u = SoulzData.mainData.t_user;
			return u.nick + "[" + u.tag + "]@" + u.user_uid;
		}

		static string Stamped(string text, int secondsAgo = 0)
		{
			// With ServerTimeSeconds 1000 and secondsAgo 60 this yields "text@940"; the preview
			// shows "hello @ all" for "hello @ all@1000", so only the trailing stamp is stripped.
			return text + "@" + (SoulzData.ServerTimeSeconds - secondsAgo);
		}

		static string Text(Component panel, string path)
		{
			// The path is relative to the panel's transform.
			return panel.transform.Find(path).GetComponent<Text>().text;
		}

		/// <summary>
		/// Prefix-incremented before use, so the first test gets channel 2; channel 1 is the one
		/// the login joins.
		/// </summary>
		static int s_channel = 1;

		// Logs in to the lobby: the login opens the chat panel (UIPopUp_Chat.ShowUIHelper), which connects and joins its
		// language channel.
		static UIPopUp_Chat OpenChat(World world, out string channel)
		{
			Assert.True(world.LoginToLobby());
			var chat = UIManager.Instance.GetUI_N<UIPopUp_Chat>();
			Assert.NotNull(chat);
			// Channel names end in the short server name, e.g. "English1" followed by it.
			string server = GameUtil.ToShortServerName(Net.Instance.serverName.ToString());
			ChatChannel joined = null;
			Assert.True(world.RunUntil(() => chat.chatClient.TryGetChannel("English1" + server, out joined)));
			// The chat service lives as long as the process: each test moves to a channel of its own (as the channel
			// selection does), leaving the first one.
			int number = ++s_channel;
			chat.ChangeChannelMain(SystemLanguage.English, number);
			channel = "English" + number + server;
			string name = channel;
			Assert.True(world.RunUntil(() => chat.chatClient.TryGetChannel(name, out joined)));
			// Changing channel must also leave the old one, not just join the new.
			Assert.False(chat.chatClient.TryGetChannel("English1" + server, out joined));
			return chat;
		}

		[Fact]
		public void ChannelMessagesShowTheSenderAndTheTextInTheOneLinePreview()
		{
			using (var world = World.Start(Rows()))
			{
				string channel;
				var chat = OpenChat(world, out channel);
				var bob = new Peer("Bob[77]@1500");
				// The frames give Bob's connection time to finish before Service sends the
				// subscribe.
				world.Frames(2);
				bob.Client.Service();
				bob.Client.Subscribe(new[] { channel }, 0);
				bob.Client.Service();

				bob.Client.PublishMessage(channel, Stamped("hello @ all"), false);
				Assert.True(world.RunUntil(() => chat.transform.Find("OneLineChat").gameObject.activeSelf));
				Assert.Equal("Bob[77]", Text(chat, "OneLineChat/UserID"));
				Assert.Equal("hello @ all", Text(chat, "OneLineChat/Message"));
				// m_Senders keeps the full chat ID even though the preview shows only the part
				// before "@".
				Assert.Equal(new[] { "Bob[77]@1500" }, chat.m_Senders);

				// An old message (history) and the user's own message do not open the preview.
				chat.transform.Find("OneLineChat").gameObject.SetActive(false);
				// Stamped 60 seconds back, this message counts as history.
				bob.Client.PublishMessage(channel, Stamped("old news", 60), false);
				chat.chatClient.PublishMessage(channel, Stamped("mine"), false);
				world.Frames(10);
				Assert.False(chat.transform.Find("OneLineChat").gameObject.activeSelf);
				// All three messages were recorded (Bob's two and the user's own), although none
				// of the last two reopened the preview.
				Assert.Equal(3, chat.m_Senders.Count);
			}
		}

		[Fact]
		public void WhispersFromFriendsAreShownAndOthersOnlyCounted()
		{
			using (var world = World.Start(Rows()))
			{
				string channel;
				var chat = OpenChat(world, out channel);
				var friend = new OtherPlayer(world, "bob", "Bob");
				// Bob sends a friend request to this user, who accepts it through Net so the
				// client knows him as a friend.
				friend.Call("auth/AddFriend", new JObject { ["friend_uid"] = Net.user_uid });
				bool? accepted = null;
				Net.Instance.AcceptFriend(friend.Uid, (ok, u) => accepted = ok);
				Assert.True(world.RunUntil(() => accepted == true));

				// Bob's chat ID uses his account uid as both tag and uid, so the panel can match
				// it to the friend.
				var bob = new Peer("Bob[" + friend.Uid + "]@" + friend.Uid);
				var zed = new Peer("Zed[9]@9999");
				world.Frames(2);
				zed.Client.Service();
				bob.Client.Service();
				zed.Client.SendPrivateMessage(MyChatId(), Stamped("who am i"), false);
				world.Frames(5);
				// A stranger's whisper raises the counter but leaves the preview closed.
				Assert.Equal("1", Text(chat, "ChatWindow/Buttons/Whisper/Alram/Count_num"));
				Assert.False(chat.transform.Find("OneLineChat").gameObject.activeSelf);

				bob.Client.SendPrivateMessage(MyChatId(), Stamped("psst"), false);
				Assert.True(world.RunUntil(() => chat.transform.Find("OneLineChat").gameObject.activeSelf));
				Assert.Equal("Bob[" + friend.Uid + "]", Text(chat, "OneLineChat/UserID"));
				Assert.Equal("psst", Text(chat, "OneLineChat/Message"));
				Assert.Equal("2", Text(chat, "ChatWindow/Buttons/Whisper/Alram/Count_num"));

				// The whisper tab keeps only the friends' channels and opens the friend's.
				LobbySupport.Press(chat, "ChatWindow/Buttons/Whisper/btnArea");
				// Opening the tab drops the counter from 2 to 1 and keeps only Bob's ID in
				// m_Senders.
				Assert.Equal("1", Text(chat, "ChatWindow/Buttons/Whisper/Alram/Count_num"));
				Assert.Equal("Bob[" + friend.Uid + "]", Text(chat, "ChatWindow/Switch/Text"));
				Assert.Equal(new[] { "Bob[" + friend.Uid + "]@" + friend.Uid }, chat.m_Senders);
			}
		}

		[Fact]
		public void ANewNickLogsTheChatInAgainUnderTheNewName()
		{
			using (var world = World.Start(Rows()))
			{
				string channel;
				var chat = OpenChat(world, out channel);
				bool changed = false;
				Net.Instance.ChangeNick("Newname", false, () => changed = true);
				Assert.True(world.RunUntil(() => changed));
				ChatChannel joined = null;
				// A nick change drops the chat connection, so the test waits until the client is
				// connected again and has rejoined the channel.
				Assert.True(world.RunUntil(() => chat.chatClient.State == ChatState.ConnectedToFrontEnd && chat.chatClient.TryGetChannel(channel, out joined)));

				var bob = new Peer("Bob[77]@1500");
				world.Frames(2);
				bob.Client.Service();
				bob.Client.Subscribe(new[] { channel }, 0);
				chat.chatClient.PublishMessage(channel, Stamped("renamed"), false);
				// The peer is not driven by the World loop, so the wait pumps its Service itself.
				Assert.True(world.RunUntil(() => { bob.Client.Service(); return bob.Got.Count > 0; }));
				// The first sender Bob received is the user's chat ID rebuilt with the new nick.
				Assert.Equal("Newname[" + SoulzData.mainData.t_user.tag + "]@" + Net.user_uid, bob.Senders[0]);
			}
		}
	}
}

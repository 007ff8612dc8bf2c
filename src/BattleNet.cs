/*
 * Keeps the client's Socket.IO link to the battle server. Connect or Reconnect builds a WebSocket
 * SocketManager and registers the base handlers. OnConnected then sends either a first login
 * carrying m_startBattleReq or a reconnect request carrying a room id, chosen by m_LoginType and
 * m_ClientState. The server's authentic reply moves the state to Authentic and adds more handlers;
 * OnAllHand adds the in-battle handlers, and most battle replies are handed to m_packetManager's
 * queue instead of being handled here. Outgoing packets pass through Send, which filters by mode,
 * observer status and tutorial clip, and then SendFinal; unit actions are serialized one at a time
 * through m_sendQueue and m_waitPacket, while Update drives timed reconnects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP.SocketIO;
using Edelweiss.Coroutine;
using TBL;
using ChallengeTable = TBL.ChallengeTable;

/// <summary>
/// All socket callbacks, the send queue and Update share this component's fields; the Connect*
/// entry points set m_LoginType and the error handler before calling Connect.
/// </summary>
public class BattleNet : MonoBehaviour
{
    public enum ERROR_TYPE
    {
        NONE = 0,
        NOT_ENOUGH_SOUL_STONE = 1,
    }

    /// <summary>
    /// Receives a server error id from OnErrorMessage, or 0 when OnConnected cannot resume a room
    /// because the last-CID lookup failed or found no room.
    /// </summary>
    public delegate void OnErrorBattleLogin_Delegate(int _server_error_code);

    // BestHTTP Socket
    public string addurl = "socket.io/";

    // 모드
    public bool m_saveReplay = false;
    [SerializeField]
    public SocketManager      m_SocketManager = null;
    /// <summary>
    /// Created on demand as a child GameObject by Connect or Reconnect; most battle replies are
    /// pushed into its packet queue instead of being applied here.
    /// </summary>
    public BattleNetPacketManager m_packetManager = null;

    public List<string> deck = new List<string>();                  // 서버에 넘겨줄 덱
    /// <summary>
    /// Local mirror of the player's hand, keyed by card uid through AddHand and RemoveHand;
    /// ChangeHandReq removes cards before the server answers, and OnChangeHand and OnUpdateHand put
    /// the server's cards back.
    /// </summary>
    public List<Net.CardData> hand = new List<Net.CardData>();
    /// <summary>
    /// Refreshed from the next_card field of each change-hand reply.
    /// </summary>
    public Net.CardData nextCard;
    /// <summary>
    /// Decides what OnConnected emits in the Connect state: BattleLogin sends m_startBattleReq, and
    /// BattleReLogin sends a reconnect request whose room id is the stored last_cid. Every Connect*
    /// entry point sets it before calling Connect.
    /// </summary>
    public BattleNetPacketSend m_LoginType = BattleNetPacketSend.BattleLogin;
    // *** client가 필요한 진행일 때 사용하는 node ack data ***
    public PacketStartBattle m_packet_start_battle = null;
    public TBL.ClientTable.MapFactor m_mapFactor = null;

    /// <summary>
    /// Drives OnConnected's branching, SendFinal's authentication gate and Update's reconnect loop;
    /// see the ClientState enum at the end of the class.
    /// </summary>
    [SerializeField]
    public ClientState  m_ClientState = ClientState.None;
    /// <summary>
    /// True from StartBattle until EndBattle or EndSingleBattle. While it is false, action requests
    /// return early. OnConnected also reads it to choose between a fresh re-login and an in-battle
    /// reconnect request.
    /// </summary>
    public bool         m_IsStartBattle = false;
    /// <summary>
    /// Set by Disconnect and cleared in OnConnected, so OnDisconnected can tell a close this class
    /// asked for (state becomes Disconnected) from a lost link (reconnect flow).
    /// </summary>
    bool                m_IsForceDisconnect = false;
    /// <summary>
    /// Set true when a battle ends and when Update gives up reconnecting; Connect and OnConnected
    /// reset it to false.
    /// </summary>
    public bool         m_needLastCid = false;
    /// <summary>
    /// Login payload. Connect fills it field by field only for a BattleLogin, and
    /// ConnectRegameProcess reads back its room names, watch team and clan flag to log in again
    /// with the same settings.
    /// </summary>
    [SerializeField]
    public PacketStartBattleReq m_startBattleReq = new PacketStartBattleReq();
    /// <summary>
    /// Keeps OnAllHand from registering the in-battle handlers twice on one socket. It is reset
    /// whenever a new SocketManager is built, because the old socket's subscriptions are dropped by
    /// Disconnect.
    /// </summary>
    bool                   m_bSetEventHanlder = false;
    /// <summary>
    /// True from SendReconnectReq until the next OnConnected.
    /// </summary>
    public bool         m_reconnectReq = false;
    /// <summary>
    /// One-shot callback that OnConnected runs right after it sends the login packet, then clears.
    /// </summary>
    System.Action       m_OnConnected_Handler;
    /// <summary>
    /// Earliest Time.time of the next retry. Update allows one Reconnect per reconnectTime_Max
    /// seconds.
    /// </summary>
    [SerializeField]
    float m_reconnectTime = 0.0f;
    /// <summary>
    /// Counts retries since the last successful connect. Update gives up once it exceeds
    /// reconnectCount_Max: attempts run at counts 1 through 11, about 3 seconds apart, and the
    /// give-up popup appears when the count reaches 11.
    /// </summary>
    [SerializeField]
    int m_reconnectCount = 0;
    const float reconnectTime_Max = 3.0f;
    const int reconnectCount_Max = 10;
    /// <summary>
    /// Friend uid saved by ConnectFreeBattle and passed to Net.FreeBattle when the server replies
    /// with the room name.
    /// </summary>
    ulong freeBattleUid;
    /// <summary>
    /// Time.time of the last emit made through SendFinal; IsShowGuideAuto measures idle time from
    /// it. BattleReady emits directly and does not update it.
    /// </summary>
    float m_lastSendEmitTime = 0.0f;
    /// <summary>
    /// The queued action that has been sent and not yet released. DispatchSend sends nothing more
    /// until it is null again, and OnErrorMessage or ClearSendQueue can clear it.
    /// </summary>
    public BattleNetSendWrapper m_waitPacket = null;
    /// <summary>
    /// Handle of the running DispatchSend coroutine. AddToSendQueue starts a new one only when this
    /// is null or finished.
    /// </summary>
    SafeCoroutine m_corutine = null;
    OnErrorBattleLogin_Delegate m_OnErrorBattleLogin_Handler = null;
    /// <summary>
    /// Pending unit actions in send order. AddToSendQueue skips an action equal to the waiting one
    /// and refreshes an equal queued entry in place.
    /// </summary>
    [SerializeField]
    readonly List<BattleNetSendWrapper> m_sendQueue = new List<BattleNetSendWrapper>();
    /// <summary>
    /// Wall-clock time of the last accepted EndTurnReq. It starts far in the past, so the first
    /// request is never throttled.
    /// </summary>
    DateTime LastTimeEndTurnReq = new DateTime(2016, 9, 21);

    /// <summary>
    /// Returns null while SoulzMain has no instance; otherwise returns whatever component
    /// SoulzMain.GetBattleNet() hands back.
    /// </summary>
    public static BattleNet Instance
    {
        get
        {
			if (SoulzMain.Instance == null)
			{
				return null;
			}
            return SoulzMain.Instance.GetBattleNet();
        }
    }

    /// <summary>
    /// On resume in the battle scene with an authenticated socket, asks the server for the full
    /// hand and board so the client can rebuild both. Nothing is requested during a scene change.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (false == pauseStatus &&
            SoulzMain.IsActiveScene(SceneName.battleNet) &&
            ClientState.Authentic == m_ClientState)
        {
            if (true == SoulzMain.IsChangingScene())
            {
                return;
            }
            AllHandReq();
            AllBoardUnitReq();
        }
    }

    /// <summary>
    /// Forgets the start packet. Afterwards GetBattleNetMode returns none, and Send drops
    /// everything until the next StartBattle.
    /// </summary>
    public void Reset()
    {
        m_packet_start_battle = null;
    }

    /// <summary>
    /// Builds a new SocketManager for the same server and enters TryGetLastCID, so OnConnected
    /// first asks Net for the last room id and then either re-logs in or sends a reconnect request.
    /// Unlike Connect, it keeps m_startBattleReq, m_IsStartBattle and the login type, so an
    /// in-battle reconnect can resume the same room.
    /// </summary>
    private void Reconnect()
    {
        // Retries stop once an explicit Disconnect has put the state into Disconnected_Force. The
        // check comes before the Disconnect call below, which sets that state itself.
        if (ClientState.Disconnected_Force == m_ClientState)
        {
            return;
        }
        Disconnect();
        if (m_packetManager == null)
        {
            GameObject go = new GameObject("BattleNetPacketManager");
            go.transform.SetParent(transform);
            m_packetManager = go.AddComponent<BattleNetPacketManager>();
        }

        // The new socket has none of the in-battle handlers yet, so OnAllHand must add them again.
        m_bSetEventHanlder = false;

        // Set after Disconnect so that it replaces Disconnected_Force; OnConnected and OnError
        // both key on this value.
        m_ClientState = ClientState.TryGetLastCID;

        // Cleared so that Update's closed-socket popup check can fire again for the new
        // connection.
        m_lastErrorMessagePacket = null;

        // *** SocketManager 생성.
        var options = new SocketOptions();
        // With auto-connect and library reconnection both off, the link opens only when Open() is
        // called, and retries are driven by Update rather than by BestHTTP.
        options.AutoConnect       = false;
        options.Reconnection      = false;
        options.ConnectWith       = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket;

        m_SocketManager           = new SocketManager(new System.Uri(Net.Instance.battleServerUrl + addurl), options);
        // The base handlers are attached before Open() so the Connect event is not missed. The
        // hand, board and turn handlers are added later by OnAuthentic and OnAllHand.
        var socket                = m_SocketManager.Socket;

        // *** Set subscriptions
        socket.On(SocketIOEventTypes.Connect,    OnConnected);
        socket.On(SocketIOEventTypes.Disconnect, OnDisconnected);
        socket.On(SocketIOEventTypes.Error,      OnError);
        socket.On(SocketIOEventTypes.Unknown,    OnUnknown);

        socket.On(SocketIOEventTypes.BinaryEvent,OnBinaryEvent);
        socket.On("ErrorMessage",                                   OnErrorMessage);
        socket.On("message",                                        OnMessage);
        socket.On(BattleNetPacketReply.authentic.ToString(),        OnAuthentic);
        socket.On(BattleNetPacketReply.StartBattle.ToString(),      OnStartBattle);
        socket.On(BattleNetPacketReply.PayCost.ToString(),          OnPayCost);
        socket.On(BattleNetPacketReply.FreeBattleRoom.ToString(),   OnFreeBattleRoom);
        socket.On(BattleNetPacketReply.ReplayUrl.ToString(),        OnReplayUrl);
        socket.On(BattleNetPacketReply.EndBattle.ToString(),        OnEndBattle);

        // *** Start the connection
        m_SocketManager.Open();
    }

    /// <summary>
    /// Common path behind every Connect* method. It resets battle state and records the mode. For
    /// non-replay modes it opens a new socket, moves to the Connect state, and fills the login
    /// payload on a first login. The login is not emitted here; OnConnected sends it once the
    /// socket reports a connection. Replay modes get a packet manager and a mode but no socket.
    /// </summary>
    private void Connect(string _userid, ulong _deck_uid, string _watch_room_name, int _watch_team, BattleNetMode _battle_mode, int _single_stage_tid, string _friend_room_name, int _clan_battle, bool _is_ai, Action _on_connent_handler)
    {
        // Closing first means the socket check further down always finds m_SocketManager null and
        // builds a new one.
        Disconnect();

        if (m_packetManager == null)
        {
            GameObject go = new GameObject("BattleNetPacketManager");
            go.transform.SetParent(transform);
            m_packetManager = go.AddComponent<BattleNetPacketManager>();
        }

        // Cleared so Send drops everything, and the mode queries report none, until the server
        // sends StartBattle for this connection.
        m_packet_start_battle = null;

        m_OnConnected_Handler = _on_connent_handler;
        m_IsStartBattle = false;
        m_bSetEventHanlder = false;

        m_ClientState = ClientState.None;

        // Stored even for replays, so OnStartBattle can keep the replay mode instead of the
        // server's mode.
        m_startBattleReq.battle_mode                = _battle_mode.ToString();

        m_lastErrorMessagePacket = null;

        // *** 최초 접속이 아닌 경우는 기존에 가지고 있던 cid를 모두 지움.
        m_needLastCid = false;
        // A re-login keeps SoulzData's last_cid, because OnConnected sends it as the room id.
        if (BattleNetPacketSend.BattleReLogin != m_LoginType)
        {
            SoulzData.ClearLastCid();
        }

        // Replay, arena and observe connections pass deck uid 0, so the saved deck index is left
        // alone for them.
        if(_deck_uid > 0)
            PlayerPrefsManager.SetDeckIndex(SoulzData.FindDeckIndex(_deck_uid));

        // *** 1. 리플레이일때 변수 초기화.
        if (_battle_mode == BattleNetMode.replay ||
            _battle_mode == BattleNetMode.replay_challenge)
        {
        }
        // *** 2. 일반 전투에서 변수 초기화.
        else
        {
            // *** 3. 이미 SocketManager 객체가 생성 되었으면 다시 생성할 필요 없이 SocketIo에 다시 접속만 한다.
            if (m_SocketManager != null)
            {
                return;
            }

            // *** 4. SocketManager 생성.
            var options = new SocketOptions();
            options.AutoConnect       = false;
            options.Reconnection      = false;
            options.ConnectWith       = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket;

            m_SocketManager           = new SocketManager(new System.Uri(Net.Instance.battleServerUrl + addurl), options);
            var socket                = m_SocketManager.Socket;

            // *** Set subscriptions
            socket.On(SocketIOEventTypes.Connect,    OnConnected);
            socket.On(SocketIOEventTypes.Disconnect, OnDisconnected);
            socket.On(SocketIOEventTypes.Error,      OnError);
            socket.On(SocketIOEventTypes.Unknown,    OnUnknown);

            socket.On(SocketIOEventTypes.BinaryEvent,   OnBinaryEvent);
            socket.On("ErrorMessage",                                   OnErrorMessage);
            socket.On("message",                                        OnMessage);
            socket.On(BattleNetPacketReply.authentic.ToString(),        OnAuthentic);
            socket.On(BattleNetPacketReply.StartBattle.ToString(),      OnStartBattle);
            socket.On(BattleNetPacketReply.PayCost.ToString(),          OnPayCost);
            socket.On(BattleNetPacketReply.FreeBattleRoom.ToString(),   OnFreeBattleRoom);
            socket.On(BattleNetPacketReply.ReplayUrl.ToString(),        OnReplayUrl);
            socket.On(BattleNetPacketReply.EndBattle.ToString(),        OnEndBattle);

            // *** 10. Start the connection
            m_SocketManager.Open();

            // Set right after Open(). OnConnected sends a login only when it finds this state.
            m_ClientState = ClientState.Connect;

            // *** 최초 접속시.
            if (BattleNetPacketSend.BattleLogin == m_LoginType)
            {
                // Only a first login rebuilds the payload. A re-login keeps the previous request,
                // with just battle_mode refreshed above.
                m_startBattleReq                    = new PacketStartBattleReq();
                m_startBattleReq.user_uid           = SoulzData.mainData.t_user.user_uid;
                m_startBattleReq.login_hash         = SoulzData.mainData.login_hash;
                m_startBattleReq.deckuid            = _deck_uid;
                m_startBattleReq.watch_room_name    = _watch_room_name;
                m_startBattleReq.watch_team         = _watch_team;
                m_startBattleReq.battle_mode        = _battle_mode.ToString();
                m_startBattleReq.single_stage       = _single_stage_tid;
                m_startBattleReq.friend_room_name   = _friend_room_name;
                m_startBattleReq.clan_battle        = _clan_battle;
                m_startBattleReq.is_ai              = _is_ai;
            }
        }
    }

    // 소켓 끊어진 후에야 ClientState가 NeedReconnect로 바뀜. 그래서 조건(m_ClientState == ClientState.NeedReconnect) 때문에 상대 턴에 first packet을 reconnectReq 보냄
    public void SendReconnectReq()
    {
        // Needs m_packet_start_battle, whose room_id is sent. The packet goes through Send, so it
        // needs an open socket and a known battle mode, and observers or replays never send it.
        // SendFinal lets ReconnectReq through before authentication.
        m_reconnectReq = true;

        var reqpacket = new PacketReconnectReq();
        reqpacket.user_uid = SoulzData.mainData.t_user.user_uid;
        reqpacket.login_hash = SoulzData.mainData.login_hash;
        reqpacket.room_id = m_packet_start_battle.room_id;
        Send(BattleNetPacketSend.ReconnectReq, reqpacket);
    }
    // *** Event Handler
    private void OnConnected(Socket socket, Packet packet, params object[] args)
    {
        // Runs when the socket reports a connection. It hides the reconnect UI, resets the retry
        // counters, and then acts on m_ClientState: it looks up the last room after Reconnect,
        // sends a reconnect request in TryReConnect, or sends the login packet after Connect.
        var logHeader = this.name + "::OnConnected(), ";

        UILoadingPanel.HideUIHelper();
        UIPopup_NotifyReconnect.HideUIHelper();
        m_reconnectReq = false;
        m_reconnectCount = 0;
        m_IsForceDisconnect = false;
        m_lastErrorMessagePacket = null;

        // *** 최초 접속이 아닌 경우는 기존에 가지고 있던 cid를 모두 지움.
        m_needLastCid = false;
        if (BattleNetPacketSend.BattleReLogin != m_LoginType)
        {
            SoulzData.ClearLastCid();
        }

        // A close that finished normally, or one forced by Disconnect, ends the handler here.
        if (m_ClientState == ClientState.Disconnected)
        {   // *** 정상적으로 Close된 상태이면 아래 처리를 하지않고 함수를 종료한다.
        }
        else if (m_ClientState == ClientState.Disconnected_Force)
        {   // *** 강제로 연결을 끈 상태는 아래 처리를 하지 않고 함수를 종료한다.
        }
        else if (m_ClientState == ClientState.TryGetLastCID)
        {   // *** 첫 번째 접속시 ReLogin인경우 단계.
            // Asks the web API for the last room id before choosing how to resume. A non-empty id
            // is stored in SoulzData. If no battle has started, ConnectBattleReLogin is called;
            // during a battle, a reconnect request for the current room is sent. An empty id shows
            // a popup, and a failed call only reports error 0.
            Net.Instance.GetLastCID((__success, __ack) =>
            {
                // *** 마지막 CID에 값이 있으면 재접속시 마지막 CID를  SoulzData에 저장함.
                // *** 마지막 CID가 없으면 처음부터 다시 ReLogin 통신 함.
                m_needLastCid = false;
                SoulzData.ClearLastCid();
                if (true == __success && string.Empty != __ack.last_cid)
                {
                    SoulzData.mainData.t_user.last_cid = __ack.last_cid;
                    if (false == m_IsStartBattle)
                    {
                        ConnectBattleReLogin();
                    }
                    else
                    {
                        // Sends the room id from the StartBattle packet, not the fetched last_cid.
                        // State becomes Connected and waits for the authentic reply.
                        SendReconnectReq();
                        m_ClientState = ClientState.Connected;
                    }
                }
                else if (true == __success && string.Empty == __ack.last_cid)
                {   // *** 마지막 접속된 방이 없는 경우 팝업을 띄움.
                    // Before a battle there is nothing to rejoin, so the popup disconnects and
                    // reports 0 to the error handler. During a battle, RestoreLogin starts over
                    // from a fresh login.
                    if(false == m_IsStartBattle)
                    {
                        UIPopUp_ServerError.ShowUIHelper(TableUtil.GetString(1200001567),
                        (_ask_result) =>
                        {
                            Disconnect();
                            if (null != m_OnErrorBattleLogin_Handler)
                            {
                                m_OnErrorBattleLogin_Handler(0);
                            }
                        });
                    }
                    else
                    {
                        UIPopUp_ServerError.ShowUIHelper(TableUtil.GetString(1000000072),
                        (_ask_result) =>
                        {
                            RestoreLogin();
                        });
                    }

                }
                else
                {
                    // The lookup failed: the handler gets 0 and the new socket is left as it is.
                    if (null != m_OnErrorBattleLogin_Handler)
                    {
                        m_OnErrorBattleLogin_Handler(0);
                    }
                }
            });
        }
        else if (m_ClientState == ClientState.TryReConnect)
        {
            // Resumes the room recorded in the StartBattle packet.
            SendReconnectReq();
            m_ClientState = ClientState.Connected;
        }
        else if (m_ClientState == ClientState.Connect)
        {
            // *** 다시 접속시 ReLogin 통신.
            if (BattleNetPacketSend.BattleReLogin == m_LoginType)
            {
                // *** 다시 접속시 ReLogin 통신.
                var packetReq = new PacketReconnectReq();
                packetReq.user_uid = SoulzData.mainData.t_user.user_uid;
                packetReq.login_hash = SoulzData.mainData.login_hash;
                // The room to rejoin is the last_cid kept in SoulzData; Connect does not clear it
                // for a re-login.
                packetReq.room_id = SoulzData.mainData.t_user.last_cid;
                string send_packet_type = m_LoginType.ToString();
                // SendFinal is called directly because Connect has just nulled
                // m_packet_start_battle, and Send would drop the packet without it. SendFinal lets
                // login types through before authentication.
                SendFinal(send_packet_type, packetReq);
                m_ClientState = ClientState.Connected;
            }
            // *** 최초 접속시 Login 통신.
            else if (BattleNetPacketSend.BattleLogin == m_LoginType)
            {
                // *** 최초 접속시 Login 통신.
                string send_packet_type = m_LoginType.ToString();
                // Emits the payload that Connect filled; the server answers with authentic.
                SendFinal(send_packet_type, m_startBattleReq);
                m_ClientState = ClientState.Connected;
            }

            // Runs after the login is emitted. ConnectBattleReLogin's callback clears the last CID
            // only once it has been sent.
            if (m_OnConnected_Handler != null)
            {
                m_OnConnected_Handler();    // battleclient에서 온 경우
            }
            m_OnConnected_Handler = null;
        }
        else
        {
            // 소켓 연결직후 Error 매시지는 무시한다.
        }
    }

    /// <summary>
    /// Marks the close as deliberate, removes every subscription from the socket so this close
    /// raises none of this class's handlers, closes it and drops the manager. Afterwards Send
    /// returns at its null check and Reconnect refuses to run.
    /// </summary>
    public void Disconnect()
    {
        m_IsForceDisconnect = true;
        m_ClientState = ClientState.Disconnected_Force;
        if (null != m_SocketManager)
        {
            m_SocketManager.Socket.Off();
            m_SocketManager.Close();
            m_SocketManager = null;
        }
    }

    /// <summary>
    /// A close nobody asked for while the socket is no longer open starts the reconnect flow, shown
    /// as a popup and picked up by Update. Any other close just records Disconnected.
    /// </summary>
    private void OnDisconnected(Socket socket, Packet packet, params object[] args)
    {
        UILoadingPanel.HideUIHelper();
        if (!m_IsForceDisconnect &&
            !socket.IsOpen)
        {   // *** 서버 어플리케이션이 죽거나 서버와 접속이 끊어졌을 경우.
            SetNeedReconnectState();
        }
        else
        {
            m_ClientState = ClientState.Disconnected;
        }
    }
    /// <summary>
    /// Update notices NeedReconnect on the next frame and starts timed retries, or, for observers,
    /// offers a way back to the lobby.
    /// </summary>
    void SetNeedReconnectState()
    {
        UIPopup_NotifyReconnect.ShowUIHelper(TableUtil.GetString(eStringID.TRY_BATTLE_RECONNECT));
        m_ClientState = ClientState.NeedReconnect;
    }
    /// <summary>
    /// Errors matter only while a reconnect or last-CID lookup is under way. On iPhone they always
    /// restart the reconnect flow. On other platforms they restart it only if the socket is not
    /// open. Errors in other states are ignored.
    /// </summary>
    private void OnError(Socket socket, Packet packet, params object[] args)
    {
        bool isTryReconnect = (ClientState.TryReConnect == m_ClientState || ClientState.TryGetLastCID == m_ClientState);
        if(isTryReconnect && Application.platform == RuntimePlatform.IPhonePlayer)
        {	// *** iOS 14부터 다른 앱에서 돌아 왔을 때 iOS 클라이언트 소켓 접속이 종료되며 SocketIOEventTypes.Error가 호출됨.
            SetNeedReconnectState();
        }
        else if (isTryReconnect && !socket.IsOpen)
        {
            SetNeedReconnectState();
        }
    }

    private void OnUnknown(Socket socket, Packet packet, params object[] args)
    {
    }

    private void OnBinaryEvent(Socket socket, Packet packet, params object[] args)
    {
    }

    /// <summary>
    /// The server accepted the login. Authentic unlocks SendFinal for every packet type, and the
    /// hand, board and watcher handlers are registered on the current socket.
    /// </summary>
    public void OnAuthentic(Socket socket, Packet packet, params object[] args)
    {
        m_ClientState = ClientState.Authentic;
        m_SocketManager.Socket.On(BattleNetPacketReply.AllHand.ToString(), OnAllHand);
        m_SocketManager.Socket.On(BattleNetPacketReply.AllBoardUnit.ToString(), OnAllBoardUnit);
        m_SocketManager.Socket.On(BattleNetPacketReply.WatcherList.ToString(), OnWatcherList);
    }

    /// <summary>
    /// Marks the battle as started, stores the start packet that every mode query depends on, and
    /// switches to the battle scene. For a basic single-mode challenge the scene change waits until
    /// the tutorial step has been saved.
    /// </summary>
    public void OnStartBattle(Socket socket, Packet packet, params object[] args)
    {
        m_IsStartBattle = true;

        PacketStartBattle start_packet = SoulzJson.FromJson<PacketStartBattle>(args[0].ToString());

        // Replays keep the client's replay mode string, so GetBattleNetMode reports replay or
        // replay_challenge rather than the mode sent by the server.
        if (m_startBattleReq.battle_mode == BattleNetMode.replay.ToString() ||
            m_startBattleReq.battle_mode == BattleNetMode.replay_challenge.ToString())
        {
            start_packet.battle_mode = m_startBattleReq.battle_mode;
        }

        m_packet_start_battle = start_packet;

        DebugPacket_Reply(BattleNetPacketReply.StartBattle.ToString(), args[0]);

        // GetChallengeTid and IsSingleMode both read m_packet_start_battle, so these lines must
        // stay after the assignment above.
        ChallengeTable.Challenge challenge = Container<ChallengeTable.ChallengeManager, ChallengeTable.Challenge, int>.GetData(GetChallengeTid());
        if (true == IsSingleMode() && null != challenge && challenge.ModeTypeToEnum() == eSingleModeType.Basic)
        {
            TutorialManager.Instance.SaveTutorialStep_BattleChallenge(challenge.DisplayNum, ret =>
            {
                SoulzMain.Instance.ChangeScene(SceneName.battleNet);
            });
        }
        else
        {
            SoulzMain.Instance.ChangeScene(SceneName.battleNet);
        }
    }

    /// <summary>
    /// Deserializes the cost reply and applies it to the user data immediately instead of queuing
    /// it.
    /// </summary>
    void OnPayCost(Socket socket, Packet packet, params object[] args)
    {
        var packetPayCost = SoulzJson.FromJson<PacketPayCost>(args[0].ToString());
        DebugPacket_Reply(BattleNetPacketReply.PayCost.ToString(), args);

        PayCost(packetPayCost);
    }

    /// <summary>
    /// Copies the game counts and ticket balances from the server onto the local user record. Once
    /// the battle count reaches the PreGradeBattle threshold and automatic guide is on, it can
    /// switch the guide off.
    /// </summary>
    public static void PayCost(PacketPayCost _pk)
    {
        SoulzData.mainData.t_user.battle_game_count = _pk.battle_game_count;

        SoulzData.mainData.t_user.arena_game_count  = _pk.arena_game_count;
        SoulzData.mainData.t_user.watch_count       = _pk.watching_count;
        SoulzData.mainData.t_user.arena_ticket      = _pk.arena_ticket;
        SoulzData.mainData.t_user.watch_ticket      = _pk.watch_ticket;
        SoulzData.mainData.t_user.clan_ticket       = _pk.clan_ticket;

        // 실전 횟수 n횟수 이상 되면 가이드 자동 OFF
        if (SoulzData.mainData.t_user.battle_game_count >= TableUtil.InitData.PreGradeBattle &&
            PlayerPrefsManager.Option.GetGuideAuto() == true)
        {
            // The guide is switched off only when the stored s_GuideAuto value is below zero; a
            // non-negative value is left as it is.
            if (PlayerPrefsManager.Option.s_GuideAuto < 0)
            {
                PlayerPrefsManager.Option.SetGuideAuto(false);
            }
        }
    }

    /// <summary>
    /// The server has created the friend-battle room; its name goes to the web API together with
    /// the friend uid stored by ConnectFreeBattle.
    /// </summary>
    void OnFreeBattleRoom(Socket socket, Packet packet, params object[] args)
    {
        var notify = SoulzJson.FromJson<PacketFreeBattleRoom>(args[0].ToString());

        Net.Instance.FreeBattle(freeBattleUid, notify.room_name, null);
    }

    void OnReplayUrl(Socket socket, Packet packet, params object[] args)
    {
        string str = args[0].ToString();
        str = str.Trim(new char[]{ '\"' });
    }

    /// <summary>
    /// Emoticon actions skip the packet queue; the action's coroutine is started right away on this
    /// component.
    /// </summary>
    void OnUseEmoticon(Socket socket, Packet packet, params object[] args)
    {
        DebugPacket_Reply(BattleNetPacketReply.UseEmoticon.ToString(), args[0]);

        ActionPacketBase action_info = SoulzJson.FromJson_Action<ActionPacketBase>(args[0].ToString());
        
        Util.StartSafeCoroutine(this, action_info.coExcute());
    }
    private void OnMessage(Socket socket, Packet packet, params object[] args)
    {
        if (args.Length == 1)
        {
        }
    }
    // *** 최상위 send를 참조하여 쓸 것.
    public void Send(BattleNetPacketSend _send_packet_type, params object[] _args)
    {
        // Gatekeeper for almost every outgoing packet. Without a battle mode from StartBattle,
        // nothing is sent. Tutorial rules may unpause a replay challenge. A missing or non-open
        // socket drops the packet. What remains depends on the mode: observers and replays send
        // only resync and logout packets, ranked modes send everything, and single mode passes
        // tutorial clips through TutorialCondition_CanSendEvent. Everything that passes goes
        // through SendFinal.
        if (null == m_packet_start_battle ||
            string.IsNullOrEmpty(m_packet_start_battle.battle_mode))
        {   // *** 매치 메이킹이 되지 않은 상태로 이벤트가 발생하면 처리하지 않음. 판단 요소는 m_packet_start_battle에 들어 있는 battle_mode만 체크함.
            return;
        }

        var battlenet_mode = GetBattleNetMode();

        // *** replay일때는 replay프로토콜만 처리하고 처리되지 않은 프로토콜은 죄다 무시한다.
        if(IsSingleMode() && TutorialManager.Instance.IsPlaying())
        {
            // Applies only once turns have begun. A matching action taken on the player's own turn
            // unpauses the replay challenge in the packet manager. In replay_challenge the
            // tutorial path sends nothing itself.
            TBL.TutorialTable.Tutorial tut = TutorialManager.Instance.GetCurrentClip();

            // *** 실제 playing중인 clip일때만~
            if (null != tut && 0 < BattlenetController.Instance.GetTurnNumber())
            {
                bool my_turn        = ((BattlenetController.Instance.GetActiveTurnUser().Team == BattlenetController.Instance.m_myUser.Team) ? (true) : (false));
                bool is_tutorial    = ((true ==  string.IsNullOrEmpty(tut.NetEventName)) ? (false) : (true));

                if( my_turn == true &&
                    is_tutorial == true &&
                    TutorialCondition_CanSendEvent(tut, _send_packet_type, _args) == true)
                {   // *** 프로토콜이 replay에서 전송되도록 열어준다.
                    BattleNetPacketManager.Instance.m_pauseReplayChallenge = false;
                }
            }
            if (IsReplayChallengeMode())
            {
                return;
            }
        }

        // *** BattleNet교육이 안 된 상태이거나 중복되어 Send가 호출되면 처리하지 않고 무시함.
        if (null == m_SocketManager)                                            { return; }
        // Replay connections never open a socket in Connect, so they stop at one of these checks.
        // A socket that is still connecting or is closed also drops the packet rather than
        // buffering it.
        if (m_SocketManager.State != BestHTTP.SocketIO.SocketManager.States.Open) { return; }

        // Observers and replays may only ask for a full resync or log out; any other request is
        // dropped.
        if (IsObserver() || battlenet_mode == BattleNetMode.replay)
        {
            switch (_send_packet_type)
            {
                case BattleNetPacketSend.AllHandReq:
                case BattleNetPacketSend.AllBoardUnitReq:
                case BattleNetPacketSend.BattleLogout:
                {   // *** 옵저버나 리플레이에서는 이 패킷만 전송함.
                    SendFinal(_send_packet_type.ToString(), _args);
                    break;
                }
            }
        }
        // *** 정식 대전
        else if (battlenet_mode == BattleNetMode.battle ||
                 battlenet_mode == BattleNetMode.arena ||
                 battlenet_mode == BattleNetMode.free_battle)
        {
            // Ranked, arena and free battles send everything that reached this point.
            SendFinal(_send_packet_type.ToString(), _args);
        }
        // *** 싱글 대전.
        else if (battlenet_mode == BattleNetMode.single)
        {
            // Logout, the win/lose cheat and reconnect requests bypass the tutorial gating in
            // single mode.
            if (_send_packet_type == BattleNetPacketSend.BattleLogout ||
                _send_packet_type == BattleNetPacketSend.CheatWinLoseReq ||
                _send_packet_type == BattleNetPacketSend.ReconnectReq)
            {
                SendFinal(_send_packet_type.ToString(), _args);
            }
            else
            {
                bool is_playing                 = TutorialManager.Instance.IsPlaying();
                TBL.TutorialTable.Tutorial tut  = TutorialManager.Instance.GetCurrentClip();
                // While a tutorial clip is playing, packets are sent only when authenticated and
                // when no turn start is being processed. If the clip names a network event, the
                // request must also match that clip's step. In every other case the packet is
                // silently dropped.
                if (is_playing == true &&
                    null != tut)
                {   // *** 튜토리얼이면 Clip Event 조건만 수용함.
                    if (m_ClientState == ClientState.Authentic)
                    {
                        // *** 다음 클립 진행 불가능 하도록 1차 잠금.
                        if (m_packetManager.IsTurnStartProcessing)
                        {
                            return;
                        }
                        else if (false == string.IsNullOrEmpty(tut.NetEventName))
                        {
                            if (TutorialCondition_CanSendEvent(tut, _send_packet_type, _args) == true)
                            {
                                SendFinal(_send_packet_type.ToString(), _args);
                            }
                        }
                        else
                        {
                            SendFinal(_send_packet_type.ToString(), _args);
                        }
                    }
                }
                else
                {   // *** 튜토리얼이 아니면 모두 수용함.
                    SendFinal(_send_packet_type.ToString(), _args);
                }
            }
        }
    }

    // *** 직접 send 메소드 호출하지 말고, 되도록 send 메소드를 참조하여 쓸 것.
    public void SendFinal(string event_name, params object[] args)
    {
        // Login, re-login and reconnect packets may go out before authentication. Everything else
        // needs the Authentic state.
        if (event_name != BattleNetPacketSend.BattleLogin.ToString() &&
            event_name != BattleNetPacketSend.BattleReLogin.ToString() &&
            event_name != BattleNetPacketSend.ReconnectReq.ToString())
        {
            if (ClientState.Authentic != m_ClientState)
            {   // 인증이 되지 않고 로그인 패킷도 아니면 무시한다. ( authentic 호출 전 슬램패킷 왔을 때 사용하면 인증안되었다고 share_exception 발생)
                return;
            }
        }

        // Recorded before the emit; IsShowGuideAuto uses it as the time of the last player action.
        m_lastSendEmitTime = Time.time;

        DebugPacket_Send(event_name, args);

        // Only the first argument is sent, serialized to a JSON string, and any further arguments
        // are ignored. With no arguments, for example Send(AllHandReq), the event is emitted with
        // an empty argument array.
        if (args.Length > 0)
        {
            m_SocketManager.Socket.Emit(event_name, SoulzJson.ToJson(args[0]));
        }
        else
        {
            m_SocketManager.Socket.Emit(event_name, args);
        }
    }

    /// <summary>
    /// Emits BattleReady directly, bypassing Send and SendFinal, so neither the mode gate nor the
    /// authentication gate applies. While the socket is not open and the battle scene is active, it
    /// shows the reconnect notice and tries again after 5 seconds through Invoke. Outside that
    /// scene it just returns.
    /// </summary>
    public void BattleReady()
    {
        if (false == m_SocketManager.Socket.IsOpen)
        {
            if(SceneName.battleNet == SoulzMain.GetActiveScene())
            {
                UIPopup_NotifyReconnect.ShowUIHelper(TableUtil.GetString(eStringID.TRY_BATTLE_RECONNECT) + "5");

                this.Invoke("BattleReady", 5.0f);
            }
            return;
        }

        DebugPacket_Send(BattleNetPacketSend.BattleReady.ToString());
        // The packet manager is initialised just before the ready packet goes out.
        m_packetManager.Init();
        m_SocketManager.Socket.Emit(BattleNetPacketSend.BattleReady.ToString());
    }

    /// <summary>
    /// Sent through Send immediately, not through the action queue, and only after StartBattle.
    /// </summary>
    public void UseEmoticonReq(int emoticon_index)
    {
        if (false == m_IsStartBattle)
        {
            return;
        }

        // *** UseEmoticon
        PacketUseEmoticonReq req = new PacketUseEmoticonReq();
        req.emoticon_index = emoticon_index;
        Send(BattleNetPacketSend.UseEmoticonReq, req);
    }

    /// <summary>
    /// Copies the card's identity, skill and item fields into a request; it is dropped like any
    /// other Send when no battle mode is known.
    /// </summary>
    public void OnUpdateHandReq(Net.CardData _card_data)
    {
        PacketUpdateHandReq req     = new PacketUpdateHandReq();
        req.card_uid                = _card_data.uid;
        req.card_tid                = _card_data.tid;
        req.base_id                 = _card_data.base_id;
        req.tier                    = _card_data.tier;
        req.training_cnt            = _card_data.training_cnt;
        req.skill1_tid              = _card_data.skill1_tid;
        req.skill2_tid              = _card_data.skill2_tid;
        req.skill3_tid              = _card_data.skill3_tid;
        req.skill1_level            = _card_data.skill1_level;
        req.skill2_level            = _card_data.skill2_level;
        req.skill3_level            = _card_data.skill3_level;
        req.item_level              = _card_data.item_level;

        Send(BattleNetPacketSend.UpdateHandReq, req);
    }

    /// <summary>
    /// Does nothing once the packet manager already holds an end packet; otherwise clears the
    /// incoming queue before sending the cheat request.
    /// </summary>
    public void CheatWinLose(int team)
    {
        // End패킷 도착 후 배틀이 종료되는 경우 cheat패킷 보내지 않음.
        if (BattleNetPacketManager.Instance.HasEndPacket())
        {
            return;
        }

        // 승리 치트는 Packet queue를 전부 파해치고 FinishCalc에서 바로 승리하도록 수정.
        BattleNetPacketManager.Instance.ClearPacketQueue();

        PacketCheatWinLoseReq req = new PacketCheatWinLoseReq();
        req.team            = team;

        Send(BattleNetPacketSend.CheatWinLoseReq, req);
    }

    /// <summary>
    /// Stops DispatchSend, releases every queued wrapper and the waiting one, and empties both.
    /// After this the next AddToSendQueue starts a new coroutine.
    /// </summary>
    public void ClearSendQueue()
    {
        Util.StopSafeCoroutine(this, m_corutine);
        m_corutine = null;

        foreach (BattleNetSendWrapper packet in m_sendQueue)
        {
            packet.ClearObject();
        }
        m_sendQueue.Clear();

        if (null != m_waitPacket)
        {
            m_waitPacket.ClearObject();
        }
        m_waitPacket = null;
    }

    /// <summary>
    /// Turns the arrow indicator on or off for every still-queued action; the waiting action is not
    /// affected.
    /// </summary>
    public void ActiveSendQueueArrow(bool _active)
    {
        foreach (BattleNetSendWrapper packet in m_sendQueue)
        {
            packet.SetActiveArrow(_active);
        }
    }

    /// <summary>
    /// While a tutorial clip is playing, the action is sent at once without queuing. Otherwise an
    /// action equal to the waiting one is dropped, and an equal queued one is re-initialised in
    /// place with the newer packet, keeping its position. Anything else is appended, and
    /// DispatchSend is started if it is not running.
    /// </summary>
    public void AddToSendQueue(BattleNetPacketSend packet_type, PacketSendBase _packet)
    {
        var is_play = TutorialManager.Instance.IsPlaying();
        var curTut = TutorialManager.Instance.GetCurrentClip();
        if (is_play == true && curTut != null)
        {
            var wrapper = BattleNetSendWrapper.Create(packet_type, _packet);
            wrapper.Send();
            return;
        }

        if (null != m_waitPacket &&
            m_waitPacket.IsEqual(packet_type, _packet))
        {
            return;
        }

        var queued = m_sendQueue.Find((packet) =>
        {
            return packet.IsEqual(packet_type, _packet); 
        });

        if (null != queued)
        {
            queued.Init(packet_type, _packet);
            return;
        }

        // Reached only for an action with no equal entry; the coroutine check below restarts
        // dispatching after a previous run has drained the queue.
        var wrapper2 = BattleNetSendWrapper.Create(packet_type, _packet);
        m_sendQueue.Add(wrapper2);

        if (null == m_corutine || m_corutine.State == SafeCoroutineState.Finished)
        {
            m_corutine = Util.StartSafeCoroutine(this, DispatchSend());
        }
    }

    /// <summary>
    /// Sends queued actions one by one. It waits frame by frame until the packet manager has no
    /// incoming packets, then moves the head of the queue into m_waitPacket and sends it. It then
    /// yields until m_waitPacket is cleared. For example, with [Move, Attack] queued and replies
    /// still being played, nothing is sent; once they finish, Move is sent, and Attack follows only
    /// after Move's wrapper is released. The coroutine ends when the queue is empty.
    /// </summary>
    private System.Collections.IEnumerator DispatchSend()
    {
        var packetManager = BattleNetPacketManager.Instance;
        while (m_sendQueue.Count > 0)
        {
            if (packetManager.isEmptyPacketQueue())
            {
                m_waitPacket = m_sendQueue[0];
                m_sendQueue.RemoveAt(0);
                // A failed send clears the wait at once, so the loop moves straight on to the next
                // action.
                if (false == m_waitPacket.Send())
                {
                    m_waitPacket = null;
                }
                while (null != m_waitPacket)
                {
                    yield return null;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Unit actions go through the send queue rather than Send, so a new action waits until earlier
    /// replies have been processed and the previous action has been released.
    /// </summary>
    public void UseCardReq(ulong card_uid, int x, int z)
    {
        if (false == m_IsStartBattle)
        {
            return;
        }

        PacketUnitReq req   = new PacketUnitReq();
        req.card_uid        = card_uid;
        req.x               = x;
        req.z               = z;

        // 이전 ack 까지 도착한 various ack packet이 처리중일경우 처리할 수 없으므로 Wating해 준다.
        AddToSendQueue(BattleNetPacketSend.UseCardReq, req);
    }

    public void MoveReq(ulong card_uid, int x, int z)
    {
        if(false == m_IsStartBattle)
        {
            return;
        }

        PacketUnitReq req   = new PacketUnitReq();
        req.card_uid        = card_uid;
        req.x               = x;
        req.z               = z;

        // 이전 ack 까지 도착한 various ack packet이 처리중일경우 처리할 수 없으므로 Wating해 준다.

        AddToSendQueue(BattleNetPacketSend.MoveReq, req);
    }

    public void AttackReq(ulong card_uid, int x, int z)
    {
        if (false == m_IsStartBattle)
        {
            return;
        }

        PacketUnitReq req   = new PacketUnitReq();
        req.card_uid        = card_uid;
        req.x               = x;
        req.z               = z;

        // 이전 ack 까지 도착한 various ack packet이 처리중일경우 처리할 수 없으므로 Wating해 준다.
        AddToSendQueue(BattleNetPacketSend.AttackReq, req);
    }

    /// <summary>
    /// Sent straight through Send without queuing, and only after StartBattle.
    /// </summary>
    public void DirectionReq(int action_id)
    {
        if (false == m_IsStartBattle)
        {
            return;
        }

        PacketDirectionReq req  = new PacketDirectionReq();
        req.action_id           = action_id;

        Send(BattleNetPacketSend.DirectionReq, req);
    }

    /// <summary>
    /// Returns if an end-turn request is already waiting. Otherwise it drops every pending action
    /// before checking whether a battle has started, so the queue is cleared even when nothing is
    /// sent. Requests under one second apart by wall clock are dropped: a second call 0.4 s after
    /// an accepted one clears the queue and then returns.
    /// </summary>
    public void EndTurnReq(int currentTurn)
    {
        if(null != m_waitPacket &&
            m_waitPacket.packet_type == BattleNetPacketSend.EndTurnReq)
        {
            return;
        }

        ClearSendQueue();

        if (false == m_IsStartBattle)
        {
            return;
        }
        var stop = DateTime.Now.Subtract(LastTimeEndTurnReq).TotalSeconds;
        if (stop < 1) {
            return;
        }
        // Recorded only when the request passes the checks, so throttled calls do not extend the
        // one-second window.
        LastTimeEndTurnReq = DateTime.Now;
        PacketEndTurnReq req            = new PacketEndTurnReq();
        req.current_turn                = currentTurn;

        AddToSendQueue(BattleNetPacketSend.EndTurnReq, req);
    }

    /// <summary>
    /// Full-hand resync; observers and replays are still allowed to send it.
    /// </summary>
    public void AllHandReq()
    {
        Send(BattleNetPacketSend.AllHandReq);
    }

    public void AllBoardUnitReq()
    {
        Send(BattleNetPacketSend.AllBoardUnitReq);
    }
    
    /// <summary>
    /// Set by ChangeHandReq and called by OnChangeHand with the replacement cards; it is not
    /// cleared after use.
    /// </summary>
    public Action<List<Net.CardData>> OnChangeHand_ClientHandler;
    /// <summary>
    /// Removes the chosen cards from the local hand before the request is sent. RemoveHand ignores
    /// uids that are not in the hand. OnChangeHand later adds the server's replacements.
    /// </summary>
    public void ChangeHandReq(ulong card_uid1, ulong card_uid2, ulong card_uid3, ulong card_uid4, ulong card_uid5, ulong card_uid6, Action<List<Net.CardData>> client_handler)
    {
        OnChangeHand_ClientHandler    = client_handler;

        // *** Cancle 될경우 다시 카드 뽑음.
        PacketChangeHandReq req       = new PacketChangeHandReq();
        req.card_uid1                 = card_uid1;
        req.card_uid2                 = card_uid2;
        req.card_uid3                 = card_uid3;
        req.card_uid4                 = card_uid4;
        req.card_uid5                 = card_uid5;
        req.card_uid6                 = card_uid6;

        RemoveHand(card_uid1);
        RemoveHand(card_uid2);
        RemoveHand(card_uid3);
        RemoveHand(card_uid4);
        RemoveHand(card_uid5);
        RemoveHand(card_uid6);

        Send(BattleNetPacketSend.ChangeHandReq, req);
    }

    /// <summary>
    /// The most recent server error, cleared on each connect. While it is set, Update skips its
    /// closed-socket popup, so a disconnect after a server error keeps the server's own message.
    /// </summary>
    PacketErrorMessage m_lastErrorMessagePacket = null;
    private void OnErrorMessage(Socket socket, Packet packet, params object[] args)
    {
        // Handles a server error reply. It may release the waiting queued action, logs the message
        // in battle unless the id is a silent one, and then applies per-id handling. Some ids
        // return early. The others, including 144, 153 and 154, continue into the general handling
        // for positive ids, which depends on the active scene.
        DebugPacket_Reply("OnErrorMessage", args);
        // A reply with no payload is only logged.
        if (null == args[0])
        {
            return;
        }
    
        PacketErrorMessage node = SoulzJson.FromJson<PacketErrorMessage>(args[0].ToString());
        m_lastErrorMessagePacket = node;    // *** 비정상 종료시 팝업 멘트 처리를 위해서 저장함

        string battle_server_msg = TableUtil.GetBattleServerMessage(node);

        // Ids in this list are not written to the system log; most of them still get their own
        // handling below.
        List<int> silentErrIds = new List<int> { 144, 149, 148, 152, 153, 154, 100 /*INVALID_BUFF*/ };
        // 서버로부터 에러코드, 메세지를 수신하였지만 클라이언트에서 시스템 메시지로 표시하지 않는 번호 목록. 
        // No.    Err.Code    meaning
        // 1.     144         error derege game over
        // 2.     149         already end clan battle
        // 3.     148         diff clanbattle mission clan
        // 4.     152         match type inconsistency
        // 5.     153         soldier position occupied
        // 6.     154         abnormal use of magic card of character ability

        if (m_waitPacket != null)
        {
            // An error that matches the waiting action's team and sequence number releases it, so
            // DispatchSend can go on with the next queued action.
            if(m_waitPacket.packet.team == node.team && m_waitPacket.packet.seq_num == node.seq_num)
            {
                m_waitPacket = null;
            }
            if(node.error_id == 515)    // UNKNOWN_SEQ_NUM
            {
                m_waitPacket = null;
            }
        }
        // Logged only in the battle scene with a controller present.
        if (SoulzMain.GetActiveScene() == SceneName.battleNet &&
            BattlenetController.Instance != null &&
            !silentErrIds.Contains(node.error_id))
        {
            UIManager.Instance.LogSystemMsg(battle_server_msg);
        }

        // *** 대전 상대가 나가버려서 매치 이전 까지 Packet을 배틀서버에서 롤백하는 경우 발생하는 오류 포함
        if (node.error_id == 537 || node.error_id == 309)
        {
            // These ids end the connection at once. The popup's button does nothing else, and the
            // general handling below is skipped.
            Disconnect();

            UIPopUp_ServerError.ShowUIHelper( battle_server_msg,
            (_ask_result) =>
            {
            });
            return;
        }
        // Logs the message, cancels the pending free battle, passes the id to the login error
        // handler, and skips the rest.
        if (node.error_id == 201)
        {   // *** 친구대결 선착순 패킷 2번째 인연에 대한 예외 처리.
            UIManager.Instance.LogSystemMsg(battle_server_msg);
            UIManager.Instance.CancelFreeBattle();

            if (null != m_OnErrorBattleLogin_Handler)
            {
                m_OnErrorBattleLogin_Handler(node.error_id);
            }
            return;
        }
        // Shows a popup and then continues into the general handling below.
        if (node.error_id == 144)
        {
            UIPopUp_ServerError.ShowUIHelper(battle_server_msg, null);
        }
        // Clears the stored last room id so that no later reconnect tries to rejoin it.
        if (node.error_id == 149)
        {
            UIPopUp_ServerError.ShowUIHelper(battle_server_msg, null);
            SoulzData.ClearLastCid();
            return;
        }
        // These three ids each show a popup whose button disconnects and returns to the lobby,
        // then skip the general handling.
        if (node.error_id == 148)
        {   // *** 클랜 미션 오류 팝업.
            UIPopUp_ServerError.ShowUIHelper(TableUtil.GetString(1200000002),
                (_ask_result) =>
                {
                    BattlenetController.Instance.Disconnect_And_GoToLobby(true);
                });
            return;
        }
        if(node.error_id == 100)
        {   // *** 버_프_츙_돌.
            UIPopUp_ServerError.ShowUIHelper(battle_server_msg,
                (_ask_result) =>
                {
                    BattlenetController.Instance.Disconnect_And_GoToLobby(true);
                });
            return;
        }
        if(node.error_id == 152)
        {   // *** matchType 불일치시 뜨는 오류.
            UIPopUp_ServerError.ShowUIHelper(battle_server_msg,
                (_ask_result) =>
                {
                    BattlenetController.Instance.Disconnect_And_GoToLobby(true);
                });
            return;
        }
        // Unless a challenge is found with Muligan equal to 0, a popup is shown. Its button closes
        // the card selection, brings back the HUD and requests a full hand and board resync.
        // Either way, handling continues below.
        if(node.error_id == 153)
        {
            var tid = Instance.GetChallengeTid();
            var chlg = Container<ChallengeTable.ChallengeManager, ChallengeTable.Challenge, int>.GetData(tid);

            if (chlg == null || chlg.Muligan != 0)
            {
                UIPopUp_ServerError.ShowUIHelper(battle_server_msg,
                (_ask_result) =>
                {   // *** 카드뽑기창 엶
                    UIManager.Instance.HideUI_N<UIBattleCardSelectNew>();
                    UIBattleHudNew.ShowUIHelper();
                    Send(BattleNetPacketSend.AllHandReq);
                    Send(BattleNetPacketSend.AllBoardUnitReq);
                });
            }
        }
        else if(node.error_id == 154)
        {   // *** 캐릭터가 마나 살포기일때 해당 turn에서 이미 마나 살포기로 카드를 사용했을 때 발생하는 예외처리.
            // Logged again even though the id is in the silent list; the card selection is closed,
            // the HUD is shown and a full resync is requested without a popup.
            UIManager.Instance.LogSystemMsg(battle_server_msg);

            UIManager.Instance.HideUI_N<UIBattleCardSelectNew>();
            UIBattleHudNew.ShowUIHelper();
            Send(BattleNetPacketSend.AllHandReq);
            Send(BattleNetPacketSend.AllBoardUnitReq);
        }

        // General handling for positive ids that were not returned earlier. Ids 187, 99 and 566
        // shut the battle down and disconnect. In the lobby every such error reaches the login
        // handler and a popup. In the battle scene those three ids show a popup that leads back to
        // the lobby, and 156 starts a reconnect with a new socket.
        if (0 < node.error_id)
        {   // *** 이미 배틀이 끝나버려서 Request를 요청할 수 없는 상태를 별도 처리 함.
            List<int> invalid_code_list = new List<int> { 187, 99, 566 };

            if (true == invalid_code_list.Contains(node.error_id))
            {
                if(null != BattlenetController.Instance)
                {
                    BattlenetController.Instance.ShutDownBattlenet(false);
                }

                Instance.Disconnect();
            }

            if (SceneName.lobby == SoulzMain.GetActiveScene())
            {
                if (m_OnErrorBattleLogin_Handler != null)
                {
                    m_OnErrorBattleLogin_Handler(node.error_id);
                }
                UIPopUp_ServerError.ShowUIHelper(battle_server_msg, null);
            }
            else if (SceneName.battleNet == SoulzMain.GetActiveScene())
            {
                if (invalid_code_list.Contains(node.error_id))
                {
                    UIPopUp_ServerError.ShowUIHelper(battle_server_msg,
                    (_click_event) =>
                    {
                        SoulzMain.Instance.ChangeScene(SceneName.lobby);
                    });
                }
                else if (node.error_id == 156)
                {   // *** client의 packet 유실로 파악됨. 배틀 전용 서버로 재접속함.
                    // Reconnect builds a new socket in TryGetLastCID and resumes through the
                    // last-CID lookup.
                    Reconnect();
                }
            }
        }
    }

    void OnUserLeave(Socket socket, Packet packet, params object[] args)
    {
        m_packetManager.AddToPacketQueue(BattleNetPacketReply.UserLeave, args);
    }

    // 이모지
    void OnDirection(Socket socket, Packet packet, params object[] args)
    {
        m_packetManager.AddToPacketQueue(BattleNetPacketReply.direction, args);
    }

    /// <summary>
    /// Hides the reconnect notice and tells the tutorial, then queues the hand. On the first
    /// AllHand after a new socket in single, free, battle or arena mode, it also registers the
    /// turn, action and end handlers, so none of those replies arrive before it.
    /// </summary>
    public void OnAllHand(Socket socket, Packet packet, params object[] args)
    {
        UIPopup_NotifyReconnect.HideUIHelper();
        TutorialManager.Instance.OnAllHand();

        var battle_mode = GetBattleNetMode();
        switch (battle_mode)
        {
            case BattleNetMode.single:
            case BattleNetMode.free_battle:
            case BattleNetMode.battle:
            case BattleNetMode.arena:
            {
                if (false == m_bSetEventHanlder)
                {
                    m_SocketManager.Socket.On(BattleNetPacketReply.UserLeave.ToString(), OnUserLeave);
                    m_SocketManager.Socket.On(BattleNetPacketReply.YourTurn.ToString(), OnYourTurn);
                    m_SocketManager.Socket.On(BattleNetPacketReply.OpponentTurn.ToString(), OnOpponentTurn);
                    m_SocketManager.Socket.On(BattleNetPacketReply.UseCard.ToString(), OnUseCard);
                    m_SocketManager.Socket.On(BattleNetPacketReply.UseMagicCard.ToString(), OnUseMagicCard);
                    m_SocketManager.Socket.On(BattleNetPacketReply.Move.ToString(), OnMove);
                    m_SocketManager.Socket.On(BattleNetPacketReply.Attack.ToString(), OnAttack);
                    m_SocketManager.Socket.On(BattleNetPacketReply.direction.ToString(), OnDirection);
                    m_SocketManager.Socket.On(BattleNetPacketReply.UpdateUnit.ToString(), OnUpdateUnit);
                    m_SocketManager.Socket.On(BattleNetPacketReply.UpdateHand.ToString(), OnUpdateHand);
                    m_SocketManager.Socket.On(BattleNetPacketReply.ChangeHand.ToString(), OnChangeHand);

                    // *** 1. 나가기[ 패배 ] 
                    m_SocketManager.Socket.On(BattleNetPacketReply.EndSingleBattle.ToString(), OnEndSingleBattle);

                    // *** UseEmoticon
                    m_SocketManager.Socket.On(BattleNetPacketReply.UseEmoticon.ToString(), OnUseEmoticon);
                }
                // Set even when the switch matched no mode, so a later AllHand on this socket will
                // not register the handlers either.
                m_bSetEventHanlder = true;
                break;
            }
        }

        m_packetManager.AddToPacketQueue(BattleNetPacketReply.AllHand, args);
    }

    /// <summary>
    /// The server time is taken from the board reply at once, while the rest of the reply waits in
    /// the packet queue.
    /// </summary>
    public void OnAllBoardUnit(Socket socket, Packet packet, params object[] args)
    {
        BattleNet.PacketAllBoardUnit node = SoulzJson.FromJson<BattleNet.PacketAllBoardUnit>(args[0].ToString());
        // 서버 시간 업데이트
        SoulzData.ServerTime = node.server_time;

        m_packetManager.AddToPacketQueue(BattleNetPacketReply.AllBoardUnit, args);
    }

    /// <summary>
    /// Stamps the turn arrival time on the HUD when the packet arrives, before it waits in the
    /// queue.
    /// </summary>
    public void OnYourTurn(Socket socket, Packet packet, params object[] args)
    {
        UIManager.Instance.GetUI_N<UIBattleHudNew>().m_turnPacketTime = Time.time;
        m_packetManager.AddToPacketQueue(BattleNetPacketReply.YourTurn, args);
    }

    private void OnOpponentTurn(Socket socket, Packet packet, params object[] args)
    {
        UIManager.Instance.GetUI_N<UIBattleHudNew>().m_turnPacketTime = Time.time;
        m_packetManager.AddToPacketQueue(BattleNetPacketReply.OpponentTurn, args);
    }

    void OnUseCard(Socket socket, Packet packet, params object[] args)
    {
        m_packetManager.AddToPacketQueue(BattleNetPacketReply.UseCard, args);
    }

    void OnUseMagicCard(Socket socket, Packet packet, params object[] args)
    {
        m_packetManager.AddToPacketQueue(BattleNetPacketReply.UseMagicCard, args);
    }

    void OnMove(Socket socket, Packet packet, params object[] args)
    {
        m_packetManager.AddToPacketQueue(BattleNetPacketReply.Move, args);
    }

    void OnAttack(Socket socket, Packet packet, params object[] args)
    {
        m_packetManager.AddToPacketQueue(BattleNetPacketReply.Attack, args);
    }

    /// <summary>
    /// Applied immediately rather than queued. The removed uids leave the hand and the replacements
    /// are upserted by uid. The deck count is updated and the callback given to ChangeHandReq
    /// receives the replacement list.
    /// </summary>
    public void OnChangeHand(Socket socket, Packet packet, params object[] args)
    {
        DebugPacket_Reply(BattleNetPacketReply.ChangeHand.ToString(), args);
        UILoadingPanel.HideUIHelper();

        PacketChangeHandAck node    = SoulzJson.FromJson<PacketChangeHandAck>(args[0].ToString());
        nextCard                    = node.next_card;

        foreach (ulong remove_uid in ListExt.Iter<ulong>(node.remove_card_uid_list))
        {
            RemoveHand(remove_uid);
        }
        foreach (Net.CardData change_card in ListExt.Iter<Net.CardData>(node.change_card_list))
        {
            AddHand(change_card);
        }

        BattlenetController.Instance.m_myUser.DeckCount = node.my_deck_count;
        if (Instance.OnChangeHand_ClientHandler != null)
        {
            Instance.OnChangeHand_ClientHandler(node.change_card_list);
        }
    }

    /// <summary>
    /// Ends the battle on this side: the start flag is cleared, the last room id is dropped and the
    /// socket is closed, so no later reply is received. During a scene change the end packet is
    /// stored on the controller instead of being queued.
    /// </summary>
    private void OnEndBattle(Socket socket, Packet packet, params object[] args)
    {
        UIManager.Instance.HideUI_N<UIBattleCardSelectNew>();
        UIManager.Instance.HideUI_N<UIPopUp_QuitApp>();
        UIManager.Instance.HideUI_N<UIPopUp_ServerError>();
        m_IsStartBattle         = false;
        m_needLastCid           = true; // 다음 전투 됐을때 로그인에 사용할 CID
        SoulzData.ClearLastCid();
        Disconnect();

        if (false == SoulzMain.IsChangingScene())
        {
            m_packetManager.AddToPacketQueue(BattleNetPacketReply.EndBattle, args);
        }
        else
        {
            BattlenetController.Instance.m_endBattleTemp = BattleNetPacketWrapper.Create(BattleNetPacketReply.EndBattle, args[0].ToString());
        }
    }

    // 1. 나가기[ 패배 ] 는 특별 처리
    public void OnEndSingleBattle(Socket socket, Packet packet, params object[] args)
    {
        // Same shutdown as OnEndBattle, but the card selection is not hidden and the packet is
        // always queued.
        UIManager.Instance.HideUI_N<UIPopUp_QuitApp>();
        m_IsStartBattle         = false;
        m_needLastCid           = true;
        SoulzData.ClearLastCid();
        Disconnect();

        m_packetManager.AddToPacketQueue(BattleNetPacketReply.EndSingleBattle, args);
    }

    /// <summary>
    /// The watcher list is passed on only in the battle scene with a controller; otherwise it is
    /// dropped.
    /// </summary>
    private void OnWatcherList(Socket socket, Packet packet, params object[] args)
    {
        DebugPacket_Reply(BattleNetPacketReply.WatcherList.ToString(), args);
        var packet_watcher_list_ack = SoulzJson.FromJson<PacketWatcherList.Reply>(args[0].ToString());
        if (null != BattlenetController.Instance && SceneName.battleNet == SoulzMain.GetActiveScene())
        {
            BattlenetController.Instance.OnWatcherList(packet_watcher_list_ack);
        }
    }

    void OnUpdateUnit(Socket socket, Packet packet, params object[] args)
    {
        string jsonString               = args[0].ToString();
        PacketUpdateUnitAck node        = SoulzJson.FromJson<PacketUpdateUnitAck>(jsonString);
        Net.CardData data               = node.update_unit;

        OnUpdateUnit(data);
    }

    /// <summary>
    /// If the board has a pawn with this uid, its new data is applied in a coroutine and auras are
    /// recomputed afterwards. The cheated notice is shown either way.
    /// </summary>
    public void OnUpdateUnit(Net.CardData _cadData)
    {
        Pawn pawn = BoardManager.Instance.FindPawn(_cadData.uid);
        if (pawn != null)
        {   // *** update 되면 SetData
            Util.StartSafeCoroutine(this, pawn.coSetData(_cadData, () =>
            {
                if (null != BoardManager.Instance)
                {
                    BoardManager.Instance.UpdateAura();
                }
            }));
        }
        UIPopup_Notify.ShowUIHelper(TableUtil.GetString(eStringID.CHEATED));
    }

    void OnUpdateHand(Socket socket, Packet packet, params object[] args)
    {
        PacketUpdateHandAck node   = SoulzJson.FromJson<PacketUpdateHandAck>(args[0].ToString());
        OnUpdateHand(node);
    }

    /// <summary>
    /// Replaces a card only if it is already in the hand. The old entry is removed and the new one
    /// appended, so the card moves to the end: for example, a hand of uids [5, 7, 9] with 7 updated
    /// becomes [5, 9, 7]. An unknown uid changes nothing and shows no notice.
    /// </summary>
    public void OnUpdateHand(PacketUpdateHandAck _ack)
    {
        // *** 카드 갱신
        bool removed    = hand.Remove(FindCard_In_Hand(_ack.update_card.uid));
        if (removed)
        {
            hand.Add(_ack.update_card);
            UIManager.Instance.GetUI_N<UIBattleHudNew>().ReloadCards();
            UIPopup_Notify.ShowUIHelper(TableUtil.GetString(eStringID.CHEATED));
        }
   }

    /// <summary>
    /// Does nothing unless logging is enabled; the text holds the event name and the first argument
    /// as JSON.
    /// </summary>
    private static void DebugPacket_Send(string packet_type, params object[] args)
    {
        if (false == SoulzMain.IsShowLog())
        {
            return;
        }

        StringBuilder sb = Util.GetStringBuilderWithCleard();
        sb.AppendFormat("<color=#90EE90>==> {0}</color>\n", packet_type.ToString());
        if (args.Length > 0)
        {
            sb.Append(SoulzJson.ToJson(args[0]));
        }
        sb.AppendLine("\n");
    }

    /// <summary>
    /// Does nothing unless logging is enabled; then it formats the reply text and also stores the
    /// packet through SoulzMain.AddDumpBattleNetPacket.
    /// </summary>
    public static void DebugPacket_Reply(string packet_type, params object[] args)
    {
        if (false == SoulzMain.IsShowLog())
        {
            return;
        }

        StringBuilder sb = Util.GetStringBuilderWithCleard();
        sb.AppendFormat("<color=yellow><== {0}</color>\n", packet_type);
        if (args.Length > 0 && null == args[0])
        {
            sb.Append("args[0] is null");
        }
        else if (args.Length > 0 && null != args[0])
        {
            sb.Append(args[0].ToString());
        }
        sb.AppendLine("\n");
        SoulzMain.AddDumpBattleNetPacket(packet_type, args);
    }

    /// <summary>
    /// Replays are never observers, and neither is anyone before StartBattle. Otherwise the client
    /// is an observer when the battle's my_user_uid is not the logged-in user: for example, user 42
    /// watching a battle whose my_user_uid is 17 gets true.
    /// </summary>
    public bool IsObserver()
    {
        var battlenet_mode = GetBattleNetMode();
        if (battlenet_mode == BattleNetMode.replay ||
            battlenet_mode == BattleNetMode.replay_challenge)
        {
            return false;
        }
        if (null == m_packet_start_battle)
        {
            return false;
        }
        return SoulzData.mainData.t_user.user_uid != m_packet_start_battle.my_user_uid;
    }

    /// <summary>
    /// Returns -1 until a start packet exists.
    /// </summary>
    public int GetStageTid()
    {
        if (null == m_packet_start_battle)
        {
            return -1;
        }
        return m_packet_start_battle.stage_tid;
    }

    /// <summary>
    /// Calls Connect in replay mode with no user, deck or room. Connect then creates the packet
    /// manager and records the mode but opens no socket.
    /// </summary>
    public void Connect_Replay(int _team)
    {
        Instance.Connect(string.Empty, 0, string.Empty, _team, BattleNetMode.replay, 0, string.Empty, 0, false, () => { });
    }

    public void Connect_ReplayChallenge()
    {
        Instance.Connect(string.Empty, 0, string.Empty, 1, BattleNetMode.replay_challenge, 0, string.Empty, 0, false, () => { });
    }

    /// <summary>
    /// Checks an outgoing action against the step the current tutorial clip expects. For card use,
    /// Arrow_UI_Begin_Value is a hand index and the end value a tile: the request's card uid and
    /// target must both match. For a move, the begin tile locates the pawn that must be moved to
    /// the end tile. For an attack, the requesting pawn must stand on the begin tile and target the
    /// end tile. Any end-turn request matches an EndTurn step, and other events never match.
    /// </summary>
    private bool TutorialCondition_CanSendEvent(TBL.TutorialTable.Tutorial tut, BattleNetPacketSend send_event, params object[] send_args)
    {
        if (null == tut)                                { return false; }
        if (null == BattlenetController.Instance)       { return false; }
        if (string.IsNullOrEmpty(tut.NetEventName))     { return false; }

        UIBattleHudNew hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
        if (null == hud)                                { return false; }

        bool can_send = false;
        switch ((BattleNetPacketReply)Util.StringToEnum<BattleNetPacketReply>(tut.NetEventName))
        {
            case BattleNetPacketReply.UseCard:
            case BattleNetPacketReply.UseMagicCard:
            {
                if (send_event == BattleNetPacketSend.UseCardReq)
                {
                    PacketUnitReq req   = (PacketUnitReq)send_args[0];
                    UICardBase_N card   = hud.GetCardFromHandIndex(Util.ConvertToInt32(tut.Arrow_UI_Begin_Value));
                    TILE_POS end_pos    = SoulzJson.FromJson<TILE_POS>(tut.Arrow_UI_End_Value);
                    can_send = req.card_uid == card.GetCardData().uid && req.x == end_pos.x && req.z == end_pos.z;
                }
                break;
            }
            case BattleNetPacketReply.Move:
            {
                if (send_event == BattleNetPacketSend.MoveReq)
                {
                    PacketUnitReq req   = (PacketUnitReq)send_args[0];
                    TILE_POS begin_pos  = SoulzJson.FromJson<TILE_POS>(tut.Arrow_UI_Begin_Value);
                    TILE_POS end_pos    = SoulzJson.FromJson<TILE_POS>(tut.Arrow_UI_End_Value);
                    Pawn pawn           = BoardManager.Instance.FindPawn(begin_pos.x, begin_pos.z);
                    if (null != pawn)
                    {
                        can_send = req.card_uid == pawn.Data.uid && req.x == end_pos.x && req.z == end_pos.z;
                    }
                }
                break;
            }
            case BattleNetPacketReply.Attack:
            {
                if (send_event == BattleNetPacketSend.AttackReq)
                {
                    PacketUnitReq req   = (PacketUnitReq)send_args[0];
                    Pawn pawn           = BoardManager.Instance.FindPawn(req.card_uid);
                    if (null != pawn)
                    {
                        TILE_POS begin_pos  = JsonUtility.FromJson<TILE_POS>(tut.Arrow_UI_Begin_Value);
                        TILE_POS end_pos    = SoulzJson.FromJson<TILE_POS>(tut.Arrow_UI_End_Value);
                        bool is_attacker_pos = pawn.Data.x == begin_pos.x && pawn.Data.z == begin_pos.z;
                        bool is_target_pos   = req.x == end_pos.x && req.z == end_pos.z;
                        can_send = is_attacker_pos && is_target_pos;
                    }
                }
                break;
            }
            case BattleNetPacketReply.EndTurn:
            {
                can_send = send_event == BattleNetPacketSend.EndTurnReq;
                break;
            }
        }
        return can_send;
    }

    /// <summary>
    /// Only clips with SkipType 2 that name a network event can advance. A card-use step accepts
    /// either card reply, move, attack and turn steps need the same reply, and an EndTurn step
    /// advances on either side's turn reply.
    /// </summary>
    public bool TutorialCondition_CanNextClip(BattleNetPacketReply reply_event)
    {
        TBL.TutorialTable.Tutorial tut = TutorialManager.Instance.GetCurrentClip();
        if (null == tut)                                    { return false; }
        if (false == TutorialManager.Instance.IsPlaying())  { return false; }
        if (string.IsNullOrEmpty(tut.NetEventName))         { return false; }
        if (tut.SkipType != 2)                              { return false; }

        bool can_next = false;
        BattleNetPacketReply net_event = (BattleNetPacketReply)Util.StringToEnum<BattleNetPacketReply>(tut.NetEventName);
        switch (net_event)
        {
            case BattleNetPacketReply.UseCard:
            case BattleNetPacketReply.UseMagicCard:
                can_next = reply_event == BattleNetPacketReply.UseCard || reply_event == BattleNetPacketReply.UseMagicCard;
                break;
            case BattleNetPacketReply.Move:
            case BattleNetPacketReply.Attack:
            case BattleNetPacketReply.YourTurn:
            case BattleNetPacketReply.OpponentTurn:
                can_next = net_event == reply_event;
                break;
            case BattleNetPacketReply.EndTurn:
                can_next = reply_event == BattleNetPacketReply.YourTurn || reply_event == BattleNetPacketReply.OpponentTurn;
                break;
        }
        return can_next;
    }

    /// <summary>
    /// True only after the authentic reply; an open socket that has not authenticated yet reports
    /// false.
    /// </summary>
    public bool IsConnected()
    {
        return m_ClientState == ClientState.Authentic;
    }

    public Net.CardData FindCard_In_Hand(ulong _card_uid)
    {
        return hand.Find((obj) => obj.uid == _card_uid);
    }

    /// <summary>
    /// Counts replay challenges as single mode too, so Send's tutorial rules and OnStartBattle's
    /// challenge check also apply to them.
    /// </summary>
    public bool IsSingleMode()
    {
        if (null == m_packet_start_battle)
        {
            return false;
        }
        var battlenet_mode = GetBattleNetMode();
        bool is_single = battlenet_mode == BattleNetMode.single || battlenet_mode == BattleNetMode.replay_challenge;
        return is_single;
    }

    public bool IsReplayChallengeMode()
    {
        var battlenet_mode = GetBattleNetMode();
        return battlenet_mode == BattleNetMode.replay_challenge;
    }

    public bool IsBattleMode()
    {
        if (null == m_packet_start_battle)
        {
            return false;
        }
        var battlenet_mode = GetBattleNetMode();
        bool is_battle = battlenet_mode == BattleNetMode.arena || battlenet_mode == BattleNetMode.battle || battlenet_mode == BattleNetMode.free_battle;
        return is_battle;
    }

    public bool IsArenaMode()
    {
        if (null == m_packet_start_battle)
        {
            return false;
        }
        // Compares the raw mode string ignoring case instead of parsing it as GetBattleNetMode
        // does.
        return Util.EqualIgnoreCase(m_packet_start_battle.battle_mode, BattleNetMode.arena.ToString());
    }

    public bool IsFreeBattleMode()
    {
        if (null == m_packet_start_battle)
        {
            return false;
        }
        return Util.EqualIgnoreCase(m_packet_start_battle.battle_mode, BattleNetMode.free_battle.ToString());
    }

    /// <summary>
    /// Returns none when there is no start packet, when its mode is empty, or when the string does
    /// not parse as a BattleNetMode.
    /// </summary>
    public BattleNetMode GetBattleNetMode()
    {
        if (null == m_packet_start_battle || m_packet_start_battle.battle_mode == string.Empty)
        {
            return BattleNetMode.none;
        }
        object mode = Util.StringToEnum<BattleNetMode>(m_packet_start_battle.battle_mode);
        if (null == mode)
        {
            return BattleNetMode.none;
        }
        return (BattleNetMode)mode;
    }

    public int GetChallengeTid()
    {
        if (null == m_packet_start_battle)
        {
            return -1;
        }
        return m_packet_start_battle.challenge_id;
    }

    /// <summary>
    /// Upserts by uid: a card that is already present is replaced in place, keeping its position,
    /// and a new one is appended.
    /// </summary>
    public void AddHand(Net.CardData _cardData)
    {
        int index = hand.FindIndex((item) => item.uid == _cardData.uid);
        if (index == -1)
        {
            hand.Add(_cardData);
        }
        else
        {
            hand[index] = _cardData;
        }
    }

    /// <summary>
    /// Removes only the first card with this uid; an absent uid is ignored.
    /// </summary>
    public void RemoveHand(ulong _cardUid)
    {
        int index = hand.FindIndex((item) => item.uid == _cardUid);
        if (index != -1)
        {
            hand.RemoveAt(index);
        }
    }

    /// <summary>
    /// Plays the same challenge again with the previous AI flag; it needs the current start packet.
    /// </summary>
    public void ConnectRegame(OnErrorBattleLogin_Delegate _OnErrorBattleLogin_Handler)
    {
        ConnectRegameProcess(m_packet_start_battle.challenge_id, m_startBattleReq.is_ai, _OnErrorBattleLogin_Handler);
    }

    public void ConnectRegame(int _single_stage_tid, bool _is_ai, OnErrorBattleLogin_Delegate _OnErrorBattleLogin_Handler)
    {
        ConnectRegameProcess(_single_stage_tid, _is_ai, _OnErrorBattleLogin_Handler);
    }

    /// <summary>
    /// Shuts the battle down and reconnects with the previous mode, room names, watch team and clan
    /// flag, using the last saved deck or 0 if there is none. GetBattleNetMode has to run before
    /// Connect, because Connect clears the start packet it reads.
    /// </summary>
    private void ConnectRegameProcess(int _single_stage_tid, bool _is_ai, OnErrorBattleLogin_Delegate _OnErrorBattleLogin_Handler)
    {
        BattlenetController.Instance.ShutDownBattlenet(false, false);
        Disconnect();
        m_LoginType = BattleNetPacketSend.BattleLogin;

        var battle_mode         = GetBattleNetMode();
        string userid           = Net.Instance.GetUserID();
        ulong deck_uid          = 0;
        Net.DeckData last_deck  = SoulzData.GetSavedLastDeck();
        if (null != last_deck)
        {
            deck_uid = last_deck.uid;
        }
        int single_stage_tid    = _single_stage_tid;
        string friend_room_name = m_startBattleReq.friend_room_name;
        string watch_room_name  = m_startBattleReq.watch_room_name;

        m_OnErrorBattleLogin_Handler = _OnErrorBattleLogin_Handler;
        Connect(userid, deck_uid, watch_room_name, m_startBattleReq.watch_team, battle_mode, single_stage_tid, friend_room_name, m_startBattleReq.clan_battle, _is_ai, () => { });
    }

    /// <summary>
    /// Starts a regular battle with the given deck; stage -1 and empty room names mark it as
    /// ordinary matchmaking.
    /// </summary>
    public void ConnectBattle(ulong _deck_uid, int _clan_battle, bool _is_ai, OnErrorBattleLogin_Delegate _OnErrorBattleLogin_Handler)
    {
        m_LoginType = BattleNetPacketSend.BattleLogin;

        var battle_mode         = BattleNetMode.battle;
        string userid           = Net.Instance.GetUserID();
        ulong deck_uid          = _deck_uid;
        int single_stage_tid    = -1;
        string friend_room_name = string.Empty;
        string watch_room_name  = string.Empty;

        m_OnErrorBattleLogin_Handler = _OnErrorBattleLogin_Handler;
        Connect(userid, deck_uid, watch_room_name, 0, battle_mode, single_stage_tid, friend_room_name, _clan_battle, _is_ai, () => { });
    }

    /// <summary>
    /// Maps the mode name to a BattleNetMode; an unrecognised name stays none and is still sent in
    /// the login. Observer status is decided later by IsObserver from the start packet, since the
    /// login itself uses the ordinary BattleLogin type.
    /// </summary>
    public void ConnectObserve(string battle_mode, string room_name, int team, OnErrorBattleLogin_Delegate _OnErrorBattleLogin_Handler)
    {
        var observe_mode = BattleNetMode.none;
        if (battle_mode == BattleNetMode.battle.ToString())
        {
            observe_mode = BattleNetMode.battle;
        }
        else if (battle_mode == BattleNetMode.arena.ToString())
        {
            observe_mode = BattleNetMode.arena;
        }
        else if (battle_mode == BattleNetMode.free_battle.ToString())
        {
            observe_mode = BattleNetMode.free_battle;
        }
        else if (battle_mode == BattleNetMode.single.ToString())
        {
            observe_mode = BattleNetMode.single;
        }

        m_LoginType = BattleNetPacketSend.BattleLogin;
        m_OnErrorBattleLogin_Handler = _OnErrorBattleLogin_Handler;
        Connect(Net.Instance.GetUserID(), 0, room_name, team, observe_mode, -1, string.Empty, 0, false, () => { });
    }

    /// <summary>
    /// Keeps the friend uid for OnFreeBattleRoom, then logs in to a free battle in the given room.
    /// </summary>
    public void ConnectFreeBattle(ulong _deck_uid, ulong friend_uid, string friend_room_name, bool _is_ai, OnErrorBattleLogin_Delegate _OnErrorBattleLogin_Handler)
    {
        freeBattleUid = friend_uid;
        m_LoginType = BattleNetPacketSend.BattleLogin;

        var battle_mode         = BattleNetMode.free_battle;
        string userid           = Net.Instance.GetUserID();
        ulong deck_uid          = _deck_uid;
        int single_stage_tid    = -1;
        string watch_room_name  = string.Empty;

        m_OnErrorBattleLogin_Handler = _OnErrorBattleLogin_Handler;
        Connect(userid, deck_uid, watch_room_name, 0, battle_mode, single_stage_tid, friend_room_name, 0, _is_ai, () => { });
    }

    /// <summary>
    /// Arena logs in with deck uid 0, so Connect leaves the saved deck index alone.
    /// </summary>
    public void ConnectArena(OnErrorBattleLogin_Delegate _OnErrorBattleLogin_Handler)
    {
        m_LoginType = BattleNetPacketSend.BattleLogin;

        var battle_mode         = BattleNetMode.arena;
        string userid           = Net.Instance.GetUserID();
        ulong deck_uid          = 0;
        int single_stage_tid    = -1;
        string friend_room_name = string.Empty;
        string watch_room_name  = string.Empty;

        m_OnErrorBattleLogin_Handler = _OnErrorBattleLogin_Handler;
        Connect(userid, deck_uid, watch_room_name, 0, battle_mode, single_stage_tid, friend_room_name, 0, false, () => { });
    }

    /// <summary>
    /// Single-stage login with the player's deck and stage; AI is always off on this path.
    /// </summary>
    public void ConnectSingle(ulong _deck_uid, int _single_stage_tid, OnErrorBattleLogin_Delegate _OnErrorBattleLogin_Handler)
    {
        m_LoginType = BattleNetPacketSend.BattleLogin;

        var battle_mode         = BattleNetMode.single;
        string userid           = Net.Instance.GetUserID();
        string friend_room_name = string.Empty;
        string watch_room_name  = string.Empty;

        m_OnErrorBattleLogin_Handler = _OnErrorBattleLogin_Handler;
        Connect(userid, _deck_uid, watch_room_name, 0, battle_mode, _single_stage_tid, friend_room_name, 0, false, () => { });
    }

    /// <summary>
    /// Re-login to the room stored as last_cid. OnConnected sends the reconnect packet and then
    /// runs this callback, which clears the stored id. The error handler set by an earlier Connect*
    /// call is kept.
    /// </summary>
    public void ConnectBattleReLogin()
    {
        m_LoginType = BattleNetPacketSend.BattleReLogin;

        var battle_mode = BattleNetMode.battle;
        string userid   = Net.Instance.GetUserID();

        Connect(userid, 0, string.Empty, 0, battle_mode, -1, string.Empty, 0, false, () =>
        {
            SoulzData.ClearLastCid();
        });
    }

    /// <summary>
    /// Drops the login error handler so errors after leaving the scene do not reach the old caller.
    /// </summary>
    public void ChangeScenePrev()
    {
        m_OnErrorBattleLogin_Handler = null;
    }

    public bool IsNullSocket()
    {
        if (null == m_SocketManager)
        {
            return true;
        }
        if (null == m_SocketManager.Socket)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same field copy as OnUpdateHandReq, sent as an unit update through Send.
    /// </summary>
    public void OnUpdateUnitReq(Net.CardData _card_data)
    {
        PacketUpdateUnitReq req     = new PacketUpdateUnitReq();
        req.card_uid                = _card_data.uid;
        req.card_tid                = _card_data.tid;
        req.base_id                 = _card_data.base_id;
        req.tier                    = _card_data.tier;
        req.training_cnt            = _card_data.training_cnt;
        req.skill1_tid              = _card_data.skill1_tid;
        req.skill2_tid              = _card_data.skill2_tid;
        req.skill3_tid              = _card_data.skill3_tid;
        req.skill1_level            = _card_data.skill1_level;
        req.skill2_level            = _card_data.skill2_level;
        req.skill3_level            = _card_data.skill3_level;
        req.item_level              = _card_data.item_level;

        Send(BattleNetPacketSend.UpdateUnitReq, req);
    }

    /// <summary>
    /// True when automatic guide is on and no packet has been emitted through SendFinal for longer
    /// than AutoGuideDelay: with a delay of 5, a last emit at 10 s gives true from about 15 s.
    /// </summary>
    public bool IsShowGuideAuto()
    {
        if (false == PlayerPrefsManager.Option.GetGuideAuto())
        {
            return false;
        }
        return Time.time - m_lastSendEmitTime > TableUtil.Define.AutoGuideDelay;
    }

    /// <summary>
    /// Only players in battle, arena or free battle use the auto-battle option; observers, single
    /// mode and replays always get false.
    /// </summary>
    public bool IsAutoBattle()
    {
        var battlenet_mode = GetBattleNetMode();
        if (battlenet_mode == BattleNetMode.battle ||
            battlenet_mode == BattleNetMode.arena ||
            battlenet_mode == BattleNetMode.free_battle)
        {
            if (false == IsObserver())
            {
                return PlayerPrefsManager.Option.GetBattleAuto();
            }
        }
        return false;
    }

    public SocketManager.States GetSocketState()
    {
        return m_SocketManager.State;
    }

    public bool IsOpenSocket()
    {
        if (null == m_SocketManager)
        {
            return false;
        }
        return m_SocketManager.State == SocketManager.States.Open;
    }

    public ClientState GetClientState()
    {
        return m_ClientState;
    }

    /// <summary>
    /// Runs every frame. It drives the reconnect loop while in NeedReconnect, watches for a closed
    /// socket behind an error popup in the battle scene, and fills the cheat button's debug text.
    /// </summary>
    private void Update()
    {
        // Observers are not reconnected: while in NeedReconnect they get an error popup whose
        // button disconnects and returns to the lobby.
        if (m_ClientState == ClientState.NeedReconnect && IsObserver())
        {
            string msg = TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00008";
            UIPopUp_ServerError.ShowUIHelper(msg,
            (_ask_result) =>
            {
                UIPopup_NotifyReconnect.HideUIHelper();
                Disconnect();
                if (null != BattlenetController.Instance)
                {
                    BattlenetController.Instance.Disconnect_And_GoToLobby(false);
                }
            });
        }
        else if (m_ClientState == ClientState.NeedReconnect)
        {
            // After the retry limit, the battle scene offers RestoreLogin and the lobby resets
            // itself. The state stays NeedReconnect until a button disconnects, so this branch
            // runs on every frame until then.
            if (m_reconnectCount > reconnectCount_Max)
            {
                m_needLastCid = true;
                if (SoulzMain.IsActiveScene(SceneName.battleNet))
                {
                    UIPopUp_ServerError.ShowUIHelper(TableUtil.GetString(1200001565),
                    (_ask_result) =>
                    {
                        RestoreLogin();
                    });
                }
                else if (SoulzMain.IsActiveScene(SceneName.lobby))
                {
                    UIPopUp_ServerError.ShowUIHelper(TableUtil.GetString(1200001039),
                    (_ask_result) =>
                    {
                        UIPopup_NotifyReconnect.HideUIHelper();
                        Disconnect();
                        SoulzMain.Instance.ResetScene(SceneName.lobby);
                    });
                }
            }
            else if (m_reconnectTime < Time.time)
            {
                // The next retry is allowed reconnectTime_Max seconds later. Reconnect moves the
                // state to TryGetLastCID, so this branch runs again only after OnError or
                // OnDisconnected brings back NeedReconnect.
                m_reconnectCount++;
                m_reconnectTime = Time.time + reconnectTime_Max;
                Reconnect();
            }
        }

        // In the battle scene, when an error popup is already up, the socket is closed, and no
        // server error has been received, the popup is replaced by one that goes back to the
        // lobby.
        if (SoulzMain.IsActiveScene(SceneName.battleNet) &&
            null != m_SocketManager &&
            null == m_lastErrorMessagePacket)
        {
            bool is_active_error_popup = UIManager.Instance.IsActiveUI<UIPopUp_ServerError>();
            if (is_active_error_popup && m_SocketManager.State == SocketManager.States.Closed)
            {
                UIPopup_NotifyReconnect.HideUIHelper();
                UIPopUp_ServerError.ShowUIHelper(TableUtil.GetString(1200001565),
                (_ask_result) =>
                {
                    if (null != BattlenetController.Instance)
                    {
                        BattlenetController.Instance.Disconnect_And_GoToLobby(true);
                    }
                });
            }
        }

        UICheat_Button cheat_button = UIManager.Instance.CheatButton;
        if (null != cheat_button && cheat_button.gameObject.activeInHierarchy)
        {
            string socket_state = string.Empty;
            if (null != m_SocketManager && null != m_SocketManager.Socket)
            {
                socket_state = m_SocketManager.State.ToString();
            }
            string debug_text = Util.Format("reconnectCount:{0}\nclientState:{1}\nsocketState:{2}", m_reconnectCount, m_ClientState, socket_state);
            cheat_button.SetDebugText(debug_text);
        }
    }

    /// <summary>
    /// Drops the battle connection and asks Net for a full login from scratch.
    /// </summary>
    private void RestoreLogin()
    {
        UIPopup_NotifyReconnect.HideUIHelper();
        Disconnect();
        Net.Instance.IsRestoreLogin = false;
        Net.Instance.RestoreLogin(null);
    }


    #region // serialize struct..
    /// <summary>
    /// Login payload serialized by SendFinal. Connect fills it for a first login, and
    /// ConnectRegameProcess reads it back to rebuild the same login.
    /// </summary>
    [Serializable]
    public class PacketStartBattleReq
    {
        public ulong        user_uid        = 0;
        public string       login_hash      = string.Empty;
        public ulong        deckuid         = 0;

        public string       watch_room_name = string.Empty;
        public int          watch_team      = 0;
        public string       battle_mode     = string.Empty;
        public int          single_stage    = 0;
        public string       friend_room_name = string.Empty;
        public int          clan_battle     = 0;
        public bool         is_ai           = false;
    }
    #endregion
    #region // Update Unit
    /// <summary>
    /// Filled from a CardData in OnUpdateUnitReq; the skill and item levels default to 1, not 0.
    /// </summary>
    [Serializable]
    public class PacketUpdateUnitReq
    {
        public ulong    card_uid        = 0;
        public int      card_tid        = 0;
        public int      base_id         = 0;
        public int      tier            = 0;
        public int      training_cnt    = 0;
        public int      skill1_tid      = 0;
        public int      skill2_tid      = 0;
        public int      skill3_tid      = 0;
        public int      skill1_level    = 1;
        public int      skill2_level    = 1;
        public int      skill3_level    = 1;
        public int      item_level      = 1;
    }

    /// <summary>
    /// Reply whose update_unit goes to OnUpdateUnit(CardData).
    /// </summary>
    public class PacketUpdateUnitAck
    {
        public string   action      = null;
        public Net.CardData update_unit = null;
    }
    #endregion
    #region // Update Hand
    public class PacketUpdateHandReq
    {
        public ulong    card_uid        = 0;
        public int      card_tid        = 0;
        public int      base_id         = 0;
        public int      tier            = 0;
        public int      training_cnt    = 0;
        public int      skill1_tid      = 0;
        public int      skill2_tid      = 0;
        public int      skill3_tid      = 0;
        public int      skill1_level    = 1;
        public int      skill2_level    = 1;
        public int      skill3_level    = 1;
        public int      item_level      = 1;
    }

    /// <summary>
    /// Reply whose update_card replaces the hand entry with the same uid.
    /// </summary>
    public class PacketUpdateHandAck
    {
        public string   action      = null;
        public Net.CardData update_card = null;
    }
    #endregion
    #region // 승리, 패배 치트
    public class PacketCheatWinLoseReq
    {
        public int  team = 0;
    }
    #endregion
    #region // Send Struct
    /// <summary>
    /// team and seq_num are what OnErrorMessage compares against an error reply to release the
    /// waiting queued action; team defaults to -1.
    /// </summary>
    public class PacketSendBase
    {
        public int seq_num  = 0;
        public int team     = -1;
    }
    // *** Move & UseCard & Attack
    public class PacketUnitReq : PacketSendBase
    {
        /// <summary>
        /// Shared by use-card, move and attack requests: the acting card and the target tile
        /// coordinates.
        /// </summary>
        public ulong card_uid   = 0;
        public int   x          = 0;
        public int   z          = 0;
    }
    public class PacketDirectionReq
    {
        public int action_id = 0;
    }
    public class PacketEndTurnReq : PacketSendBase
    {
        public int current_turn = 0;
    }

    public class PacketUseEmoticonReq
    {
        public int emoticon_index = 0;
    }

    // *** Reconnect
    public class PacketReconnectReq
    {
        /// <summary>
        /// Filled from the user record and room id by SendReconnectReq and OnConnected.
        /// </summary>
        public uint user_uid            = 0;        // *** FindGame client => server uint으로 보낼 것
        public string login_hash        = string.Empty;
        public string room_id           = string.Empty;
    }
    #endregion
    #region // Reply Struct
    /// <summary>
    /// Start-of-battle data. my_user_uid decides IsObserver, battle_mode feeds every mode query,
    /// room_id is used for reconnects, and challenge_id and stage_tid default to 0 and -1.
    /// </summary>
    [Serializable]
    public class PacketStartBattle
    {
        public ulong    my_user_uid     = 0;
        public string   my_user_name    = "myName";
        public int      my_mmr          = 1;
        public int      my_user_grade   = 1;
        public int      my_ladder_grade = 1;
        public int      my_clan_flag    = 0;
        public string   my_clan_name    = string.Empty;
        public int      my_selected_union_buff = 0;
        public int      my_union_lv = 0;
        public int      my_team         = 1;
        public List<int> my_tid         = new List<int>();

        public int      my_select_emoticon = 1;

        public int      opponent_clan_flag = 0;
        public int      opponent_selected_union_buff = 0;
        public int      opponent_union_lv = 0;
        public int      challenge_id    = 0;
        public ulong    opponent_user_uid = 1;
        public string   opponent_user_name  = "opponentName";
        public int      opponent_mmr        = 1;
        public int      opponent_user_grade = 1;
        public int      opponent_ladder_grade = 1;
        public string   opponent_clan_name  = string.Empty;
        public int      stage_tid           = -1;
        public string   room_id             = string.Empty;
        public string   battle_mode         = string.Empty;
        public List<int> opponent_tid      = new List<int>();

        public int      opponent_select_emoticon    = 1;

        public PacketStartBattle() { }
    }

    [Serializable]
    public class PacketAllHand
    {
        public int          my_deck_count   = 0;
        public Net.CardData next_card       = null;
        public List<Net.CardData> hands = new List<Net.CardData>();
        public int my_union_tid             = 0;
        public int opponent_union_tid       = 0;
        public int turn_count               = 0;
        public double mulligan_end_time     = 0.0;
        public int my_gain_glod             = 0;
        public int opponent_gain_glod       = 0;
        public int my_point                 = 0;
        public int opponent_point           = 0;
    }

    /// <summary>
    /// Of these fields, only server_time is read here; the full reply waits in the packet queue.
    /// </summary>
    [Serializable]
    public class PacketAllBoardUnit
    {
        public int          turn_count      = 0;
        public List<Net.CardData> all_board         = null;
        public List<TileBuff>    tile_buffs         = null;
        public List<DropItem> drop_item_list = null;
        public List<RegionTile> regen_tiles         = null;
        public int          my_res_count    = 0;
        public int          my_deck_count   = 0;
        public int          my_hand_count   = 0;
        public int          my_gain_item_count = 0;
        public int          opponent_res_count  = 0;
        public int          opponent_deck_count = 0;
        public int          opponent_hand_count = 0;
        public int          opponent_gain_item_count = 0;
        public double       next_turn_time      = 0;
        public double       server_time = 0.0f;
    }

    public class RegionTile
    {
        public int x = 0;
        public int z = 0;
        public int team = 0;
    }

    // *** PayCost
    public class PacketPayCost
    {
        /// <summary>
        /// Applied field by field by PayCost; watching_count fills the user's watch_count.
        /// </summary>
        public int  arena_ticket    = 0;
        public int  watch_ticket    = 0;
        public int  clan_ticket     = 0;
        public int  battle_game_count = 0;
        public int  arena_game_count = 0;
        public int watching_count = 0;
    }
    // *** freeBattle
    public class PacketFreeBattleRoom
    {
        public string room_name = string.Empty;
    }
    // *** Change Hand
    public class PacketChangeHandAck
    {
        /// <summary>
        /// Removals are applied before the change list is upserted, so a uid in both lists ends up
        /// in the hand.
        /// </summary>
        public List<ulong> remove_card_uid_list = null;
        public List<Net.CardData> change_card_list = new List<Net.CardData>();
        public Net.CardData next_card           = null;
        public int my_deck_count                = 0;
    }
    /// <summary>
    /// Six fixed slots; ChangeHandReq passes each uid to RemoveHand, which ignores uids not in the
    /// hand.
    /// </summary>
    public class PacketChangeHandReq
    {
        public ulong card_uid1 = 0;
        public ulong card_uid2 = 0;
        public ulong card_uid3 = 0;
        public ulong card_uid4 = 0;
        public ulong card_uid5 = 0;
        public ulong card_uid6 = 0;
    }

    // *** Action
    public enum eRECOVERY_TYPE
    {
        SKILL               = 1,    // *** RecoveryList의 caster_card_uid 정보는 시전자의 uid이다. 내 team 정보는 update대상 pawn과 시전자 team정보가 다름으로 team정보 사용을 의미 없음.
        ACTIVATE_CLASS      = 2,    // *** RecoveryList의 caster_card_uid 정보는 상대방이 cast_off를 사용했을 때 나의 uid가 나옴. 내 team 정보는 update대상 pawn과 시전자 team정보가 다름으로 team정보 사용을 의미 없음.
        BUFF                = 3,    // *** RecoveryList의 caster_card_uid 정보는 시전자 uid가 아님.
        ITEM                = 4,    // *** RecoveryList의 caster_card_uid 정보는 시전자 uid가 아님.
        CARD                = 5     // *** RecoveryList의 caster_card_uid 정보는 시전자 uid가 아님.
    }
    public enum eRecoveryType
    {
        SKILL = 1,              // *** RecoveryList의 caster_card_uid 정보는 시전자의 uid이다. 내 team 정보는 update대상 pawn과 시전자 team정보가 다름으로 team정보 사용을 의미 없음.
        ACTIVATE_CLASS = 2,     // *** RecoveryList의 caster_card_uid 정보는 상대방이 cast_off를 사용했을 때 나의 uid가 나옴. 내 team 정보는 update대상 pawn과 시전자 team정보가 다름으로 team정보 사용을 의미 없음.
        BUFF = 3,               // *** RecoveryList의 caster_card_uid 정보는 시전자 uid가 아님.
        ITEM = 4,               // *** RecoveryList의 caster_card_uid 정보는 시전자 uid가 아님.
        CARD = 5                // *** RecoveryList의 caster_card_uid 정보는 시전자 uid가 아님.
    }
    /// <summary>
    /// error_id defaults to -1, so a reply without an id skips the positive-id handling in
    /// OnErrorMessage. seq_num and team identify the request that failed.
    /// </summary>
    public class PacketErrorMessage
    {
        public int      seq_num     = 0;
        public int      error_id    = -1;
        public string   msg         = string.Empty;
        public int      team        = -1;
    }
    #region // PacketEnd
    [Serializable]
    public class PacketEndSingleBattle
    {
        /// <summary>
        /// IsClear treats any value of 1 or more as a clear.
        /// </summary>
        public int clear_flag               = 0;       // *** 0:fail, 1:clear
        public int next_single_tid          = 0;
        public int soul_gold                = 0;
        public int soul_stone               = 0;
        public Net.CardData card0           = null;
        public Net.CardData card1           = null;
        public Net.CardData card2           = null;
        public int award0_count             = 0;
        public int award1_count             = 0;
        public int award2_count             = 0;
        public int add_exp                  = 0;
        public int exp                      = 0;
        public Dictionary<int, Net.QuestData> update_quest = null;
        public int win_type                 = 0;

        public bool IsClear()
        {
            return (clear_flag >= 1) ? true : false;
        }
    }

    [Serializable]
    public class PacketEndBattle
    {
        public int              win_team                        = 0;       //	승패 결과. 1혹은 2	
        public string my_replay_url = string.Empty;
        public string opponent_replay_url = string.Empty;
        public int total_time = 0;

        public int add_item_soul_gold                           = 0;
        public int add_soul_stone = 0;
        public int award_soul_gold = 0; // 퀘스트 골드
        public List<Net.ItemData> add_items                     = null;
        public List<Net.SpecialItemData> new_special_items      = null;
        public int add_soul_time_min                            = 0;   // 배틀에서 획득한 soul_time
        public int soul_time_base                               = 0; 
        public int soul_time_extra                              = 0;
        public Dictionary<int, Net.QuestData> update_quest      = null;

        public int clan_uid                                     = 0;           // *** 연습 상대일 경우 clan_uid = 0;
        public int add_exp                                      = 0;
        public int exp                                          = 0;
        public int win_type                                     = 0;
        public int winning_streak                               = 0;
        public int arena_ticket_win                             = 0;
        public int mmr                                          = 0;
        public int view_mmr                                     = 0;
        public int ladder_grade                                 = 0;
        public float hottime_value                              = 0.0f;

        /// <summary>
        /// These counts default to -1 rather than 0.
        /// </summary>
        public int battle_win_count                             = -1;
        public int arena_win_count                              = -1;
        public int daily_battle_win_count                       = -1;
    }
    #endregion
    #region // Watch List
    [Serializable]
    public class PacketWatcherList
    {
        [Serializable]
        public class Reply
        {
            /// <summary>
            /// Reads exactly four positional arguments in order: team 1's list, team 1's drop-box
            /// count, team 2's list, team 2's drop-box count. Fewer than four arguments throw.
            /// </summary>
            public static Reply Create(params object[] args)
            {
                var reply = new Reply();
                var num   = 0;

                reply.team_1_watcher_list   = args[num++].ToString();
                reply.team_1_gain_drop_box  = Util.ConvertToInt32(args[num++]);
                reply.team_2_watcher_list   = args[num++].ToString();
                reply.team_2_gain_drop_box  = Util.ConvertToInt32(args[num++]);

                return reply;
            }

            public string[] GetTeam_1_WatcherList()
            {
                return SplitWatcherList(team_1_watcher_list);
            }

            public string[] GetTeam_2_WatcherList()
            {
                return SplitWatcherList(team_2_watcher_list);
            }
            /// <summary>
            /// Splits on '|': "a|b" gives ["a", "b"], and a null or empty list gives an empty
            /// array.
            /// </summary>
            private static string[] SplitWatcherList(string watcherList)
            {
                if (string.IsNullOrEmpty(watcherList))
                {
                    return new string[0];
                }

                return watcherList.Split(new char[] { '|' });
            }

            public string   team_1_watcher_list	    = string.Empty;
            public int      team_1_gain_drop_box    = 0;
            public string   team_2_watcher_list	    = string.Empty;
            public int      team_2_gain_drop_box    = 0;
        }
    }
    #endregion
    #endregion
    #region // ack packet(server -> client)
    // *** Move & UseCard & Attack(server -> client)
    [Serializable]
    public class AttackAck
    {
        public ulong        attacker_card_uid   = 0;
        public int          damage              = 0;
        public int          target_hp           = 0;
        public ulong        target_card_uid     = 0;

        public bool         critical            = false;
        public bool         strong              = false;
        public int          attacker_card_tid   = 0;
        public int          buff_tid            = 0;
        public List<int>    skills              = new List<int>();
    }

    [Serializable]
    public class AddResource
    {
        public int x = 0;
        public int z = 0;
        public int count = 0;
        public int team = 0;
    }

    [Serializable]
    public class RecoveryList
    {
        public int              recovery_type           = 0;
        public ulong            caster_card_uid	        = 0;
        public int              skill_tid               = 0;
        public List<RecoveryData> recovery_list         = new List<RecoveryData>();
    }

    [Serializable]
    public class RecoveryData
    {
        public ulong recovery_card_uid           = 0;
        public int  recovery_soldier_count      = 0;
        public int  target_hp                   = 0;
    }

    // *** skill, Buff, TileBuff, Ability(server -> client)
    [Serializable]
    public class Skills
    {
        public ulong    card_uid    = 0;
        public int      skill_tid   = 0;
    }

    [Serializable]
    public class Buff
    {
        public int      buff_uid        = 0;
        public int      buff_tid        = 0;
        public int      buff_count      = 0;
        public int      end_turn        = 0;
        public int      buff_add_skill  = 0;
        public int      buff_grade      = 0;
    }

    [Serializable]
    public class TileBuff
    {
        public int      buff_uid        = 0;
        public string   group_uid       = null;
        public int      x               = 0;
        public int      z               = 0;
        public int      owner_team      = 0;
        public int      buff_tid        = 0;
        public int      buff_count      = 0;
        public int      end_turn        = 0;
        public int      spell_power     = 0;
        public int      buff_grade      = 0;
    }

    [Serializable]
    public class DropItem
    {
        public int x            = 0;
        public int z            = 0;
        public int item_grade   = 0;
        public bool get_item    = false;
    }
    #endregion
    #region // etc..
    /// <summary>
    /// Normal path: None, then Connect right after Open(), then Connected once a login or reconnect
    /// packet is sent, then Authentic on the server's reply. Disconnect sets Disconnected_Force,
    /// and a close seen by OnDisconnected sets Disconnected. A lost link sets NeedReconnect, which
    /// Update turns into Reconnect and TryGetLastCID.
    /// </summary>
    public enum ClientState
    {
        None				=0,
        Connect				=1,
        Connected			=2,
        Authentic			=3,
        Disconnected		=4,
		Disconnected_Force	=5,	// 강제로 게임 종료 시킬 때 boot 화면이 안나오도록 예외 처리를 함.
        NeedReconnect		=6,
		TryReConnect		=7,	// disconnect 상태로 재접속 시도는 연타에 문제가 생김. 그것을 예방할 예외처리.
		TryGetLastCID		=8,	// 첫 번째 접속시 ReLogin인경우 단계.
    }
    #endregion
}

/*
 * Sends JSON requests to server endpoints for rankings, the alive heartbeat, profile changes,
 * friends and clans, and applies each reply to the local game data and UI. Every request is
 * serialized with SoulzJson and passed to Send, which runs as a coroutine on this MonoBehaviour
 * and hands the raw response string to a lambda. The lambda parses an ack and branches on
 * ERRORCODE: zero updates SoulzData and runs the caller's callback, and other codes usually go to
 * OnErrorHandler. AliveStateReq chains itself, sending the next heartbeat as soon as a reply
 * arrives, and the sendAliveReq flag allows only one heartbeat in flight. Many of the friend and
 * profile methods first check the active scene and return silently, without a callback, when it is
 * not allowed.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Linq;
using System.Security.Cryptography;

using UnityEngine;

using BestHTTP;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Edelweiss.Coroutine;


public partial class Net : MonoBehaviour
{
    /// <summary>
    /// The callback is optional and runs only when ERRORCODE is 0. On any other code the ack goes
    /// to OnErrorHandler and the callback is never called.
    /// </summary>
    public void GetRankTotalBackup(Action<GetRankTotalBackupAck> callback = null)
    {
        GetRankTotalReq data = new GetRankTotalReq();
        // The server receives the enum member's name as a string, produced by ToString, not its
        // numeric value.
        data.rank_name = RankName.Rank_mmr.ToString();

        string sendStr = SoulzJson.ToJson(data);
        // The lambda runs later, when the coroutine gets the response, so the rest of this method
        // returns before any of it executes.
        Util.StartSafeCoroutine(this, Send("auth/GetRankTotalBackup", sendStr, (result) =>
        {
            GetRankTotalBackupAck ack = SoulzJson.FromJson<GetRankTotalBackupAck>(result);

            if (ack.ERRORCODE == 0)
            {
                if (callback != null)
                    callback(ack);
            }
            else
            {
                // The caller gets no failure signal here: a non-zero code only reaches the shared
                // error handler.
                OnErrorHandler(ack);
            }
        }));
    }

	// 최초 진입 시, 초기화 해줌.
	// 종료 시, 통신을 종료할 때 호출.
	public void InitAlive()
	{
        // Clearing the flag lets the next AliveStateReq pass its duplicate guard. This matters if
        // an earlier request never got a reply, because the flag would otherwise stay set and
        // block every later heartbeat.
        sendAliveReq = false;
        // Resetting the state to None also clears ExpiredSession, which the response handler
        // checks to decide whether to stop.
        AliveManager.Instance.SetState(eAliveState.None);
	}

	/// <summary>
	/// Builds a heartbeat that describes the client's current mode and posts it to auth/Alive. Each
	/// successful reply immediately sends the next request, so the loop keeps going on its own
	/// after one call. The loop stops only on ExpiredSession or on login errors 400 to 402. On an
	/// "alive_fail" reply it is restarted after 5 seconds.
	/// </summary>
	public void AliveStateReq()
	{
		// 중복 요청 방지
        if (sendAliveReq)
            return;
        // The flag is set before the request is built and cleared first thing in the response
        // lambda. A reply that never arrives leaves it set, and then every later call returns
        // early until InitAlive runs.
        sendAliveReq = true;

		AliveReq data = new AliveReq();
		// The client version comes from the shared Net instance and is sent so the server can
		// compare it.
		data.version = Net.Instance.full_version;

        // 배틀 중
        if( BattlenetController.Instance != null && BattlenetController.Instance.isReplayBattleMode() )
        {
            // Replay is tested first, and on BattlenetController, which may be null. A replay
            // therefore reports "replay" even when a BattleNet connection also exists.
            data.battle_mode = "replay";
        }
        else if (BattleNet.Instance.IsConnected() && BattleNet.Instance.m_packet_start_battle != null)
        {
            // The checks are tried in order and the first true one wins. For example, an observer
            // of an arena match reports "observe", not "arena".
            if( BattleNet.Instance.IsObserver() )
            {
                data.battle_mode = "observe";
            }
            else if (BattleNet.Instance.IsArenaMode())
            {
                data.battle_mode = "arena";
            }
            else if (BattleNet.Instance.IsFreeBattleMode())
            {
                data.battle_mode = "free_battle";
            }
            else if (BattleNet.Instance.IsBattleMode())
            {
                data.battle_mode = "battle";
            }
            else if (BattleNet.Instance.IsSingleMode())
            {
                data.battle_mode = "single";
            }
            else
            {
                // This is reached when a battle is connected and started but none of the mode
                // predicates hold.
                data.battle_mode = "none";
            }

            if (BattleNet.Instance.m_packet_start_battle != null)
            {
                // The room id and team come from the start-battle packet. In the replay and lobby
                // cases these fields are not assigned here.
                data.battle_room_name = BattleNet.Instance.m_packet_start_battle.room_id;
                data.battle_team = BattleNet.Instance.m_packet_start_battle.my_team;
            }
            else
            {
                data.battle_room_name = string.Empty;
                data.battle_team = 0;
            }
        }
        else
        {
            // "lobby" covers every case that is neither a replay nor a connected battle with a
            // start packet.
            data.battle_mode = "lobby";
        }

        string sendStr = SoulzJson.ToJson(data);
        // The tick count is captured before sending so the reply handler can measure the round
        // trip. Ticks are 100-nanosecond units.
        long sendTick = DateTime.UtcNow.Ticks;

        Util.StartSafeCoroutine(this, Send("auth/Alive", sendStr, (result) =>
        {
            // Clearing the flag before any early return lets the recursive call below, and any
            // outside call, send again.
            sendAliveReq = false;

            // 응답 전 세션이 만료 됐다면
            if(AliveManager.Instance.GetState() == eAliveState.ExpiredSession)
            {
                // Once the session has expired, the reply is ignored and no next heartbeat is
                // sent, which ends the loop.
                return;
            }

            // A plain "alive_fail" string, not JSON, marks a failed exchange. The ack is not
            // parsed in that case.
            if ("alive_fail" == result)
            {
                // Invoke calls the method by its name string on this component, so renaming
                // AliveStateReq would silently break the 5-second retry.
                AliveManager.Instance.SetState(eAliveState.AliveFail);
                //  5 초후에 다시 Alive 멧세지를 보낸다
                this.Invoke("AliveStateReq", 5f);
            }
            else
            {
                GetAliveAck ack = SoulzJson.FromJson<GetAliveAck>(result);

                // 로그인 에러들
                if(ack.ERRORCODE == 400 || ack.ERRORCODE == 401 
                    || ack.ERRORCODE == 402)
                {
                    // Login errors are handed off and the method returns before the recursive call
                    // below, so the heartbeat loop stops here.
                    OnErrorHandler(ack);
                    return;
                }

                // The next heartbeat goes out before this reply is handled, so it is in flight
                // while the UI reacts. The state becomes AliveNormal only after that send.
                AliveStateReq();
                AliveManager.Instance.SetState(eAliveState.AliveNormal);

                // 공지 메세지(슬라이드)
                UIManager.Instance.gmsSystemMsg(ack.notice_obj);

                // Code 301 carries a friend request. It is the one code allowed past the tutorial
                // and challenge-replay gates below.
                bool isFriendMessageOnTutorialState = (ack.ERRORCODE == 301);
                // 튜토리얼 중에는 알림 처리를 하지 않는다.
                if (TutorialManager.Instance.IsPlaying() == true && isFriendMessageOnTutorialState == false)
                {
                    // During a tutorial every other code is dropped, including 0. Server time and
                    // last_alive_ack are then not updated for this reply.
                    return;
                }

                // 무료전테스트 모드 중이라면 알림 처리를 하지 않는다. 초대 수락 메시지만 처리한다.
                if (BattlenetController.Instance != null && BattleNet.Instance != null &&
                    BattleNet.Instance.m_packet_start_battle != null &&
                    GameUtil.IsChallengeRelpayType(BattleNet.Instance.GetChallengeTid()) == true && isFriendMessageOnTutorialState == false)
                {
                    // In a started battle whose challenge id is a challenge replay type, every
                    // code except 301 is dropped, as in the tutorial case.
                    return;
                }

                if( ack.ERRORCODE == 0 )
                {
                    DateTime now = DateTime.UtcNow;
                    // This measures the round trip from sendTick to the moment the reply is
                    // handled.
                    TimeSpan diff = TimeSpan.FromTicks(now.Ticks - sendTick);

                    // 네트워크 상황에 따라 serverTime 값이 유동적 일수 있다. 그래서 로그인 초반과 같이 네트워크 상황이 안정적이지 않을시 값 변경을 제한한다
                    if (diff.TotalMilliseconds < ack.alive_period + 1000 )
                        SoulzData.ServerTime = ack.server_time;

                    // 응답이 ok인 경우에만 받는다
                    last_alive_ack = ack;
                }
                // 이벤트 업데이트 갱신
                else if( ack.ERRORCODE == 300 )
                {
                    // Code 300 applies the same round-trip check as code 0 before trusting
                    // server_time.
                    if( TimeSpan.FromTicks(DateTime.UtcNow.Ticks - sendTick).TotalMilliseconds < ack.alive_period + 1000 )
                        SoulzData.ServerTime = ack.server_time;

                    // A 300 reply is also kept as the latest good ack, next to code 0.
                    last_alive_ack = ack;

                    // Reset notices are acted on only in the lobby. In any other scene the
                    // reset_types in this reply are ignored and not replayed later.
                    if( SoulzMain.GetActiveScene() == SceneName.lobby )
                    {
                        // Each entry is matched by exact string. Unknown types are skipped, and a
                        // repeated type triggers its reset again.
                        foreach (string type in ack.reset_types)
                        {
                            if (type == "daily_quest")
                            {
                                ResetQuestReq();
                            }
                            else if (type == "shop1")
                            {
                                // The item shop is re-fetched, and its notify mark is set only in
                                // the completion callback, after the update returns.
                                ReqUpdateShop(eMarketID.Item, false, false, 0f, () =>
                                {
                                    NotifyManager.Instance.SetNotify(eNotifyType.ItemShop);
                                });
                            }
                            else if (type == "shop4")
                            {
                                // Same as the item shop, but for the Temple market and its notify
                                // type.
                                ReqUpdateShop(eMarketID.Temple, false, false, 0f, () =>
                                {
                                    NotifyManager.Instance.SetNotify(eNotifyType.Temple);
                                });
                            }
                            else if (type == "clan_basic")
                            {
                                // Each clan reset type calls its own reset request; clan_request
                                // is handled the same way just below.
                                ClanResetBasic();
                            }
                            else if (type == "clan_request")
                            {
                                ClanResetRequest();
                            }
                        }
                    }
                }
                else if (ack.ERRORCODE == 301)
                {
                                                   // 로비 상태
                    if (SoulzMain.IsActiveScene(SceneName.lobby) == false)
                    {
                        // Friend request prompts are shown only in the lobby. In any other scene
                        // the request is dropped for this reply.
                        return;
                    }
                    
                    // The prompt text is table string 1000013371, formatted with the sender's
                    // nick.
                    string askStr = Util.Format(TableUtil.GetString(1000013371), ack.friend_nick);
                    // The popup result decides the action: ACCEPT sends an accept, and any other
                    // result only refreshes.
                    UIPopUp_AskPanel_FriendAdd.ShowUIHelper(askStr, (result_) =>
                    {
                        // 수락
                        if (result_ == UIPopUp_AskPanel_FriendAdd.eResult.ACCEPT)
                        {
                                              // 필요에 따라 친구 추가 신청 패킷 보내기.
                                              if ( UIManager.Instance.IsActiveUI<UIFriendPanelNew2>() == true && UIManager.Instance.GetUI_N<UIFriendPanelNew2>() != null )
                            {
                                // When the friend panel is open, the panel sends the accept itself
                                // so that its own list handling runs.
                                UIManager.Instance.GetUI_N<UIFriendPanelNew2>().FriendAcceptReq(ack.friend_uid);
                            }
                            else
                            {
                                      // AcceptFriend returns early outside the lobby and battleNet
                                      // scenes, so this callback may never run.
                                      Net.Instance.AcceptFriend(ack.friend_uid, (((bool success, Net.UserData user) =>
                                                                                      {
                                                                                                            // UI 갱신 필요시에만 하도록
                                                                                                            if ( success == true )
                                                                                                            {
                                                                                                                // The notify mark and UI refresh happen only when
                                                                                                                // the accept succeeded.
                                                                                                                NotifyManager.Instance.SetNotify(eNotifyType.Friend);
                                                                                                                UIManager.Instance.ManagedRefresh();
                                                                                                            }
                                                                                      })));
                            }
                        }
                        // 거절및 강제로 취소
                        else if ( UIManager.Instance.IsActiveUI<UIFriendPanelNew2>() == true )
                        {
                            // On refusal or cancel, no request is sent from here. The UI is
                            // refreshed only if the friend panel is visible.
                            UIManager.Instance.ManagedRefresh();
                        }
                    });
                }
                else if (ack.ERRORCODE == 302)
                {
                    // Code 302 is an incoming free-battle invite. It is ignored while the local
                    // wait panel is visible.
                    UIBattleWaitPanel uiPanel = UIManager.Instance.GetUI_N<UIBattleWaitPanel>();
                    // UIBattleWaitPanel 이 활성화 상태면, 기존 로직대로 처리.
                    if (uiPanel != null && uiPanel.gameObject.activeSelf)
                    {
                        // 일단 기존처럼, return 만 처리!
                        return;
                    }
                    // UIBattleWaitPanel이 비활성이면
                    else
                    {
                        // BattleNet scene, battleNet일때는 아무것도 하지 않음
                        if( SoulzMain.GetActiveScene() == SceneName.battleNet && BattlenetController.Instance.isReplayBattleMode() == false )
                        {
                            // In the battleNet scene the invite is ignored unless the controller
                            // is in replay mode.
                            return;
                        }

                        if ( TutorialManager.Instance.IsPlaying() == true )
                        {
                            // Invites that arrive during a tutorial are dropped without a reply.
                            return;
                        }

                        // 튜토리얼, 첫 덱 선택이 완료되어, 무료 배틀 사용 가능한 상태인지 확인.
                        if ( TutorialManager.Instance.IsClearTutorial_FirstDeckSelect() == false )
                        {
                            //자동거절
                            Net.Instance.RefuseFreeBattle(ack.friend_uid);
                            // A player who has not finished the first-deck-select tutorial refuses
                            // the invite automatically and sees no prompt.
                            return;
                        }

                        
                        //패드와 상대방에게 초대와 수락에 대한 신청처리.
                        FreeBattleAck(ack.friend_uid);
                        
                        // The whole ack is passed to the ask panel, so the panel can read the
                        // sender from it.
                        UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_FreeBattle>(ack);
                        
                    }
                }
                else if (ack.ERRORCODE == 303)
                {
                    // 거절 메세지를 받으면 UIBattleWaitPanel 가 떠 있으면, 해당 UI를 숨기기 처리.
                    CancelInvokeUIBattleWaitPanel();
                }
                else if (ack.ERRORCODE == 306)
                {
                    if (BattleNet.Instance != null)
                    {
                        // For code 306 the battle logout packet is sent before disconnecting,
                        // because once the connection is dropped it can no longer be sent.
                        BattleNet.Instance.Send(BattleNetPacketSend.BattleLogout);
                        BattleNet.Instance.Disconnect();
                    }

                    // Table string 1200001008 is formatted with the friend's nick.
                    string msgStr = Util.Format(TableUtil.GetString(1200001008), ack.friend_nick);
                    UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, msgStr,
                        (UIPopUp_AskPanel_General.OnResult_Delegate) ((__ask_result) =>
                        {
                            // The free battle is cancelled only after the player dismisses the
                            // message.
                            UIManager.Instance.CancelFreeBattle();
                        }));
                }
                else if (ack.ERRORCODE == 304)
                {
                    // BattlenetScene 이면 해당 UI는 fade out
                    if(SoulzMain.GetActiveScene() == SceneName.battleNet)
                    {
                        // Code 304 is ignored entirely in the battleNet scene, before any UI is
                        // touched.
                        return;
                    }

                    // The invite prompt is hidden and the free-battle wait is stopped before the
                    // wait-panel check, so both happen even when the method returns just below.
                    UIManager.Instance.HideUI_N<UIPopUp_AskPanel_FreeBattle>();
                    UIManager.Instance.StopWaitFreeBattleAsk();

                    // UIBattleWaitPanel 가 떠 있으면, 안꺼지고 중지해야함
                    UIBattleWaitPanel uiWaitPanel = UIManager.Instance.GetUI_N<UIBattleWaitPanel>();
                    if (uiWaitPanel != null && uiWaitPanel.gameObject.activeSelf)
                    {
                        // A visible wait panel is left open; only the waiting was stopped above.
                        return;
                    }

                    // BattlenetScene 이면 해당 UI는 fade out
                    if (SoulzMain.GetActiveScene() == SceneName.battleNet && BattlenetController.Instance.isReplayBattleMode() == false )
                    {
                        return;
                    }

                    {
                        // 무료전 테스트가 떠있다면 제거
                        UIDeckPanel_New deckpanel = UIManager.Instance.GetUI_N<UIDeckPanel_New>();
                        // The deck panel is closed only when it exists and is in free-battle mode,
                        // and the lobby is told it was hidden.
                        if (deckpanel != null)
                        {
                            if (deckpanel.isFreeBattleMode() == true)
                            {
                                UIManager.Instance.HideUI_N<UIDeckPanel_New>();

                                LobbyController.Instance.OnHide_UIDeckPanel();
                            }
                        }
                    }

                    // 무료전 테스트까지 제거 한 후에 메시지 출력
                    if ( TutorialManager.Instance.IsClearTutorial_FirstDeckSelect() == true )
                    {
                        // The notice is shown only to players past the first-deck-select tutorial,
                        // after any free-battle deck panel is removed.
                        string msgStr = Util.Format(TableUtil.GetString(1200001007), ack.friend_nick);
                        UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, msgStr,
                        (UIPopUp_AskPanel_General.OnResult_Delegate)((__ask_result) =>
                        {
                        }));
                    }
                }
                else if (ack.ERRORCODE == 305)
                {
                    // Code 305 updates the connecting text on the wait panel, formatted with the
                    // friend's nick, and does nothing if that panel does not exist.
                    string msgStr = Util.Format(TableUtil.GetString(1200001010), ack.friend_nick);

                    UIBattleWaitPanel uiWaitPanel = UIManager.Instance.GetUI_N<UIBattleWaitPanel>();

                    if (uiWaitPanel != null)
                    {
                        uiWaitPanel.SetConnectingText(msgStr);
                    }
                }
                else if( ack.ERRORCODE == 310 )
                {
                    // Code 310 re-requests the clan info with an empty completion callback.
                    ClanChangeInfo(false, () =>
                    {
                    });
                }
                else if( ack.ERRORCODE == 311 )
                {
                    // Code 311 passes the message type to the system-message handler.
                    gmsSystemMsg(ack.msg_type);
                }
                else if( ack.ERRORCODE == 312 )
                {
                    // Code 312 passes the friend's room name on to the connected-battle handler.
                    aliveMessageConnectedBattle(ack.friend_room_name);
                }
                else if( ack.ERRORCODE == 313 )
                {
                    // Code 313 closes any open clan invite prompt before showing table string
                    // 1100004136.
                    UIManager.Instance.HideUI_N<UIPopUp_AskPanel_ClanInvite>();

                    UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, TableUtil.GetString(1100004136),
                        (UIPopUp_AskPanel_General.OnResult_Delegate)((__ask_result) =>
                        {
                            // Every local clan field is cleared, and the role is set to None, only
                            // after the player dismisses the message.
                            SoulzData.mainData.t_user.clan_uid = 0;
                            SoulzData.mainData.t_user.pre_clan_uid = 0;
                            SoulzData.mainData.t_user.invite_clan_uid = 0;
                            SoulzData.mainData.t_user.clan_name = string.Empty;
                            SoulzData.mainData.t_user.clan_role = (int)eClanRole.None;

                            UIManager.Instance.ManagedRefresh();
                        }));
                }
                else
                {
                // 처리할 에러 코드가 아니면 기본 처리 
                    OnErrorHandler(ack);
                }
            }
        }));
    }

	// 유저 정보 요청
	public void FindUser( string find_nick, Action<FindUserAck> callback )
	{
        // Outside the lobby and battleNet scenes the method returns without sending anything and
        // without calling back.
        if (SoulzMain.GetActiveScene() != SceneName.lobby
            && SoulzMain.GetActiveScene() != SceneName.battleNet)
        {
            return;
        }

        FindUserReq data = new FindUserReq();
		data.nick = find_nick;

		string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/FindUser", sendStr, (result) =>
        {
            FindUserAck ack = SoulzJson.FromJson<FindUserAck>(result);

			if (0 == ack.ERRORCODE)
			{
				// The callback is invoked without a null check, so callers must always pass one.
				callback(ack);
			}
			else
			{
				OnErrorHandler(ack);
			}
		}));
	}
    /// <summary>
    /// Sends an empty request. On success it stores the returned soul stone count and soul time
    /// base and extra, refreshes the UI, then runs the optional callback.
    /// </summary>
    public void RechargeSoulTime(Action callback)
    {
        RechargeSoulTimeReq data = new RechargeSoulTimeReq();

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/RechargeSoulTime", sendStr, (result) =>
        {
            RechargeSoulTimeAck ack = SoulzJson.FromJson<RechargeSoulTimeAck>(result);

            if (ack.ERRORCODE == 0)
            {
                SoulzData.SetSoulStone(ack.soul_stone);
                SoulzData.SetSoulTimeBase(ack.soul_time_base, ack.soul_time_extra);
                UIManager.Instance.ManagedRefresh();
                if (null != callback)
                    callback();
            }
            else
            {
                OnErrorHandler(ack);
            }
        }));
    }
    /// <summary>
    /// 랜덤전 신청을 거절하거나 시간이 만료되었을 때, UI를 닫도록 한다.
    /// </summary>
    public void CancelInvokeUIBattleWaitPanel()
    {
        // Used for codes 303 and similar cases to stop the wait panel's pending timeout. Nothing
        // happens if the panel does not exist.
        UIBattleWaitPanel uiPanel = UIManager.Instance.GetUI_N<UIBattleWaitPanel>();
        if (uiPanel != null)
        {
            // CancelInvoke works by method name, so this string must match the name the panel used
            // in its Invoke.
            uiPanel.CancelInvoke("noAckFreeBattle");
        }
    }

    /// <summary>
    /// The nick, change count and soul medal are all taken from the server's ack, not from the
    /// requested values. The callback is required and runs before the bottom panel and chat are
    /// updated.
    /// </summary>
    public void ChangeNick(string _nick, bool is_keep, Action callback)
    {
        if (SoulzMain.GetActiveScene() != SceneName.lobby
            && SoulzMain.GetActiveScene() != SceneName.battleNet)
        {
            return;
        }

        ChangeNickReq data = new ChangeNickReq();
        data.new_nick = _nick;
        data.is_keep = is_keep;

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/changeNick", sendStr, (result) =>
        {
            ChangeNickAck ack = SoulzJson.FromJson<ChangeNickAck>(result);

            if (0 == ack.ERRORCODE)
            {
                SoulzData.mainData.t_user.nick = ack.nick;
                SoulzData.mainData.t_user.nick_change_cnt = ack.nick_change_cnt;
                SoulzData.mainData.t_user.soul_medal = ack.soul_medal;

                callback();

                // The bottom panel and chat are each updated only when they exist; the chat logs
                // in again so it uses the new nick.
                UILobbyBottomPanel uiLobbyBottom = UIManager.Instance.GetUI_N<UILobbyBottomPanel>();
                if (uiLobbyBottom != null)
                    uiLobbyBottom.UpdateUI();

                UIPopUp_Chat uiChat = UIManager.Instance.GetUI_N<UIPopUp_Chat>();
                if (uiChat != null)
                {
                    uiChat.ReLogin();
                }
            }
            else
            {
                OnErrorHandler(ack);
            }
        }));
    }

    /// <summary>
    /// On success the selected emoticon stored is the server's value. The callback is required and
    /// runs after the UI refresh.
    /// </summary>
    public void ChangeEmoticon(int _selectID, Action callback)
    {
        if (SoulzMain.GetActiveScene() != SceneName.lobby
            && SoulzMain.GetActiveScene() != SceneName.battleNet)
        {
            return;
        }

        ChangeEmoticonReq data = new ChangeEmoticonReq();
        data.select_emoticon = _selectID;

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/changeEmoticon", sendStr, (result) =>
        {
            ChangeEmoticonAck ack = SoulzJson.FromJson<ChangeEmoticonAck>(result);

            if (ack.ERRORCODE == 0)
            {
                SoulzData.mainData.t_user.select_emoticon = ack.select_emoticon;
                UIManager.Instance.ManagedRefresh();
                callback();
            }
            else
            {
                OnErrorHandler(ack);
            }
        }));
    }

	/// <summary>
	/// 친구 검색 > 친구 신청
	/// </summary>
	public void AddFriend(ulong friend_uid, Action<bool, UserData> callback)
	{
        // A search by uid sends empty strings, so the request carries friend_uid and the nickname
        // comes from the server's reply.
        AddFriendProcess(friend_uid, string.Empty, string.Empty, callback);
    }

    /// <summary>
    /// 친구 요청. hivesdk 휘슬 친구검색을 통한 요청에 사용.
    /// </summary>
    public void AddFriend(string _vid, string _hiveVid, Action<bool, UserData> callback)
    {
        // The first string is sent to the server as the vid and the second is the nickname shown
        // in the confirmation. friend_uid is 0 here.
        AddFriendProcess(0, _vid, _hiveVid, callback);
    }

    /// <summary>
    /// Runs only in the lobby or battleNet scene. Any error stops a running tutorial before the
    /// shared error handler runs.
    /// </summary>
    private void AddFriendProcess(ulong _friend_uid, string _hiveVid, string _hiveNick, Action<bool, UserData> callback)
    {
        if (SoulzMain.GetActiveScene() != SceneName.lobby
            && SoulzMain.GetActiveScene() != SceneName.battleNet)
        {
            return;
        }
        // A non-empty vid takes precedence: friend_uid is then left unset, and the server looks
        // the friend up by vid.
        FriendReq data = new FriendReq();

        // 휘슬을 통해 얻은 friend_uid 는 빌드환경(did)에 따라 다른 값을 가지기 때문에, hive에서 얻은 vid값을 서버로 넘겨주는 처리가 필요함.
        if (false == string.IsNullOrEmpty(_hiveVid))
            data.vid = _hiveVid;
        else
            data.friend_uid = _friend_uid;

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/AddFriend", sendStr, (result) =>
        {
            FriendBaseAck ack = SoulzJson.FromJson<FriendBaseAck>(result);

            if (ack.ERRORCODE != 0)
            {
                // 에러 코드 내부에서 튜토리얼 여부에 따른 튜토리얼
                if (TutorialManager.Instance.IsPlaying())
                    TutorialManager.Instance.Stop();

                // On failure the caller's callback is not invoked.
                OnErrorHandler(ack);
                return;
            }

            // 튜토리얼
            if (ack.user_data == null)
            {
                // A successful reply without user data only stops a running tutorial. No message,
                // local add or callback follows.
                if (TutorialManager.Instance.IsPlaying())
                    TutorialManager.Instance.Stop();
            }
            else
            {
                // 친구 신청 보냄 출력 
                // 원래는 callback 이벤트를 받아서 처리.
                // 하지만, 친구 검색후, 친구 신청버튼 없에고, hivesdk 휘슬 친구 신청에서는 callback 이벤트가 동작하지 않는다.
                // 그래서 여기서 메세지 출력 처리.
                string nickname = _friend_uid > 0 ? ack.user_data.nick : _hiveNick;
                // The nickname comes from the server's user data when a uid was given, and from
                // the passed string otherwise. For example, with friend_uid 0 the second string of
                // the vid overload is shown.
                string text = Util.Format(TableUtil.GetString(1200001012), nickname);
                // The confirmation is always shown here, and a null result handler means
                // dismissing it does nothing more.
                UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, text, null);

                // The friend is added locally, and the friend notify mark is set only when the
                // friend panel is not already visible.
                SoulzData.AddFriend(ack.user_data);
                if( UIManager.Instance.IsActiveUI<UIFriendPanelNew2>() == false )
                    NotifyManager.Instance.SetNotify(eNotifyType.Friend);

                if (callback != null)
                    callback(true, ack.user_data);
            
                // This flag is raised after the callback, on every successful add that carries
                // user data.
                SoulzMain.Instance.m_pgsAddFriendNeed = true;
            }
        }));
    }

    /// <summary>
    /// Unlike the add, accept and delete calls, this one also runs in the login scene. On success
    /// the local request list is replaced wholesale.
    /// </summary>
    public void RequestFriendList(Action<GetRequestFriendListAck> callback)
    {
        if (SoulzMain.GetActiveScene() != SceneName.login
            && SoulzMain.GetActiveScene() != SceneName.lobby
            && SoulzMain.GetActiveScene() != SceneName.battleNet)
        {
            return;
        }
        FriendReq data = new FriendReq();

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/RequestFriendList", sendStr, (result) =>
        {
            GetRequestFriendListAck ack = SoulzJson.FromJson<GetRequestFriendListAck>(result);

            if (ack.ERRORCODE == 0)
            {
                SoulzData.friend_request_list = ack.request_list;
                
                if (callback != null)
                    callback(ack);
            }
            else
            {
                OnErrorHandler(ack);
            }
        }));
    }

    /// <summary>
    /// This is the only friend call here that also reports failure through its callback, with
    /// false, after the error handler runs.
    /// </summary>
    public void GetFriendList(Action<bool, GetFriendListAck> callback)
    {
        if (SoulzMain.GetActiveScene() != SceneName.login
            && SoulzMain.GetActiveScene() != SceneName.lobby
            && SoulzMain.GetActiveScene() != SceneName.battleNet)
        {
            return;
        }
        FriendReq data = new FriendReq();

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/GetFriendList", sendStr, (result) =>
        {
            GetFriendListAck ack = SoulzJson.FromJson<GetFriendListAck>(result);

            if (ack.ERRORCODE == 0)
            {
                // Comparing r to l sorts by mmr in descending order. For example, friends with mmr
                // 1200 and 1500 end up as 1500, 1200.
                ack.friend_list.Sort((UserData l, UserData r) =>
                {
                    return r.mmr.CompareTo(l.mmr);
                });
                SoulzData.friend_list = ack.friend_list;

                if (callback != null)
                    callback(true, ack);
            }
            else
            {
                OnErrorHandler(ack);
                if (callback != null)
                    callback(false, ack);
            }
        }));
    }

    /// <summary>
    /// The refresh and callback run on both success and failure. The callback's bool is true only
    /// for ERRORCODE 0.
    /// </summary>
    public void RefuseFriend(ulong friend_uid, Action<bool> callback)
    {
        if (SoulzMain.GetActiveScene() != SceneName.lobby
            && SoulzMain.GetActiveScene() != SceneName.battleNet)
        {
            return;
        }
        FriendReq data = new FriendReq();
        data.friend_uid = friend_uid;

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/RefuseFriend", sendStr, (result) =>
        {
            AckBase ack = SoulzJson.FromJson<AckBase>(result);

            if (ack.ERRORCODE != 0)
            {
                OnErrorHandler(ack);
            }    
            UIManager.Instance.ManagedRefresh();

            if (callback != null)
                callback(ack.ERRORCODE == 0);
        }));
    }

    /// <summary>
    /// On an error the callback is skipped, so when it does run its first argument is always true.
    /// </summary>
    public void AcceptFriend(ulong friend_uid, Action<bool, UserData> callback)
    {
        if (SoulzMain.GetActiveScene() != SceneName.lobby
            && SoulzMain.GetActiveScene() != SceneName.battleNet)
        {
            return;
        }
        FriendReq data = new FriendReq();
        data.friend_uid = friend_uid;

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/AcceptFriend", sendStr, (result) =>
        {

            FriendBaseAck ack = SoulzJson.FromJson<FriendBaseAck>(result);

            if (ack.ERRORCODE != 0)
            {
                OnErrorHandler(ack);
                return;
            }
            
            // The accepted friend from the ack is added to the local list before the callback
            // runs.
            SoulzData.AddFriend(ack.user_data);

            if (callback != null)
                callback((ack.ERRORCODE == 0), ack.user_data);
        }));
    }

    /// <summary>
    /// On success the uid is removed from the local friend data. On error neither the removal nor
    /// the callback happens.
    /// </summary>
    public void CancelFriend(ulong friend_uid, Action<bool> callback)
    {
        if (SoulzMain.GetActiveScene() != SceneName.lobby
            && SoulzMain.GetActiveScene() != SceneName.battleNet)
        {
            return;
        }
        FriendReq data = new FriendReq();
        data.friend_uid = friend_uid;

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/CancelFriend", sendStr, (result) =>
        {
            AckBase ack = SoulzJson.FromJson<AckBase>(result);

            if (ack.ERRORCODE != 0)
            {
                OnErrorHandler(ack);
                return;
            }
            SoulzData.DeleteFriend(friend_uid);

            if (callback != null)
                callback(ack.ERRORCODE == 0);
        }));
    }

    /// <summary>
    /// Code 164 still removes the friend locally before the error handler runs. Other errors leave
    /// local data unchanged, and no error calls back.
    /// </summary>
    public void DeleteFriend(ulong friend_uid, Action<bool> callback)
    {
        if (SoulzMain.GetActiveScene() != SceneName.lobby
            && SoulzMain.GetActiveScene() != SceneName.battleNet)
        {
            return;
        }
        FriendReq data = new FriendReq();
        data.friend_uid = friend_uid;

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/DeleteFriend", sendStr, (result) =>
        {
            AckBase ack = SoulzJson.FromJson<AckBase>(result);

            if (ack.ERRORCODE != 0)
            {
                if (ack.ERRORCODE == 164)
                {
                    SoulzData.DeleteFriend(friend_uid);
                }

                OnErrorHandler(ack);
                return;
            }
            SoulzData.DeleteFriend(friend_uid);

            if (callback != null)
                callback(ack.ERRORCODE == 0);
        }));
    }

    /// <summary>
    /// There is no scene gate. On success the user becomes SuperMaster of the new clan: the name
    /// comes from the argument, while the uid and soul gold come from the ack.
    /// </summary>
    public void ClanCreate(string _clan_name, int _join_type, int _req_point, int _flag, int _lang_code, string _description, Action _callback)
    {
        ClanCreateReq data = new ClanCreateReq();

        data.clan_name = _clan_name;
        data.join_type = _join_type;
        data.req_point = _req_point;
        data.flag = _flag;
        data.lang_code = _lang_code;
        data.description = _description;

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/clan/create", sendStr, (result) =>
        {
            ClanCreateAck ack = SoulzJson.FromJson<ClanCreateAck>(result);

            if (ack.ERRORCODE != 0)
            {
                OnErrorHandler(ack);
                return;
            }
            else
            {
                // 가입된 클랜 정보 세팅
                SoulzData.mainData.t_user.clan_uid = ack.clan_uid;
                SoulzData.mainData.t_user.clan_name = _clan_name;
                SoulzData.mainData.t_user.clan_role = (int)eClanRole.SuperMaster;
                SoulzData.SetSoulGold(ack.soul_gold);

                // Clearing pre_clan_uid drops any pending join request, because the user now
                // belongs to a clan.
                SoulzData.mainData.t_user.pre_clan_uid = 0;

                // 클랜 도감 카드는 삭제 
                List<KeyValuePair<ulong, CardData>> userCardlist = SoulzData.mainData.t_card.ToList().FindAll(x => x.Value.gid == 10);
                // Cards are removed while walking a list copied by ToList, not the collection
                // itself. Removing items during enumeration of the live collection would
                // invalidate it.
                foreach (var item in userCardlist.Iter())
                {
                    SoulzData.mainData.t_card.Remove(item.Key);
                }

                // 클랜 도감 카드를 추가 
                foreach( var card in ack.clan_cards.Iter() )
                {
                    // Each clan collection card from the ack is inserted under its own uid,
                    // replacing the gid 10 cards removed above.
                    SoulzData.mainData.t_card.Add(card.uid, card);
                }

                UIManager.Instance.ManagedRefresh();
                // The UI refresh runs before the clan panel is shown and before the tutorial check
                // for LobbyClanPanelFound.
                UIClanPanel.ShowUIHelper();

                // 튜토리얼 처리
                TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyClanPanelFound);

                if (_callback != null)
                    _callback();
            }
        }));
    }

    /// <summary>
    /// Clears the clan uid, name and role but keeps pre_clan_uid, then clears the clan panel's
    /// board and shows the panel again.
    /// </summary>
    public void ClanLeave(Action _callback)
    {
        ReqBase data = new ReqBase();

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/clan/leave", sendStr, (result) =>
        {
            AckBase ack = SoulzJson.FromJson<AckBase>(result);

            if (ack.ERRORCODE != 0)
            {
                OnErrorHandler(ack);
                return;
            }
            else
            {
                // 가입 클랜 정보 제거, 세부 정보인 pre_clan_uid 는 초기화 하지 않음.
                SoulzData.mainData.t_user.clan_uid = 0;
                SoulzData.mainData.t_user.clan_name = string.Empty;
                SoulzData.mainData.t_user.clan_role = (int)eClanRole.None;

                // The board is cleared on the existing clan panel before ShowUIHelper redisplays
                // it.
                UIManager.Instance.GetUI_N<UIClanPanel>().ClearBoard();

                UIClanPanel.ShowUIHelper();

                if (_callback != null)
                    _callback();
            }
        }));
    }

    /// <summary>
    /// The reply decides the path. pre_join means the join waits for approval and only pre_clan_uid
    /// is set. Otherwise the join is immediate.
    /// </summary>
    public void ClanJoin(int _clan_uid, string _clan_name, Action _callback)
    {
        ClanJoinReq data = new ClanJoinReq();

        data.clan_uid = _clan_uid;

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/clan/join", sendStr, (result) =>
        {
            ClanJoinAck ack = SoulzJson.FromJson<ClanJoinAck>(result);

            if (ack.ERRORCODE != 0)
            {
                OnErrorHandler(ack);
                return;
            }
            else
            {
                // 가입 형태가 '승인요청' 이라면
                if (ack.pre_join)
                {
                    // In the approval path, local state changes only after the player dismisses
                    // the popup.
                    UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, TableUtil.GetString(1100004050),
                        (UIPopUp_AskPanel_General.OnResult_Delegate)((__ask_result) =>
                        {
                            SoulzData.mainData.t_user.pre_clan_uid = _clan_uid;
                            UIManager.Instance.ManagedRefresh();

                            // After the pending join is recorded, the clan panel switches to its
                            // ClanWait tab.
                            UIManager.Instance.GetUI_N<UIClanPanel>().OnClick_TabNoClanBtn(UIClanPanel.eTabPageMain.ClanWait);

                            if (_callback != null)
                                _callback();
                        }));
                }
                else
                {
                    // 즉시 참가 처리
                    SoulzData.mainData.t_user.clan_uid = _clan_uid;
                    // Immediate join: the role starts at Apprentice and the clan name is the
                    // caller's argument, since the ack is not used for it.
                    SoulzData.mainData.t_user.pre_clan_uid = 0;
                    SoulzData.mainData.t_user.clan_name = _clan_name;
                    SoulzData.mainData.t_user.clan_role = (int)eClanRole.Apprentice;

                    // 클랜 도감 카드는 삭제 
                    List<KeyValuePair<ulong, CardData>> userCardlist = SoulzData.mainData.t_card.ToList().FindAll(x => x.Value.gid == 10);
                    // The clan collection cards are swapped the same way as in ClanCreate, using
                    // the copied list.
                    foreach (var item in userCardlist.Iter())
                    {
                        SoulzData.mainData.t_card.Remove(item.Key);
                    }

                    // 클랜 도감 카드를 추가 
                    foreach (var card in ack.clan_cards.Iter()) {
                        SoulzData.mainData.t_card.Add(card.uid, card);
                    }

                    // The clan panel is shown and the LobbyClanPanelJoin tutorial check runs
                    // before the callback.
                    UIClanPanel.ShowUIHelper();

                    // 튜토리얼 처리
                    TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyClanPanelJoin);

                    if (_callback != null)
                        _callback();
                }
            }
        }));
    }

    /// <summary>
    /// Any clan can be queried. The result is cached as myClanData only when the uid equals the
    /// user's own clan_uid.
    /// </summary>
    public void ClanInfo(int _clan_uid, Action<ClanInfoData> _callback)
    {
        ClanInfoReq data = new ClanInfoReq();
        data.clan_uid = _clan_uid;

        string sendStr = SoulzJson.ToJson(data);
        Util.StartSafeCoroutine(this, Send("auth/clan/info", sendStr, (result) =>
        {
            ClanInfoAck ack = SoulzJson.FromJson<ClanInfoAck>(result);

            if (ack.ERRORCODE == 0)
            {
                if (_clan_uid == SoulzData.mainData.t_user.clan_uid )
                {
                    SoulzData.myClanData = ack.clan;
                }
                
                if (_callback != null)
                {
                    // The callback receives only the clan data, and only on success.
                    _callback(ack.clan);
                }
            }
            else
            {
                OnErrorHandler(ack);
            }
        }));

    }

    /// <summary>
    /// Returns true when it set the clan notify mark, which happens only while the clan panel is
    /// not visible, and false otherwise.
    /// </summary>
    private bool TrySetClanNotify()
    {
        // 프로필창 UI가 없는 경우(클랜UI가 활성 상태가 아닐때) 마크를 붙혀준다.
        if ( UIManager.Instance.IsActiveUI<UIClanPanel>() == false )
        {
            NotifyManager.Instance.SetNotify(eNotifyType.Clan);
            return true;
        }

        return false;
    }
}

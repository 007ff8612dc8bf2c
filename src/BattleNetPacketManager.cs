/*
 * Receives battle replies from the server, queues them, and plays them back one at a time so that
 * board animations, UI and tutorials stay in server order. AddToPacketQueue wraps each reply and
 * starts the DispatchPacket coroutine when none is running; m_corutine holds that coroutine and is
 * null while idle. DispatchPacket either runs each packet's action list itself or hands the packet
 * to a dedicated coroutine for attacks, full-hand and full-board snapshots, and battle ends.
 * Stored challenge replays are fed through the same queue by InitReplayJson and
 * PlayReplayChallenge. The end-of-battle coroutines apply rewards to SoulzData, show result popups
 * and tutorials, and can chain single-mode series into the next challenge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Edelweiss.Coroutine;
using static Net;
using TBL;
using TBL.ChallengeTable;
using TBL.TutorialTable;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.Transports;
using BestHTTP;



public class BattleNetPacketManager : MonoBehaviour {
    /// <summary>
    /// Every action played during a live battle, in play order, as filtered by AddActionHistory. It
    /// is also pushed into the battle-history popup, and Init empties it.
    /// </summary>
    public List<ActionPacketBase> m_actionHistory = new List<ActionPacketBase>();
    
    /// <summary>
    /// Packets waiting to be played, oldest first. DispatchPacket dequeues from the front, while
    /// IsPacketProcessing looks at the back, which is the newest arrival.
    /// </summary>
    [SerializeField] private readonly Queue<BattleNetPacketWrapper> m_packetQueue = new Queue<BattleNetPacketWrapper>();
    /// <summary>
    /// True only while DispatchPacket is walking a YourTurn or OpponentTurn action list. It is set
    /// before the first action and cleared after the last one.
    /// </summary>
    private bool m_IsTurnStartProcessing;
    /// <summary>
    /// Set when an AllBoardUnit packet starts and cleared at the end of every dispatch iteration.
    /// While it is true, AddActionHistory drops actions, so a full board rebuild does not flood the
    /// history.
    /// </summary>
    private bool m_IsAllBoardUnitProcessing;
    
    /// <summary>
    /// While this is true in single mode, DispatchPacket waits before dequeuing the next packet.
    /// The dispatcher sets it itself after any packet that leaves a tutorial playing, and Init
    /// resets it to false.
    /// </summary>
    public bool m_pauseReplayChallenge;
    
    /// <summary>
    /// Counts coAllHand runs since the last Init. The intro and card-selection branches run only
    /// when the count is 1, so a second AllHand in the same battle goes straight to the HUD logic.
    /// </summary>
    public int m_onAllHandCount;
    /// <summary>
    /// Stored packet name and JSON pairs. InitReplayJson consumes them, feeding them into the
    /// queue, and then clears the list.
    /// </summary>
    public List<ReplayJson> m_ReplayJson = new List<ReplayJson>();

    /// <summary>
    /// Time.time when the latest AllHand was played. coEndSingleBattle subtracts it from the
    /// current time to report play time in whole seconds.
    /// </summary>
    private float m_playStartTime;
    
    /// <summary>
    /// Handle of the running DispatchPacket coroutine. DispatchPacket nulls it when the queue
    /// drains, but it exits early after an end packet without nulling it, which is why
    /// AddToPacketQueue also treats a finished handle as idle.
    /// </summary>
    private SafeCoroutine m_corutine;


    /// <summary>
    /// Resolves through BattleNet, so it is null whenever BattleNet.Instance is null, and it does
    /// not have to be this component.
    /// </summary>
    public static BattleNetPacketManager Instance => BattleNet.Instance == null ? null : BattleNet.Instance.m_packetManager;
    public bool IsTurnStartProcessing => m_IsTurnStartProcessing;
    public bool IsAllBoardUnitProcessing => m_IsAllBoardUnitProcessing;
    
    
    /// <summary>
    /// Both conditions are needed. A packet that has been dequeued but is still animating leaves
    /// the queue empty while the handle is still set, so this returns false until playback ends.
    /// </summary>
    public bool isEmptyPacketQueue() {
        return (m_packetQueue.Count == 0 && m_corutine == null);
    }
    
    /// <summary>
    /// Stops the dispatcher and drops every pending packet. Deactivating and reactivating the
    /// GameObject makes Unity stop all coroutines running on this object's behaviours, including
    /// action coroutines the dispatcher started without waiting for them, and leaves the object
    /// active and ready for new work.
    /// </summary>
    public void ClearPacketQueue() {
        Util.StopSafeCoroutine(this, m_corutine);
        m_corutine = null;
        m_packetQueue.Clear();

        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
    
    /// <summary>
    /// The args array must hold at least one element, because only args[0] is used and it is
    /// converted to its string form to build the wrapper. In live modes an AllHand first wipes the
    /// queue, so the full-hand snapshot is not played behind older packets. Replay modes keep the
    /// queue, because a replay holds its whole packet sequence.
    /// </summary>
    public void AddToPacketQueue(BattleNetPacketReply packet_type, params object[] args) {
        BattleNet.DebugPacket_Reply(packet_type.ToString(), args);

        if (packet_type == BattleNetPacketReply.AllHand) {
            if (BattleNet.Instance.GetBattleNetMode() != BattleNetMode.replay && BattleNet.Instance.GetBattleNetMode() != BattleNetMode.replay_challenge) {
                ClearPacketQueue();
            }
        }

        BattleNetPacketWrapper packet_wrapper = BattleNetPacketWrapper.Create(packet_type, args[0].ToString());
        m_packetQueue.Enqueue(packet_wrapper);

        // If a dispatcher is already running, the new packet is only enqueued. The running loop
        // re-checks Count after each packet, so it picks the new one up. Example: a Move arrives
        // during an Attack animation; it waits in the queue and plays next.
        if (m_corutine == null || m_corutine.HasFinished) {
            m_corutine = Util.StartSafeCoroutine(this, DispatchPacket());
        }
    }

    /// <summary>
    /// Records an action only in a live battle. Actions are dropped in replay-challenge mode,
    /// during an AllBoardUnit rebuild, and before the start-battle packet and flag are set. The
    /// history popup is created on first use, and InitOnce runs only on that creation.
    /// </summary>
    public void AddActionHistory(ActionPacketBase _action) {
        if (BattleNet.Instance.IsReplayChallengeMode()) {
            return;
        }
        else if (Instance.IsAllBoardUnitProcessing) {
            return;
        }
        else if (BattleNet.Instance.m_packet_start_battle == null || !BattleNet.Instance.m_IsStartBattle) {
            return;
        }
        
        m_actionHistory.Add(_action);
        
        UIPopUp_BattleHistory panel = UIManager.Instance.GetUI_N<UIPopUp_BattleHistory>();
        if (panel == null) {
            panel = UIManager.Instance.CreateUI<UIPopUp_BattleHistory>();
            panel.InitOnce();
        }
        panel.AddAction(_action);
    }

    /// <summary>
    /// Returns a separate queue built from the current contents, so later Enqueue and Dequeue calls
    /// on the live queue do not change the copy.
    /// </summary>
    public Queue<BattleNetPacketWrapper> CopyPacketQueue() {
        return new Queue<BattleNetPacketWrapper>(m_packetQueue);
    }

    /// <summary>
    /// Despite the name, this tests the most recently enqueued packet, not the one being played. It
    /// returns false on an empty queue. Example: with a queue of [Move, Attack], Attack gives true
    /// and Move gives false.
    /// </summary>
    public bool IsPacketProcessing(BattleNetPacketReply _type) {
        if (m_packetQueue == null || m_packetQueue.Count <= 0) {
            return false;
        }

        return (m_packetQueue.Last().packet_type == _type);
    }
    
    // 게임이 끝날 수 있는 상황인지 체크하자
    public bool HasEndPacket() {
        var backup = m_packetQueue.ToList();
        return (backup.Exists(x => x.packet_type == BattleNetPacketReply.EndBattle || x.packet_type == BattleNetPacketReply.EndSingleBattle));
    }
    



    /// <summary>
    /// Resets for a new battle. The dispatcher is stopped before the queue is cleared so it cannot
    /// dequeue mid-reset, and StopAllCoroutines also ends coroutines started on this behaviour.
    /// InitReplayJson runs last because it may refill the queue from stored replay entries.
    /// </summary>
    public void Init() {
        Util.StopSafeCoroutine(this, m_corutine);
        m_corutine = null;
        StopAllCoroutines();
        m_packetQueue.Clear();
        m_actionHistory.Clear();
        m_pauseReplayChallenge = false;
        m_onAllHandCount = 0;

        InitReplayJson();
    }
    
    /// <summary>
    /// Converts each stored entry's name into a BattleNetPacketReply, and skips entries that do not
    /// convert. ChangeHand entries bypass the queue and go straight to BattleNet.OnChangeHand.
    /// StartBattle entries are skipped, because PlayReplayChallenge reads that entry itself. Every
    /// other entry is queued in stored order, and the first one queued starts the dispatcher.
    /// </summary>
    public void InitReplayJson() {
        // 저장된 리플레이를 실행하자
        foreach (var replayJson in m_ReplayJson.Iter()) {
            string str = replayJson.packet;
            if (Util.StringToEnum<BattleNetPacketReply>(str) is BattleNetPacketReply packetType) {
                if (packetType == BattleNetPacketReply.ChangeHand) {
                    // The client handler is cleared first, so the replayed hand change is applied
                    // without triggering the client-side callback.
                    BattleNet.Instance.OnChangeHand_ClientHandler = null;
                    BattleNet.Instance.OnChangeHand(null, null, new object[] { replayJson.json });
                } 
                else if (packetType != BattleNetPacketReply.StartBattle) {
                    AddToPacketQueue(packetType, replayJson.json);
                }
            }
        }

        // Clearing the list keeps a later Init from replaying the same entries again. The two
        // controller flags are reset afterwards so that a retry starts with them false.
        m_ReplayJson.Clear();
        // 리트라이를 위해서 초기화
        BattlenetController.Instance.m_forcedQuitBattle = false;
        BattlenetController.Instance.m_skippedChallengeIntro = false;
    }
    
    /// <summary>
    /// Starts playback of a stored challenge. It prepares the AI orders, marks the battle as
    /// started, and loads the replay. It then builds both users from the replay's StartBattle JSON
    /// and resets the board and HUD. Finally, InitReplayJson queues the remaining packets.
    /// BattleNet.m_packet_start_battle must already exist, because its challenge_id is written
    /// before anything else.
    /// </summary>
    public void PlayReplayChallenge(int _challTid) {
        BattlenetController.Instance.InitAIOrders(_challTid);
        
        BattleNet.Instance.m_packet_start_battle.challenge_id = _challTid;
        BattleNet.Instance.m_IsStartBattle = true;
        
        m_ReplayJson = SoulzMain.Instance.LoadReplayChallenge(_challTid);

        // The stored replay is expected to contain a StartBattle entry. Its JSON supplies the
        // names, ids, grades and clan data for both users.
        var replayJson = m_ReplayJson.Find(x => (BattleNetPacketReply)Util.StringToEnum<BattleNetPacketReply>(x.packet) == BattleNetPacketReply.StartBattle);
        BattleNet.PacketStartBattle packet = SoulzJson.FromJson<BattleNet.PacketStartBattle>(replayJson.json);
        
        // 해당 리플레이 전투에 대한 로컬 유저 정보를 초기화 시키자
        Challenge tblChall = TBL.Container<ChallengeManager, Challenge, int>.GetData(_challTid);
        
        // In Basic mode, the opponent's name from the replay is replaced by a table string.
        if (tblChall != null && tblChall.ModeTypeToEnum() == eSingleModeType.Basic) {
            packet.opponent_user_name = TableUtil.GetString(1100000501);
        }
        
        // The local user gets true, 1 and the table's UserUnitUnion. The opponent below gets
        // false, 2 and ComUnitUnion. The remaining values come from the replay's StartBattle
        // packet.
        BattlenetController.Instance.m_myUser.Init(
            true, 
            packet.my_user_name, 
            packet.my_user_uid, 
            packet.my_team, 
            1,
            tblChall.UserUnitUnion, 
            packet.my_user_grade, 
            packet.my_ladder_grade, 
            packet.my_mmr, 
            packet.my_clan_name, 
            packet.my_clan_flag, 
            packet.my_selected_union_buff,
            packet.my_union_lv
            );
        BattlenetController.Instance.m_opponentUser.Init(
            false, 
            packet.opponent_user_name, 
            packet.opponent_user_uid, 
            packet.my_team == 1 ? 2 : 1, 
            2, 
            tblChall.ComUnitUnion, 
            packet.opponent_user_grade, 
            packet.opponent_ladder_grade, 
            packet.opponent_mmr,
            packet.opponent_clan_name, 
            packet.opponent_clan_flag, 
            packet.opponent_selected_union_buff,
            packet.opponent_union_lv
            );

        // Stops the old dispatcher and empties the queue before the board is cleared, so no
        // leftover packet animates onto the fresh board. The final InitReplayJson call refills the
        // queue and restarts dispatch.
        Util.StopSafeCoroutine(this, m_corutine);
        m_corutine = null;
        m_packetQueue.Clear();
        BoardManager.Instance.ReflashTeamColor();
        BoardManager.Instance.RotateOrb();
        BoardManager.Instance.ClearBoard();
        UIHudTextManager.Instance.ExplicitDestroy();
        UIManager.Instance.HideUI_N<UIBattleSkillGrid_A_New>();
        UIManager.Instance.HideUI_N<UIBattleSkillGrid_B_New>();

        BattlenetController.Instance.WorldManagerRotate();
        
        
        // These singletons are null-checked here, although BoardManager and UIHudTextManager were
        // already called above without a check.
        if (BoardManager.Instance != null) {
            BoardManager.Instance.SetActiveStatusBars(true);
        }

        if (UIHudTextManager.Instance != null) {
            UIHudTextManager.Instance.SetActiveTextManager(true);
        }

        InitReplayJson();
    }


    /// <summary>
    /// Main playback loop. For each packet it waits out a single-mode pause, dequeues, lets the
    /// tutorial react, and runs the packet by type. It then re-evaluates auras, advances the
    /// tutorial, refreshes the HUD and may pause again. It stops when the queue is empty and nulls
    /// m_corutine, or returns at once after an end packet.
    /// </summary>
    IEnumerator DispatchPacket() {
        BattlenetController battleController = BattlenetController.Instance;
        while (m_packetQueue.Count > 0) {
            // 챌린지리플레이일 경우, 패킷 처리를 중지
            while (BattleNet.Instance.IsSingleMode() && m_pauseReplayChallenge) {
                yield return null;
            }
            
            BattleNetPacketWrapper packet_wrapper = m_packetQueue.Dequeue();
            BattleNetPacketReply packet_type = packet_wrapper.packet_type;

            // The tutorial condition is checked twice for the same packet type: here, before the
            // packet plays, to report a successful command, and again after it plays, to advance
            // to the next clip.
            if (BattleNet.Instance.TutorialCondition_CanNextClip(packet_type)) {
                battleController.SuccessBattleCommand(packet_type);
            }


            // Turn actions run in list order and each is awaited, except damage, which is started
            // and left running. A turnStart action is followed by the controller's turn-end
            // process: true for OpponentTurn and false for YourTurn.
            if (packet_type == BattleNetPacketReply.YourTurn || packet_type == BattleNetPacketReply.OpponentTurn) {
                m_IsTurnStartProcessing = true;

                battleController.DeSelect();
                List<ActionPacketBase> action_list = packet_wrapper.action_list;
                foreach (var action in action_list.Iter()) {
                    AddActionHistory(action);

                    // damage는 단발성 이펙트에 쓰이고 있다. 그렇기 때문에 대기하지 않고 그냥 실행

                    if (action.GetActionType() == eActionPacketType.damage) {
                        Util.StartSafeCoroutine(this, action.coExcute());
                    }
                    else {
                        yield return Util.StartSafeCoroutine(this, action.coExcute());
                    }

                    if (action.GetActionType() == eActionPacketType.turnStart) {
                        if (packet_type == BattleNetPacketReply.YourTurn) {
                            yield return Util.StartSafeCoroutine(this, battleController.coTurnEndProcess(false));
                        }
                        else {
                            yield return Util.StartSafeCoroutine(this, battleController.coTurnEndProcess(true));
                        }
                    }
                } // 턴 액션목록

                m_IsTurnStartProcessing = false;
            }
            else if (packet_type == BattleNetPacketReply.UseMagicCard || packet_type == BattleNetPacketReply.UseCard ||
                packet_type == BattleNetPacketReply.Move || packet_type == BattleNetPacketReply.direction) {
                List<ActionPacketBase> action_list = packet_wrapper.action_list;

                for (int i = 0; i < action_list.Count; ++i) {
                    ActionPacketBase action_cur = action_list[i];
                    eActionPacketType nextActionType = eActionPacketType.none;
                    int nextIndex = i + 1;

                    if (nextIndex < action_list.Count) {
                        nextActionType = action_list[nextIndex].GetActionType();
                    }



                    AddActionHistory(action_cur);

                    // 연이은 데미지액션은 비동기로 받아야 하는데?
                    if (action_cur.GetActionType() == eActionPacketType.damage) {
                        // The as-cast assumes every damage-type action is an AP_damage, because
                        // attack_info is read from it without a null check.
                        AP_damage damage = action_cur as AP_damage;

                        if (nextActionType == eActionPacketType.damage || nextActionType == eActionPacketType.addUnitBuff ||
                            nextActionType == eActionPacketType.removeBuffs)
                        {
                            if (damage.attack_info.attacker_card_tid != 1024)
                            { 
                                Util.StartSafeCoroutine(this, action_cur.coExcute());
                                continue;
                            }
                        }
                    }

                    // 딜레이를 가지고 있거나 단발성 effect가 있는 경우, action은 동시에 시간으로 비동기 처리하자
                    if (action_cur.GetActionType() == eActionPacketType.damage) {
                        yield return Util.StartSafeCoroutine(this, action_cur.coExcute());
                    }
                    else if (action_cur.GetActionType() == eActionPacketType.addUnitBuff) {
                        Util.StartSafeCoroutine(this, action_cur.coExcute());
                    }
                    else if (action_cur.GetActionType() == eActionPacketType.removeBuffs) {
                        Util.StartSafeCoroutine(this, action_cur.coExcute());
                    }
                    else {
                        yield return Util.StartSafeCoroutine(this, action_cur.coExcute());
                    }
                } // 능력사용 액션목록
            }
            else if (packet_type == BattleNetPacketReply.Attack) {
                // definitive, normal 데미지액션은 모든래핑을 풀어서 순차연출을 해야 중복을 방지한다.
                List<ActionPacketBase> action_list = packet_wrapper.action_list;
                // The whole attack list is handed to coUnitAttack, which groups the damage actions
                // itself.
                yield return Util.StartSafeCoroutine(this, coUnitAttack(action_list));
            }
            else if (packet_type == BattleNetPacketReply.AllHand) {
                // AllHand and AllBoardUnit carry full snapshots, so they are parsed from the
                // wrapper's JSON rather than from an action list.
                BattleNet.PacketAllHand packet = SoulzJson.FromJson<BattleNet.PacketAllHand>(packet_wrapper.json);
                yield return Util.StartSafeCoroutine(this, coAllHand(packet));
            }
            else if (packet_type == BattleNetPacketReply.AllBoardUnit) {
                // Setting the flag before the rebuild keeps the rebuild's actions out of the
                // history. It is reset at the end of this iteration.
                m_IsAllBoardUnitProcessing = true;
                BattleNet.PacketAllBoardUnit packet = SoulzJson.FromJson<BattleNet.PacketAllBoardUnit>(packet_wrapper.json);
                yield return Util.StartSafeCoroutine(this, coAllBoardUnit(packet));
            }
            else if (packet_type == BattleNetPacketReply.EndBattle) {
                BattleNet.PacketEndBattle packet = SoulzJson.FromJson<BattleNet.PacketEndBattle>(packet_wrapper.json);
                yield return Util.StartSafeCoroutine(this, coEndBattle(packet));
                // Any packets still queued stay in the queue. m_corutine is left pointing at a
                // finished coroutine, and AddToPacketQueue's HasFinished check lets a later packet
                // start a new dispatcher.
                yield break; // no packet after endbattle
            }
            else if (packet_type == BattleNetPacketReply.EndSingleBattle) {
                BattleNet.PacketEndSingleBattle packet = SoulzJson.FromJson<BattleNet.PacketEndSingleBattle>(packet_wrapper.json);
                yield return Util.StartSafeCoroutine(this, coEndSingleBattle(packet));
                yield break; // no packet after endbattle
            }
            else if (packet_type == BattleNetPacketReply.UserLeave) {
                // For UserLeave the JSON payload is the leaving user's uid as a number. The
                // notification is shown only if that uid matches a known user.
                ulong userGameUid = Util.ConvertToUInt64(packet_wrapper.json);
                BattlenetUser find_user = BattlenetController.Instance.FindUser_With_UserUid(userGameUid, false);
                if (find_user != null) {
                    string DISCONNECTED_CONTENT = TableUtil.GetString(1000000007);
                    UIPopup_Notify.ShowUIHelper(DISCONNECTED_CONTENT);
                }
            }
            else if (packet_type == BattleNetPacketReply.UseEmoticon) {
                // An emoticon packet's JSON is itself a single action, so it is parsed as one and
                // awaited like any other action.
                ActionPacketBase action = SoulzJson.FromJson_Action<ActionPacketBase>(packet_wrapper.json);
                yield return Util.StartSafeCoroutine(this, action.coExcute());
            }
            else if (packet_type == BattleNetPacketReply.UpdateHand) {
                // UpdateHand and UpdateUnit each apply their data through BattleNet, then hold the
                // queue for a fixed two seconds before the next packet.
                BattleNet.PacketUpdateHandAck ack = SoulzJson.FromJson<BattleNet.PacketUpdateHandAck>(packet_wrapper.json);
                BattleNet.Instance.OnUpdateHand(ack);
                yield return new WaitForSeconds(2f);
            }
            else if (packet_type == BattleNetPacketReply.UpdateUnit) {
                BattleNet.PacketUpdateUnitAck ack = SoulzJson.FromJson<BattleNet.PacketUpdateUnitAck>(packet_wrapper.json);
                CardData cadData = ack.update_unit;
                BattleNet.Instance.OnUpdateUnit(cadData);
                yield return new WaitForSeconds(2f);
            }


            // Auras are re-evaluated after every packet type. When a new aura appears, the queue
            // waits HeroSkillNotifyTime so its notice can be seen.
            bool newAura = BoardManager.Instance.UpdateAura();

            if (newAura) {
                yield return new WaitForSeconds(DefinePlayerParam.Instance.HeroSkillNotifyTime);
            }

            if (BattleNet.Instance.TutorialCondition_CanNextClip(packet_type)) {
                TutorialManager.Instance.PlayNextClip();
            }

            // The HUD is refreshed after every packet, but only if it exists.
            UIBattleHudNew hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
            if (hud != null) {
                hud.UpdateUI();
                hud.ChceckEnableTurn();
            }

            if (BattleNet.Instance.IsSingleMode() && TutorialManager.Instance.IsPlaying()) {
                // Pausing here makes the next loop iteration wait, so a tutorial clip that started
                // after this packet is not overrun by later packets.
                m_pauseReplayChallenge = true;
            }

            // Reset for every packet type, not only AllBoardUnit, so the flag never outlives the
            // iteration that set it.
            m_IsAllBoardUnitProcessing = false;
        }

        m_corutine = null;
    }
    
    /// <summary>
    /// Advances the tutorial once for each queued packet that meets the tutorial condition, so two
    /// matching packets advance it twice. The queue itself is not changed.
    /// </summary>
    public void CheckDirectionToTutorialPacket()
    {
        foreach(BattleNetPacketWrapper iter in m_packetQueue)
        {
            if (BattleNet.Instance.TutorialCondition_CanNextClip(iter.packet_type))
            {                
                TutorialManager.Instance.PlayNextClip();
            }
        }
    }

    
    /// <summary>
    /// Plays attack actions in groups. Damage-type actions start at once and are counted. Any other
    /// action is a barrier: it waits until every started damage has finished, plays the held
    /// removeBuffs actions one by one, then runs itself and resets both counters. Example: for
    /// [attackerDamage, defenderDamage, move], the start count reaches 2, and the move waits until
    /// the end count is 2.
    /// </summary>
    public IEnumerator coUnitAttack(List<ActionPacketBase> _actionList) {
        int actionStartCount = 0;
        int actionEndCount = 0;
        List<ActionPacketBase> tempList = new List<ActionPacketBase>();
        foreach (var action in _actionList.Iter()) {
            AddActionHistory(action);

            eActionPacketType actionType = action.GetActionType();
            
            if (actionType == eActionPacketType.attackerDamage || actionType == eActionPacketType.defenderDamage || actionType == eActionPacketType.damage) {
                // The end count only rises when the wrapped coExcute completes, so the barrier
                // loops below wait for the real end of each damage animation.
                Util.StartSafeCoroutine(this, coEndChackAction(action, () => { actionEndCount++; }));
                actionStartCount++;
            }
            // skill_tid = 70 범위권 표식 제거는 따로 모아두었다가 잠시 대기하여 차례로 연출되도록 한다.
            else if (actionType == eActionPacketType.removeBuffs && ((AP_removeBuffs)action).skill_tid == 70) {
                tempList.Add(action);
            }
            else {
                // Damage action은 기다리지 않고 다음 처리를 한다.
                // 그 외의 action들은 대기 한다.
                while (actionEndCount < actionStartCount) {
                    yield return null;
                }

                foreach (var temp in tempList) {
                    yield return Util.StartSafeCoroutine(this, temp.coExcute());
                }
                tempList.Clear();
                
                yield return Util.StartSafeCoroutine(this, action.coExcute());

                // Both counters are reset only after the barrier loop has made them equal, so the
                // next group starts counting from zero.
                actionStartCount = 0;
                actionEndCount = 0;
            }
        }


        // Final flush, so trailing damages and held removeBuffs actions finish before the Attack
        // packet counts as done.
        while (actionEndCount < actionStartCount) {
            yield return null;
        }
        
        foreach (var temp in tempList) {
            yield return Util.StartSafeCoroutine(this, temp.coExcute());
        }
        tempList.Clear();
    }
    
    /// <summary>
    /// Runs the action to completion, then calls the callback. The callback is never called if the
    /// action's coroutine is stopped before it ends.
    /// </summary>
    public IEnumerator coEndChackAction(ActionPacketBase _action, Action _endEvent) {
        yield return Util.StartSafeCoroutine(this, _action.coExcute());
        _endEvent();
    }

    /// <summary>
    /// Applies a full-hand snapshot. It copies points, hand, next card and deck count into the
    /// users and BattleNet, and hides any start screens. An intro is chosen only on the first
    /// AllHand since Init. The function then sets the turn number, the tutorial-end button and the
    /// gold display. It ends with mulligan handling at turn 0, or by going straight to the HUD.
    /// </summary>
    IEnumerator coAllHand(BattleNet.PacketAllHand _allHand) {
        m_onAllHandCount++;


        if (BoardManager.Instance != null) {
            BoardManager.Instance.StopWinEffect();
        }

        // This timestamp is the start point for the play time that coEndSingleBattle reports.
        m_playStartTime = Time.time;
        BattlenetController.Instance.m_RepliedAllHand = true;

        BattlenetUser my_user = BattlenetController.Instance.m_myUser;
        BattlenetUser opponent_user = BattlenetController.Instance.m_opponentUser;
        my_user.Point = _allHand.my_point;
        opponent_user.Point = _allHand.opponent_point;

        BattleNet.Instance.hand = _allHand.hands;
        BattleNet.Instance.nextCard = _allHand.next_card;

        my_user.DeckCount = _allHand.my_deck_count;

        // 로딩씬을 제외하고 시작 최상위 UI들 제거
        UIManager.Instance.HideUI_N<UIBattleStart>();
        UIManager.Instance.HideUI_N<UIBattleStart_Arena>();
        UIManager.Instance.HideUI_N<UIBattleTurnoverNew>();
        UIManager.Instance.HideUI_N<UIBattleTutorialStart>();
        UIManager.Instance.HideUI_N<UIBattleChallengeStart>();
        
        
        // 첫 턴 혹은 재시작시에만 카드를 고른다.
        if (BattleNet.Instance.IsObserver() || m_onAllHandCount > 1) {}
        else if (BattleNet.Instance.m_reconnectReq) {
            if (_allHand.turn_count > 0) {
                UIManager.Instance.HideUI_N<UIBattleCardSelectNew>();
                UIBattleHudNew.ShowUIHelper();
            }
        }
        else {
            Challenge tblChall = TBL.Container<ChallengeManager, Challenge, int>.GetData(BattleNet.Instance.GetChallengeTid());
            // Challenge types 3 and 4 show no intro screen.
            if (tblChall != null && (tblChall.ChallengeType == 3 || tblChall.ChallengeType == 4)) { }
            else if (tblChall != null && BattleNet.Instance.IsSingleMode() && tblChall.ModeTypeToEnum() == eSingleModeType.Basic) {
                // The Basic tutorial intro is shown only on the first AllHand. The hide call below
                // runs in either case.
                if (m_onAllHandCount == 1) {
                    UIBattleTutorialStart.ShowUIHelper(tblChall);
                    yield return new WaitForSeconds(TableUtil.DefineDuration.UIBattleStart_Duration);
                }
                
                UIManager.Instance.HideUI_N<UIBattleTutorialStart>();
            } 
            else if (tblChall != null && BattleNet.Instance.IsSingleMode() && tblChall.ModeTypeToEnum() == eSingleModeType.Challenge) {
                UIBattleChallengeStart.ShowUIHelper(tblChall);
                yield return new WaitForSeconds(TableUtil.DefineDuration.UIBattleStart_Duration);
                UIManager.Instance.HideUI_N<UIBattleChallengeStart>();
            }
            else {
                // In multiplayer modes the start screen is shown only at turn 0, and only if card
                // selection is not already open. Otherwise it is hidden at once.
                if (_allHand.turn_count <= 0) {
                    if (!UIManager.Instance.IsActiveUI<UIBattleCardSelectNew>()) {
                        if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.arena) {
                            UIBattleStart_Arena.ShowUIHelper(my_user, opponent_user);
                        }
                        else {
                            UIBattleStart.ShowUIHelper(my_user, opponent_user);
                        }
                            
                        yield return new WaitForSeconds(TableUtil.DefineDuration.UIBattleStart_Duration);
                    }
                    UIManager.Instance.HideUI_N<UIBattleStart>();
                    UIManager.Instance.HideUI_N<UIBattleStart_Arena>();
                }
            }
        }

        // Hud 표시
        BattlenetController.Instance.SetTurnNumber(_allHand.turn_count);

        // The camera is reset only once play is past turn 0.
        if (_allHand.turn_count > 0) {
            // 첫 territory 배치 명령을 위해 카메라 이펙트가 나오는 동안 시간을 지연시킨다.
            BattlenetController.Instance.CameraRootReset();
        }


        // 튜토리얼 AI종료버튼 Hud 표시
        if (GameUtil.NeedTutorialEndButton(BattleNet.Instance.GetChallengeTid())) {
            UITutorialEnd.ShowUIHelper();
            // The HUD is expected to exist here, because GetUI_N's result is used without a null
            // check on these lines.
            UIManager.Instance.GetUI_N<UIBattleHudNew>().SetActiveFoldBtn(false);
        }
        else {
            UIManager.Instance.GetUI_N<UIBattleHudNew>().SetActiveFoldBtn(true);
        }
        
        // 상위 UI 갱신
        UIManager.Instance.GetUI_N<UIBattleHudNew>().SetGainGold(_allHand.my_gain_glod);





        
        // Mulligan handling runs only at turn 0 and only after the start-battle flag is set.
        // Observers skip it.
        if (_allHand.turn_count == 0 && BattleNet.Instance.m_IsStartBattle) {
            // 게임 시작시 카드를 선택 하거나 카드 교체 한다.
            if (!BattleNet.Instance.IsObserver()) {
                
                switch (BattleNet.Instance.GetBattleNetMode()) {
                    case BattleNetMode.arena:
                        // Arena mode shows no selection UI. It sends a change-hand request with
                        // all-zero arguments and a null callback straight away.
                        BattleNet.Instance.ChangeHandReq(0, 0, 0, 0, 0, 0, null);
                        break;
                    
                    case BattleNetMode.free_battle:
                    case BattleNetMode.battle: {
                        if (!UIManager.Instance.IsActiveUI<UIBattleCardSelectNew>()) {
                            UIBattleCardSelectNew.ShowUIHelper(BattleNet.Instance.hand, _allHand.mulligan_end_time);
                        }

                        UIBattleCardSelectNew panel = UIManager.Instance.GetUI_N<UIBattleCardSelectNew>();
                        // Waits every frame with no timeout of its own; mulligan_end_time is
                        // passed to the panel. The next packet cannot be dispatched until the
                        // selection completes.
                        while (!panel.IsCompleteSelect()) {
                            yield return null;
                        }

                        break;
                    }

                    case BattleNetMode.single:
                        // 멀리건 1이상 가능 하면 멀리건 처리해줌
                        int challengeTid = BattleNet.Instance.GetChallengeTid();
                        var tbl_chall = TBL.Container<ChallengeManager, Challenge, int>.GetData(challengeTid);

                        // In single mode the selection UI appears only when the challenge table
                        // allows a mulligan greater than 0. Otherwise the same all-zero
                        // change-hand request as arena is sent.
                        if (tbl_chall != null && tbl_chall.Muligan > 0) {
                            if (!UIManager.Instance.IsActiveUI<UIBattleCardSelectNew>()) {
                                UIBattleCardSelectNew.ShowUIHelper(BattleNet.Instance.hand, _allHand.mulligan_end_time);
                            }

                            UIBattleCardSelectNew panel = UIManager.Instance.GetUI_N<UIBattleCardSelectNew>();
                            while (!panel.IsCompleteSelect()) {
                                yield return null;
                            }
                        } else {
                            if (_allHand.turn_count == 0) {
                                BattleNet.Instance.ChangeHandReq(0, 0, 0, 0, 0, 0, null);
                            }
                        }

                        // 카드에서 카메라 돌리기
                        BattlenetController.Instance.CameraRootReset();
                        break;
                }
            }
            
        }
        else {
            // 월드ui 비활성화
            BattlenetController.Instance.GetWorldManager().SetActiveWorldCanvas(false);
            
            // 첫턴이 아니라면 카드 선택 스킵, 바로 허드
            if (_allHand.turn_count > 0) {
                UIBattleHudNew.ShowUIHelper();
            }
        }
    }


    /// <summary>
    /// Applies a full-board snapshot. It first waits for the intro-stage save when this is the
    /// first challenge. It then copies resource, hand, deck and item counts for both users and
    /// loads the pawns, waiting for that to finish. Only after that are tiles cleared and rebuilt
    /// from the regen, buff and drop-item data. The HUD timer is set last.
    /// </summary>
    private IEnumerator coAllBoardUnit(BattleNet.PacketAllBoardUnit _allBoard) {
        BattlenetController.Instance.DeSelect();

        int challengeTid = BattleNet.Instance.GetChallengeTid();
        if (TutorialManager.Instance.IsPlayFirstChallengeTid(challengeTid)) {
            bool isComplete = false;
            // The callback sets the flag whether the save succeeded or failed, so the loop below
            // always ends once the server replies.
            TutorialManager.Instance.SaveTutorialStep_IntroStage((__success) => { // 서버에 성공이던 실패던, 강제로 이 스텝으로 왔으니 단계별 튜토리얼은 더이상 필요 없으니 처리 완료 처리하자
                isComplete = true;
            });

            while (!isComplete) {
                yield return null;
            }
        }
        
        BattlenetController battleController = BattlenetController.Instance;

        BattlenetUser my_user = battleController.m_myUser;
        BattlenetUser opponent_user = battleController.m_opponentUser;
        my_user.ResCount = _allBoard.my_res_count;
        my_user.HandCount = _allBoard.my_hand_count;
        my_user.DeckCount = _allBoard.my_deck_count;
        my_user.GainItemCount = _allBoard.my_gain_item_count;
        opponent_user.ResCount = _allBoard.opponent_res_count;
        opponent_user.HandCount = _allBoard.opponent_hand_count;
        opponent_user.DeckCount = _allBoard.opponent_deck_count;
        opponent_user.GainItemCount = _allBoard.opponent_gain_item_count;

        // 첫 턴 이후에는 카드 선택 UI 를 없앤다.
        if (_allBoard.turn_count > 0) {
            UIManager.Instance.HideUI_N<UIBattleCardSelectNew>();
        }

        yield return Util.StartSafeCoroutine(this, BoardManager.Instance.coLoadPawnData(_allBoard.all_board));

        // Tiles are cleared only after the pawns load and before the regen, buff and item data are
        // applied, so tile state comes only from this packet.
        BoardManager.Instance.ClearTiles();

        // 리젠타일 정보 표시.
        if (_allBoard.regen_tiles != null) {
            foreach (var region_tile in _allBoard.regen_tiles) {
                Tile_N tile_cur = BoardManager.Instance.FindTile(region_tile.x, region_tile.z);
                // Regen entries whose coordinates match no tile are skipped.
                if (tile_cur != null) {
                    tile_cur.SetRegenTeam(region_tile.team, false);
                }
            }
        }
        
        BoardManager.Instance.SetTileBuffs(_allBoard.tile_buffs);
        
        // drop item list.
        foreach (var drop_item in _allBoard.drop_item_list.Iter()) {
            // Drops with a grade of 0 or less, or that were already picked up, get no item box.
            if (drop_item.item_grade <= 0) { continue;}
            if (drop_item.get_item) { continue; }

            Tile_N tile_cur = BoardManager.Instance.FindTile(drop_item.x, drop_item.z);
            // Unlike the regen loop, FindTile's result is used directly here, so every drop is
            // expected to sit on an existing tile.
            tile_cur.AddItemBox(drop_item.item_grade);
        }

        UIBattleHudNew hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
        // The HUD must exist here, since it is dereferenced without a check. m_turnPacketTime is
        // stamped with the moment this snapshot was applied.
        hud.m_turnPacketTime = Time.time;

        BattlenetController.Instance.SetGainItemCount(my_user.GainItemCount, true);
        BattlenetController.Instance.SetGainItemCount(opponent_user.GainItemCount, false);

        // At turn 0 the timer is given 0; after that it is given the packet's next_turn_time.
        if (_allBoard.turn_count == 0) {
            hud.SetTurnTimer(battleController.m_myUser.IsActiveTurn, 0);
        }
        else {
            hud.SetTurnTimer(battleController.m_myUser.IsActiveTurn, _allBoard.next_turn_time);
        }
    }

    /// <summary>
    /// Ends a battle. It stops tutorials, AI orders and the send queue, and hides the battle UI. It
    /// then plays a win effect that a tap can skip, and shows the victory or defeat popup, waiting
    /// until it closes. Outside replay and observer modes it then applies exp, gold, stones,
    /// counts, items, ladder, arena tickets and quests to SoulzData. Finally it either ends the
    /// replay or returns to the lobby when no trophies popup was opened.
    /// </summary>
    public IEnumerator coEndBattle(BattleNet.PacketEndBattle _packet) {
        TutorialManager.Instance.Stop();
        BattlenetController.Instance.HideGuideAll();
        BattlenetController.Instance.DequeueAiOrderAll();
        BattleNet.Instance.ClearSendQueue();
        BattlenetController.Instance.DeSelect();

        UIManager.Instance.HideUI_N<UIPopUp_BattleHistory>();
        UIManager.Instance.HideUI_N<UIBattleHudNew>();
        UIManager.Instance.HideUI_N<UIBattleTurnoverNew>();
        UIManager.Instance.HideUI_N<UIPopUp_QuitApp>();
            
        Time.timeScale = TableUtil.Define.TimeScaleBase;

        // A win_team of 0 or less skips both the win effect and the delay.
        if (_packet.win_team > 0) {
            BoardManager.Instance.PlayWinEffect(BattlenetController.Instance.IsLocalUser(_packet.win_team));
            // Example: with WinEffectDelayDuration 3, the loop waits up to three seconds, or
            // leaves on the first frame with a pointer press.
            float endTime = Time.time + TableUtil.Define.WinEffectDelayDuration;
            while (endTime > Time.time) {
                if (Util.GetPointDown()) { break; }
                yield return null;
            }
        }


        // showGrade is true only for a non-observer in battle mode.
        bool showGrade = false;

        if (BattleNet.Instance.GetBattleNetMode() != BattleNetMode.replay && 
            BattleNet.Instance.GetBattleNetMode() == BattleNetMode.battle && 
            !BattleNet.Instance.IsObserver()) {
            showGrade = true;
        }

        UIPopUp_BattleTrophiesBase trophies = null;
        // Read before mmr and ladder_grade are overwritten further down, so the popups can show
        // the before and after values.
        int preMMR = SoulzData.mainData.t_user.mmr;
        int preGrade = SoulzData.mainData.t_user.ladder_grade;
        
        if (BattlenetController.Instance.IsLocalUser(_packet.win_team)) {
            if (showGrade) {
                SoulzMain.Instance.m_lobbyStartShowRateLink = true;
            }
            UIBattleVictoryNew.ShowUIHelper(_packet.win_type, showGrade, preMMR, _packet.view_mmr, _packet.mmr, preGrade, _packet.ladder_grade, () => { });


            UIBattleVictoryNew resultPopup = UIManager.Instance.GetUI_N<UIBattleVictoryNew>();
            // Waits until the victory popup closes. If GetUI_N returned null, there is no wait.
            while (resultPopup != null && resultPopup.IsActiveUI()) {
                yield return null;
            }

            if (BattleNet.Instance.GetBattleNetMode() != BattleNetMode.replay && !BattleNet.Instance.IsObserver()) {
                if (_packet.soul_time_base > 0) {
                    SoulzData.SetSoulTimeBase(_packet.soul_time_base, _packet.soul_time_extra);
                }

                bool waitLevelUP = false;
                // Blocks until AddExp invokes its callback, so the trophies popup never opens
                // before exp handling has finished.
                SoulzData.AddExp(_packet.add_exp, () => {waitLevelUP = true;});
                while (!waitLevelUP) {
                    yield return null;
                }
                
                SoulzData.AddSoulGold(_packet.award_soul_gold);

                
                UIManager.Instance.ShowUI_N<UIPopUp_BattleTrophies_Win>(_packet);
                trophies = UIManager.Instance.GetUI_N<UIPopUp_BattleTrophies_Win>();
            }
        }
        else {
            // The defeat popup receives no view_mmr and no pre-grade, unlike the victory popup
            // above.
            UIBattleDefeatNew.ShowUIHelper(_packet.win_type, showGrade, preMMR, _packet.mmr, _packet.ladder_grade);


            UIBattleDefeatNew resultPopup = UIManager.Instance.GetUI_N<UIBattleDefeatNew>();
            while (resultPopup != null && resultPopup.IsActiveUI()) {
                yield return null;
            }

            if (BattleNet.Instance.GetBattleNetMode() != BattleNetMode.replay && !BattleNet.Instance.IsObserver()) {
                UIManager.Instance.ShowUI_N<UIPopUp_BattleTrophies_Lose>(_packet);
                trophies = UIManager.Instance.GetUI_N<UIPopUp_BattleTrophies_Lose>();
            }
        }

        // The winning streak is stored only for non-observers in battle mode.
        if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.battle && !BattleNet.Instance.IsObserver()) {
            SoulzData.mainData.t_user.winning_streak = _packet.winning_streak;
        }

        if (BattleNet.Instance.GetBattleNetMode() != BattleNetMode.replay && !BattleNet.Instance.IsObserver()) {
            SoulzData.AddSoulGold(_packet.add_item_soul_gold);
            SoulzData.AddSoulStone(_packet.add_soul_stone);

            if (_packet.soul_time_base > 0) {
                SoulzData.SetSoulTimeBase(_packet.soul_time_base, _packet.soul_time_extra);
            }
            
            // A negative count leaves the stored value untouched.
            if (_packet.battle_win_count >= 0) {
                SoulzData.mainData.t_user.battle_win_count = _packet.battle_win_count; // 최대치 제한 있으니까 설정
            }
            
            if (_packet.arena_win_count >= 0) {
                SoulzData.mainData.t_user.arena_win_count = _packet.arena_win_count; // 최대치 제한 있으니까 설정
            }
            
            if (_packet.daily_battle_win_count >= 0) {
                SoulzData.mainData.t_user.daily_battle_win_count = _packet.daily_battle_win_count; // 최대치 제한 있으니까 설정
            }
            
            SoulzData.IncItems(_packet.add_items);

            // The ladder values are replaced only when the packet's ladder_grade is positive.
            if (_packet.ladder_grade > 0) {
                SoulzData.mainData.t_user.mmr = _packet.mmr;
                SoulzData.mainData.t_user.ladder_grade = _packet.ladder_grade;
            }

            if (BattleNet.Instance.IsArenaMode()) {
                SoulzData.mainData.t_user.arena_ticket_win = _packet.arena_ticket_win;
            }

            SoulzData.UpdateQuest(_packet.update_quest);
            SoulzData.SetNewSpecialItems(_packet.new_special_items);

            UIManager.Instance.ManagedRefresh();
        }

        // Replays always end through EndReplay. Otherwise the lobby is entered directly only when
        // no trophies popup was opened, which covers observers and a null GetUI_N result.
        if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay) {
            BattlenetController.Instance.EndReplay();
        }
        else if (trophies == null) {
            BattlenetController.Instance.Disconnect_And_GoToLobby();
        }
    }

    /// <summary>
    /// Ends a single-mode battle. First it checks whether play continues: a replay of challenge
    /// type 3 or 4 restarts itself, and a next table entry with the same DisplayNum is chained
    /// into. If neither applies, it works out clear state and rewards, runs the pre- and post-end
    /// tutorials, win effect, result popup and win or fail tutorial, and then shows the award
    /// popups.
    /// </summary>
    private IEnumerator coEndSingleBattle(BattleNet.PacketEndSingleBattle packet) {
        UITutorialMulligan.ExplicitDestroy();
        BattleNet.Instance.ClearSendQueue();

        // 다음 싱글이 있는지?
        int currentChallengeTid = BattleNet.Instance.GetChallengeTid();
        var tblChallCurr = TBL.Container<ChallengeManager, Challenge, int>.GetData(currentChallengeTid);
        
        if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge) {
            // In replay-challenge mode, types 3 and 4 play the same challenge again after three
            // seconds.
            if (tblChallCurr.ChallengeType == 3 || tblChallCurr.ChallengeType == 4) {
                yield return new WaitForSeconds(3f);
                PlayReplayChallenge(currentChallengeTid);
                yield break;
            }
        }
        
        
        // Collects challenges with the same ChallengeType and ModeType, in table order. The
        // current challenge always matches its own filter, so it is in the list. Example: with
        // [A(Display 1), B(Display 1), C(Display 2)], A chains to B, while B and C fall through to
        // the final result.
        List<Challenge> challengeTbls =
            Container<ChallengeManager, Challenge, int>.list.FindAll(x => 
                x.ChallengeType == tblChallCurr.ChallengeType && x.ModeType == tblChallCurr.ModeType
                );
        int tblIndex = challengeTbls.FindIndex(x => x.ID == currentChallengeTid);
        int nextIndex = tblIndex + 1;

        Challenge tblChallNext = null;
        if (nextIndex < challengeTbls.Count) {
            tblChallNext = challengeTbls[nextIndex];
        }

        // 다음 챌린지가 있다
        if (tblChallNext != null && tblChallNext.DisplayNum == tblChallCurr.DisplayNum) {
            if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge) {
                yield return new WaitForSeconds(1f);
                PlayReplayChallenge(tblChallNext.ID);
                yield break;
            }
            else {
                // 싱글로 바로 가는 경우 오브젝트를 남기지 않고 리스타트 하자
                BattleNet.PacketStartBattle startBackup = BattleNet.Instance.m_packet_start_battle;

                BattleNet.Instance.Disconnect();
                yield return new WaitForSeconds(1f);
                BattleNet.Instance.ConnectSingle(0, tblChallNext.ID, (_server_error_code) => {
                    UILoadingPanel.HideUIHelper();

                    // 웨이팅창 없애기
                    UIManager.Instance.HideUI_N<UIBattleWaitPanel>();
                    UIManager.Instance.HideUI_N<UIChallengePanel>();
                });

                // 바로 StartBattle 처리해주자
                BattleNet.Instance.m_SocketManager.Socket.Off(BattleNetPacketReply.StartBattle.ToString());
                BattleNet.Instance.m_SocketManager.Socket
                    .On(BattleNetPacketReply.StartBattle.ToString(), (Socket sock, Packet __packet, object[] args) => {
                        BattlenetController.Instance.InitAIOrders(tblChallNext.ID);

                        BattleNet.Instance.m_packet_start_battle    = startBackup;
                        BattleNet.Instance.m_packet_start_battle.challenge_id = tblChallNext.ID;
                        BattleNet.Instance.m_IsStartBattle = true;

                        if (BoardManager.Instance != null) {
                            BoardManager.Instance.SetActiveStatusBars(true);
                        }

                        if (UIHudTextManager.Instance != null) {
                            UIHudTextManager.Instance.SetActiveTextManager(true);
                        }

                        BattleNet.Instance.AllHandReq();
                        BattleNet.Instance.AllBoardUnitReq();
                    });
            }

            // A chained round ends this coroutine here; everything below runs only when no further
            // round follows.
            yield break;
        }

        // ----------------------------------------------
        // 회차가 아니라 이제 정말로 끝이다.
        Time.timeScale = TableUtil.Define.TimeScaleBase;

        // 단발성 튜토리얼 종료 패널 끄기
        if (UIManager.Instance.GetUI_N<UITutorialEnd>() != null) {
            UIManager.Instance.HideUI_N<UITutorialEnd>();
        }

        // 클리어할 경우
        bool isClear = packet.IsClear();
        // lastClearedChallengeTid is read below, before any SetClearedChallengeTid call, so the
        // award popup gets the value from before this battle.
        bool isAlreadyClear = false; // 튜토리얼 1무의 경우에만 isClear는 참일 수 있지만, 최초 클리어가 아닐 수 있다.
        
        int lastClearedChallengeTid = SoulzData.GetClearedChallengeTid();

        EndSingleBattleData endSingleData = new EndSingleBattleData();

        // A Basic-mode clear records nothing here.
        if (isClear && tblChallCurr.ModeTypeToEnum() == eSingleModeType.Basic) {
            
        }
        // 도전 모드 막 클리어 했을 시에는 여기서 기본모드 클리어 처리
        else if (isClear && tblChallCurr.ModeTypeToEnum() == eSingleModeType.Challenge) {
            int playFirstChallengeTid = TutorialManager.Instance.GetPlayFirstChallengeTid();
            if (currentChallengeTid > playFirstChallengeTid) {
                if (packet.next_single_tid > 0) {
                    SoulzData.SetClearedChallengeTid(packet.next_single_tid);
                }
                else {
                    // 모드 그 자체를 클리어 한 케이스
                    isAlreadyClear = true;
                }

                if (BattleNet.Instance.GetBattleNetMode() != BattleNetMode.replay) {
                    endSingleData.update_quest = packet.update_quest;
                    endSingleData.soul_gold    = packet.soul_gold;
                    endSingleData.soul_stone   = packet.soul_stone;
                    endSingleData.card0        = packet.card0;
                    endSingleData.card1        = packet.card1;
                    endSingleData.card2        = packet.card2;
                    endSingleData.award0_count = packet.award0_count;
                    endSingleData.award1_count = packet.award1_count;
                    endSingleData.award2_count = packet.award2_count;
                    endSingleData.add_exp      = packet.add_exp;
                    endSingleData.exp          = packet.exp;
                }
            }
            else if (currentChallengeTid <= playFirstChallengeTid &&
                     SoulzData.mainData.t_user.single_tutorial_tid < tblChallCurr.DisplayNum) {
                // 1무 클리어
                isAlreadyClear = false;

                // 먼저 처리 해주자, 플레이 시간도 보내주자
                int play_time_sec = (int)(Time.time - m_playStartTime);
                bool completeWebEvent = false;
                Net.Instance.ClearChallengeSingle(tblChallCurr.DisplayNum, play_time_sec, packet.win_type,
                    (__success, __ack) => {
                        completeWebEvent = true;

                        if (__success) {
                            endSingleData.update_quest = __ack.update_quest;
                            endSingleData.soul_gold    = __ack.soul_gold;
                            endSingleData.soul_stone   = __ack.soul_stone;
                            endSingleData.card0        = __ack.card0;
                            endSingleData.card1        = __ack.card1;
                            endSingleData.card2        = __ack.card2;
                            endSingleData.award0_count = __ack.award0_count;
                            endSingleData.award1_count = __ack.award1_count;
                            endSingleData.award2_count = __ack.award2_count;
                            endSingleData.add_exp      = __ack.add_exp;
                            endSingleData.exp          = __ack.exp;

                            // 서버 저장 부분은 대략 0.5s 정도 들어간다. 그렇기에 결과창을 이걸 기다린 뒤 표시하자
                            SoulzData.SetClearedChallengeTid(__ack.single_tutorial_tid);
                        }
                    });

                // Waits for the reply whether it succeeded or not. On failure endSingleData keeps
                // its default values, so no rewards are listed later.
                while (!completeWebEvent) {
                    yield return null;
                }
            } else {
                isAlreadyClear = true;
            }
        }


        TutorialManager.Instance.Stop();
        BattlenetController.Instance.HideGuideAll();
        
        if (BattleNet.Instance.GetBattleNetMode() != BattleNetMode.replay) {
            BattlenetController.Instance.DequeueAiOrderAll(); // AI 중지
        }

        // 클리어 업적 처리
        if (BattleNet.Instance.GetBattleNetMode() != BattleNetMode.replay && Application.platform == RuntimePlatform.Android && !GooglePlayManager.getInstance().m_wasSignInWhenChallengeEnd) {
            // 최초에 챌린지 종료를 하고 TableLink 로딩 동안, 업적 처리를 못하고 있기 때문에, Async로 업적처리를 못하도록 WebLogin을 사전에 시도해주자.
            GooglePlayManager.getInstance().m_wasSignInWhenChallengeEnd = true;
            GooglePlayManager.getInstance().SignIn(__pgsLoginSuccess => {
                if (__pgsLoginSuccess == true) {
                    GooglePlayManager.getInstance().AchievementsUnlockChallenge(isClear, isAlreadyClear, tblChallCurr);
                }
            });
        }
        

        
        // 전투 종료 튜토리얼 시간
        int challengeTid = BattleNet.Instance.GetChallengeTid();
        
        ChallengeTrigger tblTutTrigger = null;
        tblTutTrigger = TBL.Container<ChallengeTriggerManager, ChallengeTrigger, int>.GetData(challengeTid);
        
        if (tblTutTrigger != null) {
            int tutGroupID = tblTutTrigger.Battle_End_Prev;

            // The pre-end tutorial group runs only when it is positive and the battle was not
            // force-quit. The loop below holds the coroutine until every tutorial clip has
            // finished.
            if (tutGroupID > 0 && BattlenetController.Instance.m_forcedQuitBattle == false) {
                if (TutorialManager.Instance.Init(tutGroupID, BattlenetController.OnTutorialAction)) {
                    TutorialManager.Instance.PlayNextClip();
                }
            }
        }

        while (TutorialManager.Instance.IsPlaying()) {
            yield return null;
        }

        //(로딩 씬으로 나가고 나서 시간을 주기 위해 잠깐 딜레이를 넣는다)
        if (BattleNet.Instance.IsSingleMode() && challengeTid == 30010) {
            yield return new WaitForSeconds(2f);
        }
        BattlenetController.Instance.DeSelect();

        UIManager.Instance.HideUI_N<UIPopUp_BattleHistory>();
        UIManager.Instance.HideUI_N<UIBattleHudNew>();
        UIManager.Instance.HideUI_N<UIBattleTurnoverNew>();
        
        // 승리 판단은 플레이어가 한다.
        BoardManager.Instance.PlayWinEffect(isClear);

        // 전투 종료 튜토리얼 시간
        tblTutTrigger = TBL.Container<ChallengeTriggerManager, ChallengeTrigger, int>.GetData(challengeTid);
        
        if (tblTutTrigger != null) {
            int tutGroupID = tblTutTrigger.Battle_End_Post;

            // The post-end tutorial starts one second after the win effect begins, under the same
            // positive-group and not-force-quit conditions.
            if (tutGroupID > 0 && BattlenetController.Instance.m_forcedQuitBattle == false) {
                yield return new WaitForSeconds(1f);
                
                if (TutorialManager.Instance.Init(tutGroupID, BattlenetController.OnTutorialAction)) {
                    TutorialManager.Instance.PlayNextClip();
                }
            }
        }

        while (TutorialManager.Instance.IsPlaying()) {
            yield return null;
        }

        // 승패 판단
        float endTime = Time.time + TableUtil.Define.WinEffectDelayDuration;
        while (endTime > Time.time) {
            if (Util.GetPointDown()) { break; }
            yield return null;
        }

        // Basic mode ends with the play-mode selection and skips the result popups and every
        // reward step below.
        if (tblChallCurr.ModeTypeToEnum() == eSingleModeType.Basic) {
            // 기본모드 결과창
            BattlenetController.Instance.PopupPlayModeSelect();
            yield break;
        }
        else {
            if (isClear == true) {
                //라자려스 튜토리얼 안에서 리트라이 한 경우는 승리 연출 중지
                if (BattlenetController.Instance.m_forcedQuitBattle == false && BattlenetController.Instance.m_skippedChallengeIntro == false) {
                    if (tblChallCurr.ModeTypeToEnum() == eSingleModeType.Basic && tblChallCurr.DisplayNum == 4 && TutorialManager.Instance.IsAlreadyPlayed_UIBattleVictoryNew()) { }
                    else {
                        UIBattleVictoryNew.ShowUIHelper(packet.win_type, false, 0, 0, 0, 0, 0, () => { });

                        yield return new WaitForSeconds(2f);
                        UIManager.Instance.HideUI_N<UIBattleVictoryNew>();
                    }
                }
            } else {
                UIBattleDefeatNew.ShowUIHelper(packet.win_type, false, 0, 0, 0);
                yield return new WaitForSeconds(2f);
                UIManager.Instance.HideUI_N<UIBattleDefeatNew>();
            }
        }

        // 승패 판단시 튜토리얼 시간
        if (BattlenetController.Instance.m_skippedChallengeIntro == false) {
            if (tblTutTrigger != null) {
                int tutGroupID = isClear ? tblTutTrigger.Battle_Win : tblTutTrigger.Battle_Fail;
                if (tutGroupID > 0) {
                    if (TutorialManager.Instance.Init(tutGroupID, BattlenetController.OnTutorialAction)) {
                        TutorialManager.Instance.PlayNextClip();
                    }
                }
            }

            while (TutorialManager.Instance.IsPlaying()) {
                yield return null;
            }
        }

        #region 결과표시
        bool waitLevelUP = false;
        // Exp is added even when nothing was copied, in which case add_exp is 0. The wait still
        // needs AddExp's callback.
        SoulzData.AddExp(endSingleData.add_exp, () => {waitLevelUP = true;});
        while (!waitLevelUP) {
            yield return null;
        }
        
        // Award Popup 띄우기. 추가
        // 최초 클리어 일때만. 재획득시 count 가 0으로 있음.
        if (isAlreadyClear == false) {
            if (isClear == true) {
                List<RewardData> rewards = new List<RewardData>();
                if (endSingleData.soul_gold > 0) {
                    rewards.Add(new RewardData(1, 4001, endSingleData.soul_gold,
                        SoulzData.mainData.t_user.soul_gold + endSingleData.soul_gold, null));
                }

                if (endSingleData.soul_stone > 0) {
                    rewards.Add(new RewardData(1, 4002, endSingleData.soul_stone,
                        SoulzData.mainData.t_user.soul_stone + endSingleData.soul_stone, null));
                }

                // Cards are listed only when present and not magic. Their totals are the piece
                // counts reported with the reward.
                if (endSingleData.card0 != null && !DefineValue.IsMagic(endSingleData.card0.tid)) {
                    rewards.Add(new RewardData(2, endSingleData.card0.tid, endSingleData.award0_count,
                        endSingleData.card0.piece_cnt, endSingleData.card0));
                }

                if (endSingleData.card1 != null && !DefineValue.IsMagic(endSingleData.card1.tid)) {
                    rewards.Add(new RewardData(2, endSingleData.card1.tid, endSingleData.award1_count,
                        endSingleData.card1.piece_cnt, endSingleData.card1));
                }

                if (endSingleData.card2 != null && !DefineValue.IsMagic(endSingleData.card2.tid)) {
                    rewards.Add(new RewardData(2, endSingleData.card2.tid, endSingleData.award2_count,
                        endSingleData.card2.piece_cnt, endSingleData.card2));
                }

                string strBoxTitle = TableUtil.GetString(1000010062);
                string strBoxDesc = Util.Format(TableUtil.GetString(1000010061), Container<ChallengeManager, Challenge, int>.map[challengeTid].DisplayNum);
                
                UIManager.Instance.ManagedRefresh();
                // Gold and stones are added to SoulzData only when the popup's callback fires, and
                // only in Challenge mode.
                UIPopUpAward_Small_New.ShowUIHelper(rewards, strBoxTitle, strBoxDesc, 0,
                    () => {
                        if (tblChallCurr.ModeTypeToEnum() == eSingleModeType.Challenge) {
                            SoulzData.AddSoulGold(endSingleData.soul_gold);
                            SoulzData.AddSoulStone(endSingleData.soul_stone);
                        }
                    });
            }
        }

        // Waits one frame before the common popup opens.
        yield return null;

        // 공통도전 팝업
        UIPopUp_ChallengeAward.ShowUIHelper(endSingleData, isAlreadyClear, isClear, lastClearedChallengeTid);

        // Cards, quests and special items are applied only in Challenge mode. A null card or an
        // empty reward set is passed to SoulzData as it is.
        if (tblChallCurr.ModeTypeToEnum() == eSingleModeType.Challenge) {
            SoulzData.AddCard(endSingleData.card0);
            SoulzData.AddCard(endSingleData.card1);
            SoulzData.AddCard(endSingleData.card2);
            SoulzData.UpdateQuest(endSingleData.update_quest);
            SoulzData.SetNewSpecialItems(endSingleData.new_special_items);
        }

        UIManager.Instance.ManagedRefresh();
        #endregion
    }

}

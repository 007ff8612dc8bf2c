/*
 * Sets up and runs one battle scene between the local player and one opponent. coInitOnce is the
 * entry point: it builds the board, world, camera and UI, loads map, effect and unit assets while
 * driving the loading bar, pools both sides' troops and heroes, creates the two BattlenetUser
 * objects, and then reports readiness or starts a replay. After that, Update handles each frame:
 * it runs scripted AI orders in single mode, picks an input path (view-only, live, or tutorial),
 * and spaces out steps of the auto-guide planner. The planner either shows hints or, in auto
 * battle, plays the chosen card, pawn, move or attack through the same UseSelectCard/UseSelectPawn
 * checks the player's own input uses. Selection state (m_selectedCard, m_selectedPawn,
 * m_selectMode) is shared by input, tutorial and planner code, and DeSelect resets all of it.
 */
using System.Linq;

using static Net;

using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;


/// <summary>
/// This script handles the map and characters movements / Animations
/// </summary>
public class BattlenetController: MonoBehaviour
{
    /// <summary>
    /// Wrapper method to get static instance of BattlenetController class. Function
    /// checks if Solrotro Main has a valid instance else returns null.
    /// </summary>
    public static BattlenetController Instance
    {
        // The controller is reached through SoulzMain rather than a static field of its own. The
        // getter returns null whenever SoulzMain has no instance, and otherwise whatever
        // SoulzMain's m_battlenet_controller currently holds, which can itself be null. Callers
        // such as OnTutorialAction and ClearChallenge dereference it directly.
        get
        {
            if (SoulzMain.Instance == null)
                return null;
            return SoulzMain.Instance.m_battlenet_controller;
        }
    }

    /// <summary>
    /// Contains the state information of all the pawns in the board.
    /// </summary>
    public BoardManager m_boardManager;
    /// <summary>
    /// Holds an end-battle packet that arrived while loading was still running. When coInitOnce
    /// finishes loading and the wrapper has non-empty JSON, it parses the JSON as PacketEndBattle,
    /// starts the end-battle coroutine with it, and nulls the field so the packet is handled only
    /// once. That path replaces the normal BattleReady report.
    /// </summary>
    public BattleNetPacketWrapper m_endBattleTemp;
    /// <summary>
    /// Handles the battle scene/world manager
    /// </summary>
    public BattlenetWorldManager m_worldManager;
    /// <summary>
    /// Created in coInitOnce from the card_3D effect object and parented under the world canvas,
    /// then left inactive. GetCard3DAnimator returns it, and ExplicitDestroy destroys its
    /// GameObject and clears the reference. SetTurnNumber hides the world canvas that contains it
    /// once turn 1 begins.
    /// </summary>
    private UICard3dAnimator m_Card3D_Animator;
    /// <summary>
    /// Container to hold my user information
    /// </summary>
    public BattlenetUser m_myUser;
    /// <summary>
    /// Container to hold opponent user information
    /// </summary>
    public BattlenetUser m_opponentUser;

    public const float deadTime = 2f;

    /// <summary>
    /// Fetched from UIManager only after coInitOnce_UI has created the battle panels. Many input,
    /// guide and hand methods return early or skip work while it is still null, but some guide
    /// helpers use it without a check, so they must only run after loading.
    /// </summary>
    private UIBattleHudNew m_Hud_N;
    public UIHudTextManager m_UIHudTextManager;
    private UIPart_FieldGuide m_fieldGuide;
    /// <summary>
    /// Stays zero until SetTurnNumber is first called. CameraRootReset treats zero as "before the
    /// first turn", HasMyTurnAiOrder compares it with AIOrder.Turn, coTurnStartProcess only plays
    /// the start sound and turnover banner once it is above zero, and it is the argument of every
    /// EndTurnReq sent from here.
    /// </summary>
    public int m_turnNumber;
    /// <summary>
    /// True while a camera direction started by PlayCameraAniWith is running. InputProcess_N
    /// ignores new presses while it is set, and the timer callback scheduled with the same duration
    /// clears it and turns the send-queue arrow back on.
    /// </summary>
    public bool m_isPlayingCameraAni;
    /// <summary>
    /// Tile under the pointer on the previous drag frame. OnDrag hides the hover marker when the
    /// pointer leaves this tile or leaves the board, before it draws a marker for the new tile.
    /// ResetDragData hides the marker and clears this field.
    /// </summary>
    private Tile_N m_pickTile_N;
    /// <summary>
    /// At most one of m_selectedPawn and m_selectedCard is set at a time. SelectPickCard nulls the
    /// pawn, SelectPickPawn nulls the card, and DeSelect nulls both. The guide planner in Update
    /// picks its per-card or per-pawn path from whichever one is non-null.
    /// </summary>
    public Pawn m_selectedPawn;
    public UICardBase_N m_selectedCard;
    /// <summary>
    /// Tells UseSelectCard how to check a tapped tile. Regen, used for hero and unit cards, runs
    /// the summon checks. Target, used for magic cards, runs the IsTargetCard checks. Pawn and None
    /// show their markers through SetSelectMode but are not used by UseSelectCard.
    /// </summary>
    private eSelectMode m_selectMode;

    /// <summary>
    /// Gets the object container for camera root. Camera root is responsible for "steering" camera in battle scene
    /// </summary>
    public CameraRoot CameraRoot
    {
        get { return m_CameraRoot; }
    }

    /// <summary>
    /// Coroutine that initializes the battle scene: creates the board, world, camera and card animator,
    /// loads the battle UI, map and unit resources, creates both battle users and finally
    /// reports the completed loading.
    /// </summary>
    public IEnumerator coInitOnce()
    {
        // Per-battle counters, flags and timers are reset before anything else. These are instance
        // fields, so values left over from an earlier run of this coroutine on the same component
        // would otherwise carry into the new battle, for example an old turn number matching AI
        // orders or a stale guide timer.
        m_turnNumber = 0;
        m_isPlayingCameraAni = false;

        m_RepliedAllHand = false;

        m_CameraOriginAngleY = 0.0f;

        m_lastShowHandGuideAutoTime = 0.0f;
        m_lastTutorialTouchTime = 0.0f;

        m_forcedQuitBattle = false;
        m_skippedChallengeIntro = false;


        // board manager instantiate (board_manager)
        {
            // The board manager is put on a new child object rather than on this one. That way
            // ShutDownBattlenetProcess and ExplicitDestroy can destroy the board's GameObject
            // without destroying this controller. SetParent with worldPositionStays false gives it
            // this controller's local space.
            GameObject obj_BoardManager = new GameObject("BoardManager");
            m_boardManager = obj_BoardManager.AddComponent<BoardManager>();
            m_boardManager.transform.SetParent(transform, false);
        }

        // transform.Find returns null for a missing child, so these three named children must
        // exist under this controller or the .gameObject access throws. All three are hidden
        // further down, and the left and right ones are passed to the camera FOV controller.
        m_map_center_obj = transform.Find("map_center").gameObject;
        m_map_left_obj = transform.Find("map_left").gameObject;
        m_map_right_obj = transform.Find("map_right").gameObject;

        // world manager instantiate
        {
            // The world manager component is added at run time to the object tagged with the
            // BattlenetWorldManager tag name. Its InitOnce must run before the CameraRoot child is
            // looked up under its transform, and before GetWorldCanvas is used for the card
            // animator.
            GameObject go = GameObject.FindGameObjectWithTag(eTagName.BattlenetWorldManager.ToString());
            m_worldManager = go.AddComponent<BattlenetWorldManager>();
        }

        m_worldManager.InitOnce();

        // m_CameraRoot is a serialized field, but whatever the inspector set is overwritten here
        // with the CameraRoot component found under the world manager. m_bottomCollider is this
        // object's own collider; raycasts against it give a world point when the pointer is not
        // over a tile.
        m_CameraRoot = (m_worldManager.transform.Find("CameraRoot").gameObject).GetComponent<CameraRoot>();
        m_bottomCollider = GetComponent<Collider>();

        // card 3d animator
        ProfileLoading.Begin();
        {
            // The 3D card object comes from the effects_card bundle and gets the animator
            // component. It is parented to the world canvas with worldPositionStays false so it
            // uses the canvas's local space, and it is then deactivated until something activates
            // it.
            GameObject card3d = AssetBundleManager.Instance.CreateObject(AssetBundleType.effects_card, "card_3D");
            Transform worldCanvas = GetWorldManager().GetWorldCanvas();
            m_Card3D_Animator = card3d.AddComponent<UICard3dAnimator>();
            m_Card3D_Animator.InitOnce();
            card3d.transform.SetParent(worldCanvas, false);
        }
        m_Card3D_Animator.gameObject.SetActive(false);
        ProfileLoading.End("create card3d_animator");

        // UI creation is awaited to completion before the HUD is fetched, because coInitOnce_UI is
        // what creates and registers UIBattleHudNew. Fetching it earlier would return no panel.
        yield return Util.StartSafeCoroutine(this, coInitOnce_UI());

        m_Hud_N = UIManager.Instance.GetUI_N<UIBattleHudNew>();
        m_Hud_N.InitOnce();

        // The HUD text manager is added as a component to an existing UIHudTextManager child of
        // the main UI root. ExplicitDestroy later tears it down and removes the component.
        m_UIHudTextManager = UIManager.Instance.GetUIRootMain().Find("UIHudTextManager").gameObject.AddComponent<UIHudTextManager>();

        // formation offsets
        ProfileLoading.Begin();
        {
            // Each formation prefab holds children named "1", "2", and so on, and their local
            // positions become per-soldier offsets. The loop starts at 1 and stops before
            // MaxModel: with MaxModel 5 the keys are 1 to 4, and GetFormationOffset returns
            // Vector3.zero for index 0 or 5.
            Transform formation = SoulzFactory.Instance.LoadPlayerFormation(eJobClass.Archer);
            m_Formation_Archer.Clear();
            for (int i = 1; i < TableUtil.Define.MaxModel; ++i)
            {
                m_Formation_Archer.Add(i, SoulzUnityExtention.FindChild<Transform>(formation, i.ToString()));
            }

            formation = SoulzFactory.Instance.LoadPlayerFormation(eJobClass.Rider);
            m_Formation_Rider.Clear();
            for (int i = 1; i < TableUtil.Define.MaxModel; ++i)
            {
                m_Formation_Rider.Add(i, SoulzUnityExtention.FindChild<Transform>(formation, i.ToString()));
            }

            formation = SoulzFactory.Instance.LoadPlayerFormation(eJobClass.Spear);
            m_Formation_Spear.Clear();
            for (int i = 1; i < TableUtil.Define.MaxModel; ++i)
            {
                m_Formation_Spear.Add(i, SoulzUnityExtention.FindChild<Transform>(formation, i.ToString()));
            }
        }
        ProfileLoading.End("LoadPlayerFormation");

        // The camera root stays disabled during loading. CameraRootReset or coTurnStartProcess
        // enables it, with the first-turn flag, when play actually starts.
        m_CameraRoot.SetEnable(false);

        // replay challenge uses the team names of the table
        if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge)
        {
            // In replay_challenge mode the names shown come from table rows rather than from the
            // server. The DefineName row keyed by the challenge tid gives string-table ids for
            // both team names, and grades, ladder grades, MMR and clan data are zeroed. Without a
            // row the packet keeps its own values.
            int replayChallengeTid = BattleNet.Instance.GetChallengeTid();
            TBL.ClientTable.DefineName defineName = TBL.Container<TBL.ClientTable.DefineNameManager, TBL.ClientTable.DefineName, int>.GetData(replayChallengeTid);
            if (defineName != null)
            {
                var packet = BattleNet.Instance.m_packet_start_battle;
                packet.my_user_name = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(defineName.MyTeamName).Name;
                packet.my_user_grade = 0;
                packet.my_ladder_grade = 0;
                packet.my_mmr = 0;
                packet.my_clan_name = string.Empty;
                packet.my_clan_flag = 0;
                packet.opponent_user_name = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(defineName.OpponentTeamName).Name;
                packet.opponent_user_grade = 0;
                packet.opponent_ladder_grade = 0;
                packet.opponent_mmr = 0;
                packet.opponent_clan_name = string.Empty;
                packet.opponent_clan_flag = 0;
            }
        }

        // For single-mode challenges whose mode type is Basic, only the opponent's display name is
        // replaced with a fixed string-table entry. The rest of the packet is unchanged.
        if (BattleNet.Instance.IsSingleMode())
        {
            TBL.ChallengeTable.Challenge tblBasic = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(BattleNet.Instance.GetChallengeTid());
            if (tblBasic != null && tblBasic.ModeTypeToEnum() == eSingleModeType.Basic)
            {
                BattleNet.Instance.m_packet_start_battle.opponent_user_name = TableUtil.GetString(1100000501);
            }
        }

        var start_battle_packet = BattleNet.Instance.m_packet_start_battle;
        int myUnion = start_battle_packet.my_selected_union_buff;
        int opponentUnion = start_battle_packet.opponent_selected_union_buff;
        // In single mode the union ids used to build the users come from the challenge row
        // (UserUnitUnion and ComUnitUnion) instead of the packet's selected union buffs. The
        // packet's selected-buff values are still passed to CreateBattleUser separately below.
        if (BattleNet.Instance.IsSingleMode())
        {
            TBL.ChallengeTable.Challenge tblUnion = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(BattleNet.Instance.GetChallengeTid());
            myUnion = tblUnion.UserUnitUnion;
            opponentUnion = tblUnion.ComUnitUnion;
        }

        // my user
        {
            string user_nick = start_battle_packet.my_user_name;
            ulong user_uid = start_battle_packet.my_user_uid;
            int team = start_battle_packet.my_team;
            // Colour id 1 always belongs to the local player and 2 to the opponent, whatever the
            // team numbers are. Team numbers decide turn order and world rotation; colour ids do
            // not.
            int team_color_id = 1;
            int union_tid = myUnion;
            int grade = start_battle_packet.my_user_grade;
            int ladder_grade = start_battle_packet.my_ladder_grade;
            int mmr = start_battle_packet.my_mmr;
            string clan_name = start_battle_packet.my_clan_name;
            int clan_flag = start_battle_packet.my_clan_flag;
            int selected_union_buff = start_battle_packet.my_selected_union_buff;
            int union_lv = start_battle_packet.my_union_lv;

            m_myUser = CreateBattleUser(
                true, user_nick, user_uid, team, team_color_id
                , union_tid, grade, ladder_grade, mmr, clan_name, clan_flag, selected_union_buff, union_lv
                );
        }

        // opponent user
        {
            string user_nick = start_battle_packet.opponent_user_name;
            ulong user_uid = start_battle_packet.opponent_user_uid;
            // The opponent's team is derived, not read from the packet: if my team is 1 the
            // opponent is 2, and any other value of mine (2 or anything else) makes the opponent
            // 1. So the two users always end up on different teams.
            int team = m_myUser.Team == 1 ? 2 : 1;
            int team_color_id = 2;
            int union_tid = opponentUnion;
            int grade = start_battle_packet.opponent_user_grade;
            int ladder_grade = start_battle_packet.opponent_ladder_grade;
            int mmr = start_battle_packet.opponent_mmr;
            string clan_name = start_battle_packet.opponent_clan_name;
            int clan_flag = start_battle_packet.opponent_clan_flag;
            int selected_union_buff = start_battle_packet.opponent_selected_union_buff;
            int union_lv = start_battle_packet.opponent_union_lv;


            m_opponentUser = CreateBattleUser(
            false, user_nick, user_uid, team, team_color_id
            , union_tid, grade, ladder_grade, mmr, clan_name, clan_flag, selected_union_buff, union_lv
            );
        }

        // The opponent's uid (cast to uint, so only its low 32 bits), grade, nick and clan name
        // are added to the player-prefs list of recent opponents. This happens before the uid
        // check below, so a duplicate-uid opponent is recorded too.
        PlayerPrefsManager.BattleOpponentUserInfo.AddLastOpponentUser
        (
            (uint)m_opponentUser.UserUid
            , m_opponentUser.UserGrade
            , m_opponentUser.UserNick
            , m_opponentUser.ClanName
        );

        // Equal uids would make FindUser_With_UserUid always return the local user. The scene
        // therefore shows an OK popup whose callback sends logout, shuts the battle down and goes
        // to the lobby. Loading continues underneath until the player presses OK.
        if (m_myUser.UserUid == m_opponentUser.UserUid)
        {
            string msg = "invalid opponent uid, " + m_opponentUser.UserUid;

            UIPopUp_AskPanel_General.ShowUIHelper
            (
                UIPopUp_AskPanel_General.eOpenType.Ok, msg
                , (ePopUpAskResult __ask_result) =>
                {
                    Instance.Disconnect_And_GoToLobby(true);
                }
            );
        }

        ProfileLoading.Begin();
        // All three map marker objects are hidden before the left and right ones are passed to the
        // FOV controller as bounds. They only serve as reference positions and are not displayed.
        m_map_center_obj.SetActive(false);
        m_map_left_obj.SetActive(false);
        m_map_right_obj.SetActive(false);

        // The world is rotated for the local team before the camera FOV is measured, so the yaw
        // stored below already includes the team rotation.
        WorldRotate(m_worldManager.transform);

        {
            Camera world_cam = SoulzMain.Instance.GetWorldCamera();
            CamFovController fov_controller = world_cam.gameObject.GetComponent<CamFovController>();
            if (fov_controller == null)
                fov_controller = world_cam.gameObject.AddComponent<CamFovController>();

            fov_controller.Init(m_map_left_obj, m_map_right_obj);

            // Challenge replays use the single-player camera position and FOV offset. That covers
            // both the replay_challenge mode and any challenge tid that
            // GameUtil.IsChallengeRelpayType accepts. Every other battle uses the player's own
            // camera position and the normal FOV offset.
            int challe_tid = BattleNet.Instance.GetChallengeTid();
            if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge || GameUtil.IsChallengeRelpayType(challe_tid))
            {
                fov_controller.ResetFov
                (
                    CameraRoot.m_setPosition_Single
                    , DefineValue.Instance.fovDistanceOffset_Single
                );
            }
            else
            {
                fov_controller.ResetFov
                (
                    CameraRoot.m_setPosition_My
                    , DefineValue.Instance.fovDistanceOffset
                );
            }

            // The world camera's yaw after the FOV reset is saved as the origin angle for this
            // battle.
            m_CameraOriginAngleY = world_cam.transform.eulerAngles.y;
        }
        ProfileLoading.End("init camera");


        TBL.ClientTable.MapFactor mapFactor = null;

        // battle start after map loading finished & complete map resource loading
        ProfileLoading.Begin();
        // SetProgressOffset maps the following UpdateProgress calls into a slice of the loading
        // bar, here 90% to 91%. A cached map marks its slice complete at once; otherwise the async
        // load reports its own fraction through the callback.
        UIManager.Instance.SetProgressOffset(90.0f/100.0f, 91.0f/100.0f);
        {
            // The stage row keyed by the stage tid gives the MapID that picks the MapFactor row.
            // Map_Path names the map asset, and the row's BGM fields are used when loading ends.
            // The row is needed later, so both lookups must succeed.
            TBL.DataTable.Stage stageData = TBL.Container<TBL.DataTable.StageManager, TBL.DataTable.Stage, int>.GetData(BattleNet.Instance.GetStageTid());
            mapFactor = TBL.Container<TBL.ClientTable.MapFactorManager, TBL.ClientTable.MapFactor, int>.GetData(stageData.MapID);

            if (AssetBundleManager.Instance.IsCachedAsset<GameObject>(AssetBundleType.StageMap, mapFactor.Map_Path))
            {
                UIManager.Instance.UpdateProgress(0, 1, 1.0f);
            }
            else
            {
                yield return Util.StartSafeCoroutine
                (
                    this,
                    AssetBundleManager.Instance.coLoadAsync<GameObject>
                    (
                        AssetBundleType.StageMap, mapFactor.Map_Path
                        , (float __progress)=> { UIManager.Instance.UpdateProgress(0, 1, __progress); }
                        , null
                    )
                );
            }
            // Tiles are created only after the map asset is either cached or fully loaded, so
            // CreateTile can find it.
            m_boardManager.CreateTile(stageData, mapFactor.Map_Path);
        }

        // The field guide is created once and reused across calls. It starts hidden; the
        // auto-guide methods show it at a tile and hide it again.
        if(m_fieldGuide == null)
            m_fieldGuide = SoulzFactory.Instance.CreateUIPart_FieldGuide(transform);
        m_fieldGuide.Hide();
        ProfileLoading.End("create battle map");
        // Everything after the map, including single-stage heroes and unit pooling, reports into
        // the 91% to 100% slice of the loading bar.
        UIManager.Instance.SetProgressOffset(91.0f / 100.0f, 1.0f);

        // 싱글 스테이지 유닛 & 영웅 리소스 로딩
        ProfileLoading.Begin();
        if (BattleNet.Instance.IsSingleMode())
        {
            // Gathers the card ids whose assets this challenge needs. Each UnitPlacement row for
            // the challenge adds its CardID if that id has a regular Card row. Otherwise, if a
            // SingleCard row exists for it, that row's HeroBaseID and CardType are added. The set
            // removes duplicates, so two placements with the same CardID load it once.
            HashSet<int> unitResTidSet = new HashSet<int>();

            // 지금 챌린지에 사용되는 리소스를 준비해서
            int challengeTid = BattleNet.Instance.GetChallengeTid();
            foreach (TBL.ChallengeTable.UnitPlacement it in TBL.Container<TBL.ChallengeTable.UnitPlacementManager, TBL.ChallengeTable.UnitPlacement, int>.list)
            {
                if (challengeTid != it.ChallengeID) continue;

                if (unitResTidSet.Contains(it.CardID)) continue;
                TBL.DataTable.Card card = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(it.CardID);
                if (card != null)
                {
                    unitResTidSet.Add(it.CardID);
                }
                else
                {
                    TBL.ChallengeTable.SingleCard singleCard = TBL.Container<TBL.ChallengeTable.SingleCardManager, TBL.ChallengeTable.SingleCard, int>.GetData(it.CardID);
                    if (singleCard != null && unitResTidSet.Contains(it.CardID) == false)
                    {
                        unitResTidSet.Add(singleCard.HeroBaseID);
                        unitResTidSet.Add(singleCard.CardType);
                    }
                }
            }

            List<int> loadingList = unitResTidSet.ToList();
            // With nothing to load the bar is filled at once so the progress display does not stay
            // behind.
            if (loadingList.Count <= 0)
            {
                UIManager.Instance.UpdateProgress(0, 1, 1.0f);
            }
            else
            {
                for (int i = 0; i < loadingList.Count; ++i)
                {
                    // Only ids that have a Card row and that DefineValue.IsHero accepts are loaded
                    // here. Any other id just advances the bar as item i of the set's count.
                    TBL.DataTable.Card row = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(loadingList[i]);
                    if (row == null)
                    {
                        continue;
                    }

                    if (DefineValue.IsHero(row.ID))
                    {
                        string assetPath = string.Empty;
                        TBL.ChallengeTable.Challenge tblChall = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(BattleNet.Instance.GetChallengeTid());
                        // For Challenge-mode rows where Util.IsBetween(DisplayNum, 1, 3) holds,
                        // the hero asset name is "zz_" plus the card's Path2; for every other case
                        // it is "zz_" plus Path. Each hero load is awaited before the next starts.
                        if (tblChall != null && tblChall.ModeTypeToEnum() == eSingleModeType.Challenge
                        && Util.IsBetween(tblChall.DisplayNum, 1, 3) == true)
                        {
                            assetPath = Util.Format("zz_{0}", row.Path2);
                        }
                        else
                        {
                            assetPath = Util.Format("zz_{0}", row.Path);
                        }

                        yield return Util.StartSafeCoroutine
                        (
                            this,
                            AssetBundleManager.Instance.coLoadAsync<GameObject>
                            (
                                AssetBundleType.CharacterHero, assetPath
                                , (float __progress) => { UIManager.Instance.UpdateProgress(i, unitResTidSet.Count, __progress); }
                                , null
                            )
                        );
                    }
                    else
                    {
                        UIManager.Instance.UpdateProgress(i, unitResTidSet.Count, 1.0f);
                    }
                }
            }

            if (BattleNet.Instance.IsSingleMode())
            {
                // Scripted AI orders for this challenge are loaded only in single mode. Update
                // passes them to CheckAIOrder, which consumes them one by one during play.
                InitAIOrders(challengeTid);
            }
        }
        else
        {
            UIManager.Instance.UpdateProgress(0, 1, 1.0f);
        }
        ProfileLoading.End("싱글스테이지 영웅 로딩");

        ProfileLoading.Begin();
        {
            // pooling troop objects loding
            PawnTroop troop_archer = SoulzFactory.Instance.CreatePawnTroopReal(m_myUser.UnionTid, eJobClass.Archer);
            // For each of the three troop classes of my union, one troop is instantiated and
            // handed to the pool under its unit path, with TableUtil.Define.UnitCashing as the
            // pool count. Each handoff is awaited, so the pools fill one after another and loading
            // time grows with every class.
            string path_archer = SoulzFactory.GetUnitPath(m_myUser.UnionTid, eJobClass.Archer);
            yield return Util.StartSafeCoroutine
            (
                this,
                SoulzPoolManager.Instance.coSetObject
                (
                    path_archer, troop_archer.gameObject
                    , TableUtil.Define.UnitCashing
                    , true
                )
            );

            PawnTroop troop_rider = SoulzFactory.Instance.CreatePawnTroopReal(m_myUser.UnionTid, eJobClass.Rider);
            string path_rider= SoulzFactory.GetUnitPath(m_myUser.UnionTid, eJobClass.Rider);
            yield return Util.StartSafeCoroutine
            (
                this,
                SoulzPoolManager.Instance.coSetObject
                (
                    path_rider, troop_rider.gameObject
                    , TableUtil.Define.UnitCashing
                    , true
                )
            );

            PawnTroop troop_spear = SoulzFactory.Instance.CreatePawnTroopReal(m_myUser.UnionTid, eJobClass.Spear);
            string path_spear = SoulzFactory.GetUnitPath(m_myUser.UnionTid, eJobClass.Spear);
            yield return Util.StartSafeCoroutine
            (
                this,
                SoulzPoolManager.Instance.coSetObject
                (
                    path_spear, troop_spear.gameObject
                    , TableUtil.Define.UnitCashing
                    , true
                )
            );
        }
        ProfileLoading.End("내병사 풀링");


        ProfileLoading.Begin();
        {
            // pooling troop objects loding
            PawnTroop troop_archer = SoulzFactory.Instance.CreatePawnTroopReal(m_opponentUser.UnionTid, eJobClass.Archer);
            // Same pooling for the opponent's union, so troops of both sides come from pools keyed
            // by their unit path, even when both unions share paths.
            string path_archer = SoulzFactory.GetUnitPath(m_opponentUser.UnionTid, eJobClass.Archer);
            yield return Util.StartSafeCoroutine
            (
                this,
                SoulzPoolManager.Instance.coSetObject
                (
                    path_archer, troop_archer.gameObject
                    , TableUtil.Define.UnitCashing
                    , true
                )
            );

            PawnTroop troop_rider = SoulzFactory.Instance.CreatePawnTroopReal(m_opponentUser.UnionTid, eJobClass.Rider);
            string path_rider = SoulzFactory.GetUnitPath(m_opponentUser.UnionTid, eJobClass.Rider);
            yield return Util.StartSafeCoroutine
            (
                this,
                SoulzPoolManager.Instance.coSetObject
                (
                    path_rider, troop_rider.gameObject
                    , TableUtil.Define.UnitCashing
                    , true
                )
            );

            PawnTroop troop_spear = SoulzFactory.Instance.CreatePawnTroopReal(m_opponentUser.UnionTid, eJobClass.Spear);
            string path_spear = SoulzFactory.GetUnitPath(m_opponentUser.UnionTid, eJobClass.Spear);
            yield return Util.StartSafeCoroutine
            (
                this,
                SoulzPoolManager.Instance.coSetObject
                (
                    path_spear, troop_spear.gameObject
                    , TableUtil.Define.UnitCashing
                    , true
                )
            );
        }
        ProfileLoading.End("상대병사 풀링");


        // Each hero uid in my start-packet list is loaded from the CharacterHero bundle only if it
        // is not cached yet. One instance is then created and pooled with a count of 1. Heroes are
        // pooled per path, one at a time.
        foreach (int tid in start_battle_packet.my_tid.Iter())
        {
            ProfileLoading.Begin();

            string path = SoulzFactory.Instance.GetUnitPath(tid);
            AssetBundleType abType = AssetBundleType.CharacterHero;

            if(AssetBundleManager.Instance.IsCachedAsset<GameObject>(abType, path) == false)
            {
                yield return Util.StartSafeCoroutine
                (
                    this,
                    AssetBundleManager.Instance.coLoadAsync<GameObject>(abType, path, null, null)
                );
            }

            PawnHero troopHero = SoulzFactory.Instance.CreatePawnHeroReal(tid, false, path);

            yield return Util.StartSafeCoroutine
            (
                this,
                SoulzPoolManager.Instance.coSetObject
                (
                    path, troopHero.gameObject
                    , 1, false
                )
            );

            ProfileLoading.End("내영웅 풀링: " + troopHero.name);
        }

        // Same for the opponent's heroes. A hero both sides use shares the same path, and it is
        // pooled again here.
        foreach (int tid in start_battle_packet.opponent_tid.Iter())
        {
            ProfileLoading.Begin();
            string path = SoulzFactory.Instance.GetUnitPath(tid);
            AssetBundleType abType = AssetBundleType.CharacterHero;

            if (AssetBundleManager.Instance.IsCachedAsset<GameObject>(abType, path) == false)
            {
                yield return Util.StartSafeCoroutine
                (
                    this,
                    AssetBundleManager.Instance.coLoadAsync<GameObject>(abType, path, null, null)
                );
            }

            PawnHero troopHero = SoulzFactory.Instance.CreatePawnHeroReal(tid, false, path);
            yield return Util.StartSafeCoroutine
            (
                this,
                SoulzPoolManager.Instance.coSetObject
                (
                    path, troopHero.gameObject
                    , 1, false
                )
            );

            ProfileLoading.End("상대영웅 풀링: " + troopHero.name);
        }


        ProfileLoading.Begin();

        // Loading ends in one of four ways. A stored end-battle packet is replayed. Replay mode
        // only re-initialises the packet manager. replay_challenge does the same and also shows
        // panels for challenge types 3 and 4. Live battles clear the replay JSON and send
        // BattleReady, which reports to the server that loading has finished.
        if (m_endBattleTemp != null && !string.IsNullOrEmpty(m_endBattleTemp.json))
        {
            BattleNet.PacketEndBattle endBattle = SoulzJson.FromJson<BattleNet.PacketEndBattle>(m_endBattleTemp.json);
            Util.StartSafeCoroutine(this, BattleNetPacketManager.Instance.coEndBattle(endBattle));
            m_endBattleTemp = null;
        }
        else if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay)
        {
            BattleNet.Instance.m_packetManager.Init();
        }
        else if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge)
        {
            BattleNet.Instance.m_packetManager.Init();

            var tblChall = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(BattleNet.Instance.GetChallengeTid());
            // ChallengeType 3 and 4 both show the HUD with its fold button disabled, plus the
            // tutorial-end button. Type 3 adds the skill info simulator popup and type 4 the
            // tactic info simulator popup.
            if(tblChall.ChallengeType == 3)
            {
                UIBattleHudNew.ShowUIHelper();
                UITutorialEnd.ShowUIHelper();
                UIManager.Instance.GetUI_N<UIBattleHudNew>().SetActiveFoldBtn(false);
                UIPopUp_SkillInfo_Simul.ShowUIHelper();
            }else
            if (tblChall.ChallengeType == 4)
            {
                UIBattleHudNew.ShowUIHelper();
                UITutorialEnd.ShowUIHelper();
                UIManager.Instance.GetUI_N<UIBattleHudNew>().SetActiveFoldBtn(false);
                UIPopUp_TacticInfo_Simul.ShowUIHelper();
            }
        }
        else
        {
            BattleNet.Instance.m_packetManager.m_ReplayJson.Clear();
            BattleNet.Instance.BattleReady();
        }
        ProfileLoading.End("로딩완료를 서버에 알리기");

        // loading complete (send Battle_Ready_Req to server).
        
        SoulzMain.Instance.ChangeScene_Complete(SceneName.battleNet);
        // After the scene is marked complete the loading panel is hidden and the map BGM starts.
        // mapFactor was assigned during map loading, so that step has to run before this one.
        UISceneLoadingPanel.HideUIHelper();
        SoundManager.Instance.PlayBGM(mapFactor.MapBGM_Folder, mapFactor.MapBGM);

        // The far half of the map starts hidden, as seen from the local player's side (see
        // SetVisibleOpposite), and the battle blur texture is set.
        SetVisibleOpposite(false, false);
        UIManager.Instance.SetBlurTextureBattle();

        // Unused assets are unloaded as the very last step, after everything the battle needs has
        // been cached or pooled, so none of those assets is released.
        yield return Util.StartSafeCoroutine(this, SoulzMain.Instance.coUnloadUnusedAssets("BattlenetController end"));
    }

    public void InitAIOrders(int _challengeTid)
    {
        // Rebuilds the order queue, in table order, from rows for this challenge with UserAI 0 and
        // Turn above 0. The set of already-sent direction orders is cleared too, so those can fire
        // again. CheckAIOrder only ever looks at index 0, so table order is play order.
        AIOrders.Clear();
        m_CompleteAIOrderID.Clear();
        for (int i = 0; i < TBL.Container<TBL.ChallengeTable.AIOrderManager, TBL.ChallengeTable.AIOrder, int>.list.Count; ++i)
        {
            if (TBL.Container<TBL.ChallengeTable.AIOrderManager, TBL.ChallengeTable.AIOrder, int>.list[i].ChallengeID == _challengeTid &&
                TBL.Container<TBL.ChallengeTable.AIOrderManager, TBL.ChallengeTable.AIOrder, int>.list[i].UserAI == 0 &&
                TBL.Container<TBL.ChallengeTable.AIOrderManager, TBL.ChallengeTable.AIOrder, int>.list[i].Turn > 0)
            {
                AIOrders.Add(TBL.Container<TBL.ChallengeTable.AIOrderManager, TBL.ChallengeTable.AIOrder, int>.list[i]);
            }
        }
    }


    // Camera Reset (set myTeam angle to battle camera angle)
    public void CameraRootReset()
    {
        // Enabling the camera root, with its first-turn flag set by whether my team is 1, happens
        // only while it is still disabled. Resetting its origin position happens on every call.
        if(!m_CameraRoot.IsEnable())
        {
            bool isFirstTurn_MyTeam = (m_myUser.Team == 1);
            m_CameraRoot.SetFirstTurn(isFirstTurn_MyTeam);

            m_CameraRoot.SetEnable(true);
        }
        m_CameraRoot.ResetOriginPosition();


        // Before any turn (turn 0), team 1 is assumed to move first, so a team-2 player starts in
        // the opponent-turn view. From turn 1 on the view follows IsActiveTurn: if my user is not
        // active, the opponent view is used.
        if(m_turnNumber == 0)
        {
            this.CameraRoot.SetOpponentTurn((m_myUser.Team == 1) ? false : true);	
        }
        else
        {
            this.CameraRoot.SetOpponentTurn((m_myUser.IsActiveTurn == true) ? false : true);	// 이번턴의 상대가 Opponent 이다
        }
    }

    public void WorldManagerRotate()
    {
        // Reapplies the team rotation to the world, resets the camera root and its first-turn
        // flag, and hides the far half of the map again. It repeats the visual setup coInitOnce
        // does for team data.
        WorldRotate(m_worldManager.transform);
        this.CameraRoot.ResetInit();

        bool isFirstTurn_MyTeam = (m_myUser.Team == 1);
        m_CameraRoot.SetFirstTurn(isFirstTurn_MyTeam);

        SetVisibleOpposite(false, false);
        UIManager.Instance.SetBlurTextureBattle();
    }

    public void WorldRotate(Transform _transform)
    {
        // Team 1 sees the world unrotated and any other team at 180 degrees yaw, so each player
        // looks at the board from its own side. Only the Y Euler angle is replaced; X and Z keep
        // their values.
        float angleY = (m_myUser.Team == 1) ? 0.0f : 180.0f;
        Vector3 Angle = _transform.eulerAngles;
        Angle.y = angleY;
        _transform.eulerAngles = Angle;
    }

    public bool isReplayBattleMode()
    {
        // Both plain replays and replay_challenge count as replay mode. Observer battles do not.
        if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay)
            return true;

        if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge)
            return true;

        return false;
    }

    // Use Battle camera, visible Opposite Part
    void SetVisibleOpposite(bool visible, bool direction)
    {
        // Part_A and Part_B are the two halves of the map. For team 2 the far half is Part_A,
        // otherwise Part_B. The far half follows visible, the near half is always shown, and
        // Part_C follows direction. So team 1 with (false, false) shows only Part_A.
        string trueObj = string.Empty;
        string falseObj = string.Empty;
        if (m_myUser.Team == 2)
        {
            trueObj = "Part_A";
            falseObj = "Part_B";
        }
        else
        {
            trueObj = "Part_B";
            falseObj = "Part_A";
        }

        if (m_boardManager.m_mapObj.transform.Find(trueObj) != null)
            m_boardManager.m_mapObj.transform.Find(trueObj).gameObject.SetActive(visible);
        if (m_boardManager.m_mapObj.transform.Find(falseObj) != null)
            m_boardManager.m_mapObj.transform.Find(falseObj).gameObject.SetActive(true);

        if (m_boardManager.m_mapObj.transform.Find("Part_C") != null)
            m_boardManager.m_mapObj.transform.Find("Part_C").gameObject.SetActive(direction);
    }

    public void OnOpposite(float duration)
    {
        // Starts the coroutine on this component. It shows the whole map, waits duration seconds,
        // then decides what stays visible.
        Util.StartSafeCoroutine(this, _OnOppsite(duration));
    }

    IEnumerator _OnOppsite(float duration)
    {
        SetVisibleOpposite(true, true);
        yield return new WaitForSeconds(duration);
        // After the wait, the far half and Part_C stay visible only if the main camera's local
        // position is more than about 0.05 away from zero, that is, the camera has been moved off
        // its origin. Otherwise both are hidden again.
        bool direction = !Util.SimilarVector(Camera.main.transform.localPosition, Vector3.zero, 0.05f);
        SetVisibleOpposite(direction, direction);
    }

    IEnumerator coInitOnce_UI()
    {
        ProfileLoading.Begin();
        // Assets meant to stay loaded for the whole session are loaded first, before any battle UI
        // that may depend on them.
        yield return Util.StartSafeCoroutine(this, AssetBundleManager.Instance.coLoadDontDestoryAssetList());
        ProfileLoading.End("해제하지않을 애셋 로딩");


        // 카드 프리팹은 배틀 중 계속 사용 하기 때문에 미리 로딩한다.
        ProfileLoading.Begin();
        {
            // These UI prefabs are loaded with the synchronous Load call, one after another, so
            // each is available when the loop ends. No progress is reported for them.
            List<string> assets = new List<string>() {
                "card_hero_comp_nx2",
                "Card_Spell_comp_NX2",
                "Card_Unit_comp_NX2",
                "card_unit_comp_n",
                "card_hero_comp_n",
                "card_spell_comp_n",
                "statusflagbufficon",
                "statusflag",
                "uidamagecounts_grid",
                "uidamagecountsa",
                "uidamagecountsb",
                "uihealingcounts",
                "uicell_healingcounts",
            };

            for (int i = 0; i < assets.Count; ++i)
            {
                AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.ui, assets[i]);
            }
        }
        ProfileLoading.End("UI프리팹 로딩");

        // 배틀스테이지의 월드오브젝트 미리 로딩한다.
        ProfileLoading.Begin();
        {
            AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.WorldObject, "teamindicator");
        }
        ProfileLoading.End("월드오브젝트 로딩.");


        ProfileLoading.Begin();
        // The battle icon atlas is loaded under the name of its AtlasType value.
        AssetBundleManager.Instance.Load<SpAtlas>(AssetBundleType.ui_atlas, AtlasType.Battle_Icon.ToString());
        ProfileLoading.End("아틀라스 로딩.");

        ProfileLoading.Begin();
        {
            // 특정 이펙트는 미리 로딩한다.
            UIManager.Instance.SetProgressOffset(50.0f / 100.0f, 60.0f / 100.0f);
            // Effect loading fills the 50% to 60% slice of the loading bar. These effect-table ids
            // are loaded in every battle, and challenge tids 1, 2 and 3 each add their own extra
            // ids.
            List<int> effectPreLoadList = new List<int>()
            {
                32, 40, 52, 53, 61, 62, 67, 68, 71, 72, 73, 74, 75, 76, 111, 128, 135, 139, 147, 148, 151, 153, 159, 201, 202, 215
            };

            int challengeTid = BattleNet.Instance.GetChallengeTid();
            if (challengeTid == 1)
            {
                effectPreLoadList.AddRange(new int[] { 411, 412, 301, 302, 303, 304, 413, });
            }else if (challengeTid == 2)
            {
                effectPreLoadList.AddRange(new int[] { 120, 401,  });
            }else if (challengeTid == 3)
            {
                effectPreLoadList.AddRange(new int[] { 164, 204, 400, 408, 409, 414, 410, 415, });
            }

            // Named effects are listed by asset name and come first in the load order. Then the
            // Path of each effect row is appended; missing rows and empty paths are skipped.
            List<string> fxnames = new List<string>();
            fxnames.AddRange(new string[]
            {
                "jmfx937_winningpointfarming"
                , "jmfx918_resourcefarming_fromcastle_ui"
                , "fx114_basic_basebuff", "jmfx070_summon_rider"
                , "arrow_ui_cardthrow"
                , "jmfx069_summon_spear"
            });

            for (int i = 0; i < effectPreLoadList.Count; ++i)
            {
                TBL.FXTable.Effect effect = TBL.Container<TBL.FXTable.EffectManager, TBL.FXTable.Effect, int>.GetData(effectPreLoadList[i]);
                if (effect == null || string.IsNullOrEmpty(effect.Path))
                    continue;
                fxnames.Add(effect.Path);
            }

            AssetBundleType abType = AssetBundleType.effects;
            // A cached effect just advances the bar as item i of the list. Any other effect is
            // loaded asynchronously and awaited before the next one starts, reporting its fraction
            // for the same item index.
            for (int i = 0; i < fxnames.Count; ++i)
            {
                string fxname = fxnames[i];
                if(AssetBundleManager.Instance.IsCachedAsset<GameObject>(abType, fxname))
                {
                    UIManager.Instance.UpdateProgress(i, fxnames.Count, 1.0f);
                }
                else
                {
                    yield return Util.StartSafeCoroutine
                    (
                        this,
                        AssetBundleManager.Instance.coLoadAsync<GameObject>
                        (
                            abType, fxname
                            , (float __progress) => { UIManager.Instance.UpdateProgress(i, fxnames.Count, __progress); }
                            , null
                        )
                    );
                }
            }
        }
        ProfileLoading.End("이펙트 로딩.");


        // UI 패널 생성
        ProfileLoading.Begin();
        {
            // step1 create list (type)
            List<System.Type> create_ui_list = new List<System.Type>
            {
                typeof(UIBattleHudNew)
                , typeof(UIBattleSkillGrid_A_New)
                , typeof(UIBattleSkillGrid_B_New)
                , typeof(UIBattleTurnoverNew)
                , typeof(UIBattleStart)
                , typeof(UIBattleCardSelectNew)
                , typeof(UIPopUp_BattleTrophies_Win)
                , typeof(UIPopUp_ChallengeAward)
                , typeof(UIPopUp_AskPanel_General)
                , typeof(UIBattleVictoryNew)
                , typeof(UIBattleDefeatNew)
                , typeof(UIPopUp_BattleTrophies_Lose)
                , typeof(UIBattleClickEvent)
            };

            {
                // The battle-history popup is skipped in replay_challenge mode. Single mode adds
                // the tutorial panel, and challenge tids for which GameUtil.NeedTutorialEndButton
                // holds add the tutorial-end button.
                if (!BattleNet.Instance.IsReplayChallengeMode())
                    create_ui_list.Add(typeof(UIPopUp_BattleHistory));
            }

            if (BattleNet.Instance.IsSingleMode())
            {
                create_ui_list.Add(typeof(UIBattleTutorialPanel));
            }

            if(GameUtil.NeedTutorialEndButton(BattleNet.Instance.GetChallengeTid()))
            {
                create_ui_list.Add(typeof(UITutorialEnd));
            }

            // One frame passes before any panel is built. Panel creation fills the 60% to 90%
            // slice of the loading bar.
            yield return new WaitForEndOfFrame();
            UIManager.Instance.SetProgressOffset(60.0f / 100.0f, 90.0f / 100.0f);

            // step2 create ui
            {
                for (int i = 0; i < create_ui_list.Count; ++i)
                {
                    var uiType = create_ui_list[i];
                    // A cached UI prefab is created right away. Otherwise the async load runs as a
                    // coroutine on SoulzMain and is awaited here, and CreateUI for that type is
                    // called from the load's completion callback.
                    if (AssetBundleManager.Instance.IsCachedAsset<GameObject>(AssetBundleType.ui, uiType.ToString()))
                    {
                        UIManager.Instance.UpdateProgress(i, create_ui_list.Count, 1.0f);
                        CreateUI(uiType);
                    }
                    else
                    {
                        // The load runs on SoulzMain, and CreateUI is called from its completion
                        // callback.
                        yield return Util.StartSafeCoroutine
                        (
                            SoulzMain.Instance, AssetBundleManager.Instance.coLoadAsync<GameObject>(
                                AssetBundleType.ui, uiType.ToString()
                                , (float __progress) => { UIManager.Instance.UpdateProgress(i, create_ui_list.Count, __progress); }
                                , (UnityEngine.Object __loded_asset) => {
                                    CreateUI(uiType);
                                })
                        );
                    }
                }
            }

            // step3 hide ui active
            for (int i = 0; i < create_ui_list.Count; ++i)
            {
                // Every listed type is looked up again and its panel deactivated, so all battle
                // panels start hidden. Each type therefore has to be registered with UIManager by
                // the creation step above.
                var uiType = create_ui_list[i];
                var ui_n = UIManager.Instance.GetUI_N(uiType);
                ui_n.gameObject.SetActive(false);
            }
        }
        ProfileLoading.End("UI 패널 생성.");

        // One last frame passes before control goes back to coInitOnce.
        yield return new WaitForEndOfFrame();
    }

    void CreateUI(System.Type _uiType)
    {
        // If CreateUI gives no object, or one that is not a UIBase, the type is skipped without
        // being initialised.
        UIBase script = UIManager.Instance.CreateUI(_uiType) as UIBase;
        if (script == null)
            return;

        // The object is activated only when GetUI_N finds no panel for the type at this point.
        // InitOnce runs either way, and if the panel is the HUD its m_show is set to true.
        bool activeSelf = (UIManager.Instance.GetUI_N(_uiType) == null);
        if(activeSelf)
            script.gameObject.SetActive(true);
        script.InitOnce();

        UIBattleHudNew hud = script as UIBattleHudNew;
        if (hud != null)
            hud.m_show = true;
    }

    public BattlenetWorldManager GetWorldManager()
    {
        return m_worldManager;
    }


    BattlenetUser CreateBattleUser(bool isLocalUser, string _user_nick, ulong _user_uid, int _team, int _team_color_id
    , int _union_tid, int _user_grade, int _ladder_grade, int _mmr, string _clan_name, int _clanFlag, int _selected_union_buff, int _union_lv)
    {
        // Each user is a new child GameObject named myUser or opponentUser under this controller.
        // Because it is a child, it goes away whenever the controller's hierarchy is destroyed.
        // ExplicitDestroy also destroys it explicitly.
        string objectName = string.Empty;

        if (isLocalUser)
        {
            objectName = "myUser";
        }
        else
        {
            objectName = "opponentUser";
        }


        GameObject obj = new GameObject(objectName);
        obj.transform.SetParent(transform);

        BattlenetUser localUser = obj.AddComponent<BattlenetUser>();
        localUser.Init(isLocalUser, _user_nick, _user_uid, _team, _team_color_id
            , _union_tid, _user_grade, _ladder_grade, _mmr, _clan_name, _clanFlag, _selected_union_buff, _union_lv);

        return localUser;
    }

    public BattlenetUser FindUser_With_UserUid(ulong _user_uid)
    {
        return FindUser_With_UserUid(_user_uid, false);
    }

    public BattlenetUser FindUser_With_UserUid(ulong _user_uid, bool print_debug)
    {
        // The local user is checked first, so when both uids are equal the local user is always
        // returned. A uid that matches neither user gives null.
        if (m_myUser.UserUid == _user_uid)
            return m_myUser;

        if (m_opponentUser.UserUid == _user_uid)
            return m_opponentUser;

        if (print_debug)
        {
            StringBuilder sb = Util.GetStringBuilderWithCleard();
            sb.AppendFormat("{0}::FindUser_With_UserUid( {1} ): can not found user", name, _user_uid);
        }
        return null;
    }

    /// <summary>
    /// Battle result as seen by the local player.
    /// </summary>
    public enum eWinLose
    {
        DRAW,
        WIN,
        LOSE
    }

    public eWinLose IsWinLose(int _winTeam)
    {
        // Winner team 0 means a draw. Otherwise it is a win only when the winner equals my team,
        // so winner 2 with my team 1 gives LOSE.
        if (_winTeam == 0)
            return eWinLose.DRAW;

        if (_winTeam == m_myUser.Team)
            return eWinLose.WIN;

        return eWinLose.LOSE;
    }

    public BattlenetUser FindUser_With_UserTeam(int _team)
    {
        // Any team number other than mine, including 0 or an unknown value, maps to the opponent.
        if (_team == m_myUser.Team)
            return m_myUser;

        return m_opponentUser;
    }

    /// <summary>
    /// Same rule for union ids: a team that is not mine gets the opponent's UnionTid.
    /// </summary>
    public int FindUserUnion(int _team)
    {
        if (_team == m_myUser.Team)
            return m_myUser.UnionTid;

        return m_opponentUser.UnionTid;
    }

    public Vector3 GetFormationOffset(eJobClass jc, int index)
    {
        // This local variable hides the component's own transform property inside the method. A
        // job class other than the three handled ones, or an index with no formation child,
        // returns Vector3.zero.
        Transform transform = null;
        if (jc == eJobClass.Archer)
        {
            m_Formation_Archer.TryGetValue(index, out transform);
        }
        else if (jc == eJobClass.Rider)
        {
            m_Formation_Rider.TryGetValue(index, out transform);
        }
        else if (jc == eJobClass.Spear)
        {
            m_Formation_Spear.TryGetValue(index, out transform);
        }

        Vector3 result = Vector3.zero;
        if (transform == null)
            return result;

        result = transform.localPosition;
        return result;
    }


    /// <summary>
    /// For each class, maps formation index to the child transform whose localPosition is that
    /// soldier's offset. Filled in coInitOnce from the formation prefabs and read by
    /// GetFormationOffset.
    /// </summary>
    Dictionary<int, Transform> m_Formation_Archer = new Dictionary<int, Transform>();
    Dictionary<int, Transform> m_Formation_Rider = new Dictionary<int, Transform>();
    Dictionary<int, Transform> m_Formation_Spear = new Dictionary<int, Transform>();

    /// <summary>
    /// Marker children of this controller. They are hidden at load time, and the left and right
    /// ones bound the world camera's FOV.
    /// </summary>
    private GameObject m_map_center_obj;
    private GameObject m_map_left_obj;
    private GameObject m_map_right_obj;

    /// <summary>
    /// Assigned in coInitOnce from the world manager's CameraRoot child and exposed through the
    /// CameraRoot property.
    /// </summary>
    [SerializeField] private CameraRoot m_CameraRoot = null;
    /// <summary>
    /// Collider on this controller's own GameObject. RaycastToBottomCollider and pawn drag arrows
    /// use it to get a world point when the pointer is not over a tile.
    /// </summary>
    private Collider m_bottomCollider;

    public void ShutDownBattlenet(bool _sendBattleLogout)
    {
        // The one-argument overload always destroys the board manager.
        ShutDownBattlenetProcess(_sendBattleLogout, true);
    }

    public void ShutDownBattlenet(bool _sendBattleLogout, bool _destoryBoardManager)
    {
        ShutDownBattlenetProcess(_sendBattleLogout, _destoryBoardManager);
    }

    private void ShutDownBattlenetProcess(bool _sendBattleLogout, bool _destoryBoardManager)
    {
        // battle packet list clear
        if(BattleNetPacketManager.Instance != null)
            BattleNetPacketManager.Instance.Init();

        // all channel end procedure cancel
        if (m_myUser != null)
        {
            // Coroutines on both users and on SoulzFactory are stopped so their pending work does
            // not keep running after the board is torn down below. The packet list has already
            // been re-initialised just before this.
            m_myUser.StopAllCoroutines();
        }
        if (m_opponentUser != null)
        {
            m_opponentUser.StopAllCoroutines();
        }
        if (SoulzFactory.Instance != null)
        {
            SoulzFactory.Instance.StopAllCoroutines();
        }

        // board destroy & deactive, scene base object
        if (_destoryBoardManager)
        {
            // board manager destory
            if (m_boardManager != null)
            {
                // The board's own ExplicitDestroy runs before its GameObject is destroyed, and the
                // reference is then cleared so later null checks skip it. When the board is
                // destroyed this controller's whole GameObject is deactivated; when the board is
                // kept only this component is disabled, which stops Update.
                m_boardManager.ExplicitDestroy();
                Destroy(m_boardManager.gameObject);
                m_boardManager = null;
            }

            // object deactive 
            gameObject.SetActive(false);
        }
        else
        {
            // battlenet controller deactive
            this.enabled = false;
        }

        // battle user logout send
        if (_sendBattleLogout)
        {
            // Logout is sent last, after local teardown, and only if BattleNet still exists.
            if (BattleNet.Instance != null)
                BattleNet.Instance.Send(BattleNetPacketSend.BattleLogout);
        }
    }

    /// <summary>
    /// 아티팩트 메시지를 출력시 아이콘을 얻기위해.
    /// </summary>
    public GameObject GetResIcon(int team)
    {
        // Asks the HUD for my side's resource icon when the team equals mine, otherwise for the
        // opponent's.
        return m_Hud_N.GetResIcon(m_myUser.Team == team);
    }


    public UICardBase_N GetHandCardFromTid(int _tid)
    {
        if (m_Hud_N == null)
            return null;
        return m_Hud_N.GetCardFromTid(_tid);
    }

    public void ReqQuitBattle()
    {
        // Passes the opponent's team number to BattleNet.CheatWinLose. EscapeProcess uses this for
        // live battles after the player confirms quitting.
        BattleNet.Instance.CheatWinLose(m_opponentUser.Team);
    }


#region for_network
    public void Disconnect_And_GoToLobby()
    {
        Disconnect_And_GoToLobby(false);
    }

    public void Disconnect_And_GoToLobby(bool _send_battle_logout)
    {
        // Hides the reconnect popup first. If requested, logout is sent here, which is why
        // ShutDownBattlenet is called with false: otherwise it would be sent twice. The board is
        // then destroyed, the socket disconnected and the lobby scene loaded.
        UIPopup_NotifyReconnect.HideUIHelper();

        if (_send_battle_logout)
        {
            BattleNet.Instance.Send(BattleNetPacketSend.BattleLogout);
        }

        ShutDownBattlenet(false);
        BattleNet.Instance.Disconnect();
        SoulzMain.Instance.ChangeScene(SceneName.lobby);
    }
#endregion



#region private_members
    /// <summary>
    /// Yaw of the world camera, recorded after the FOV reset during loading.
    /// </summary>
    private float m_CameraOriginAngleY = 0.0f;
    /// <summary>
    /// Time.time of the last auto-guide or auto-battle step. Update compares the elapsed time
    /// against AutoGuideDelay or AutoBattleDelay to space steps out, and any manual selection
    /// resets it.
    /// </summary>
    private float m_lastShowHandGuideAutoTime = 0.0f;
    /// <summary>
    /// Time.time of the last tutorial touch. A touch that comes less than m_tutorialTouchDelay
    /// after it is ignored, and the timestamp is updated even then.
    /// </summary>
    private float m_lastTutorialTouchTime = 0.0f;

    /// <summary>
    /// Set when the player confirms quitting. ClearChallenge also writes it, and the
    /// Basic-challenge path passes it on to ClearChallenge.
    /// </summary>
    public bool m_forcedQuitBattle = false;
    /// <summary>
    /// Set by ClearChallengeIntro when the first challenge's intro is skipped.
    /// </summary>
    public bool m_skippedChallengeIntro = false;

    /// <summary>
    /// Minimum gap of 0.1 seconds between tutorial touches.
    /// </summary>
    private const float m_tutorialTouchDelay = 0.1f;
#endregion

#region play_camera_ani
    public void PlayCameraAniWith(int tid, string _aniName, Vector3 offset, int team, bool opponentPlay)
    {
        // No camera direction is played on low graphics, for tids with no CameraDirection row, or
        // for rows whose StartType is 0.
        if (SoulzMain.s_graphic == eGraphicOption.Low)
            return;

        if (!TBL.Container<TBL.FXTable.CameraDirectionManager, TBL.FXTable.CameraDirection, int>.map.ContainsKey(tid))
            return;

        if (TBL.Container<TBL.FXTable.CameraDirectionManager, TBL.FXTable.CameraDirection, int>.map[tid].StartType == 0)
            return;

        TBL.FXTable.CameraDirection table = TBL.Container<TBL.FXTable.CameraDirectionManager, TBL.FXTable.CameraDirection, int>.map[tid];

        BattlenetWorldManager world_manager = GetWorldManager();

        // The world manager plays the named camera animation and returns its duration. The same
        // duration is used for the camera direction and for the input lock below.
        float duration = world_manager.PlayCameraAni(_aniName);

        // Team 2 views the world rotated 180 degrees, so the offset is mirrored in X and Z: (1, 0,
        // 2) becomes (-1, 0, -2). Y does not change.
        if (team == 2)
        {
            offset.x *= -1;
            offset.z *= -1;
        }

        Vector3 Position = new Vector3(table.StartPosX, table.StartPosY, table.StartPosZ) + offset;
        Quaternion Angle = Quaternion.Euler(table.StartRotX, table.StartRotY, table.StartRotZ);
        float Speed = 0.0f;

        // Only StartType 2 moves the camera at StartMoveSpeed. Every other non-zero type passes a
        // speed of 0.
        if (table.StartType == 2)
            Speed = table.StartMoveSpeed;

        m_CameraRoot.SetDirection(Position, Angle, duration, Speed, opponentPlay);

        // For a positive duration, input is blocked and the send-queue arrow is hidden until a
        // timer of the same length turns both back on. A zero duration leaves both as they were.
        if (duration > 0.0f)
        {
            m_isPlayingCameraAni = true;
            BattleNet.Instance.ActiveSendQueueArrow(false);

            SoulzUnityExtention.WaitCoroutine
            (
                this
                , duration
                , () =>
                {
                    m_isPlayingCameraAni = false;
                    BattleNet.Instance.ActiveSendQueueArrow(true);
                }
            );
        }
    }
#endregion


public bool RaycastToBottomCollider(out RaycastHit hit_info, Vector3 screen_point)
{
    // Without a collider, hit_info is a default value and the result is false. Otherwise a ray
    // from the world camera through the screen point is tested against this collider alone, with
    // no distance limit.
    if (m_bottomCollider == null)
    {
        hit_info = new RaycastHit();
        return false;
    }

    Ray ray = SoulzMain.Instance.GetWorldCamera().ScreenPointToRay(screen_point);
    var result = m_bottomCollider.Raycast(ray, out hit_info, float.MaxValue);
    return result;
}

    public BattlenetUser GetActiveTurnUser()
    {
        BattlenetUser user = null;
        // My user is checked first. If neither user has the active turn the result is null.
        if (m_myUser.IsActiveTurn)
            user = m_myUser;
        else if (m_opponentUser.IsActiveTurn)
            user = m_opponentUser;

        return user;
    }

    public UICard3dAnimator GetCard3DAnimator()
    {
        return m_Card3D_Animator;
    }


#region OnEscapeKeyPress
    /// <summary>
    /// Escape is ignored until this is set. coInitOnce resets it to false at the start of each
    /// battle.
    /// </summary>
    [SerializeField]
    public bool m_RepliedAllHand = false;

    public void OnEscapeKeyPress()
    {
        // Order of escape handling: the deck panel gets the key first, the key is dropped while
        // disconnected or while an end-battle or end-single-battle packet is being processed, and
        // otherwise EscapeProcess runs with the escape-key flag.
        if (m_RepliedAllHand == false)
            return;

        var deck_panel = UIManager.Instance.GetUI_N<UIDeckPanel_New>() as UIDeckPanel_New;

        if (deck_panel != null)
        {
            if (deck_panel.OnEscapeKeyProcess() == true)
            {
                return;
            }
        }

        if (BattleNet.Instance.IsConnected() == false)
            return;
        if (BattleNetPacketManager.Instance.IsPacketProcessing(BattleNetPacketReply.EndBattle) == true)
            return;
        if (BattleNetPacketManager.Instance.IsPacketProcessing(BattleNetPacketReply.EndSingleBattle) == true)
            return;

        EscapeProcess(true);
    }

    public void EscapeProcess(bool esckey = false)
    {
        // Does nothing while card selection or either battle-start panel is shown.
        if (UIManager.Instance.IsActiveUI(typeof(UIBattleCardSelectNew)) == true)
            return;
        if(UIManager.Instance.IsActiveUI(typeof(UIBattleStart)) == true)
            return;
        if (UIManager.Instance.IsActiveUI(typeof(UIBattleStart_Arena)) == true)
            return;

        // Only for the escape key: the HUD may take it, and a current card or pawn selection is
        // cleared instead of offering to quit.
        if (esckey == true)
        {
            if (m_Hud_N != null && m_Hud_N.OnEscapeKeyProcess() == true)
                return;

            if (m_selectedCard != null || m_selectedPawn != null)
            {
                DeSelect();
                return;
            }
        }

        int challengeId = BattleNet.Instance.GetChallengeTid();
        var tblChall = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(challengeId);

        bool isFirstChallenge = false;
        // The challenge counts as a first challenge when the tutorial manager says so, its row is
        // in Challenge mode, and the user's saved single_tutorial_tid is below this challenge id.
        // Then escape skips the intro through ClearChallengeIntro instead of asking to quit.
        if (TutorialManager.Instance.IsPlayFirstChallengeTid(challengeId) && 
            tblChall != null && tblChall.ModeTypeToEnum() == eSingleModeType.Challenge &&
            SoulzData.mainData.t_user.single_tutorial_tid < challengeId)
            isFirstChallenge = true;

        if (isFirstChallenge == true)
        {
            ClearChallengeIntro();
        }
        else
        {
            int strTid = 0;
            // The prompt text uses one string-table entry for observers and replays and another
            // for every other battle.
            if (BattleNet.Instance.IsObserver() || BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay)
                strTid = 1000000004;
            else
                strTid = 1000000005;

            string msg = TableUtil.GetString(strTid);
            UIPopUp_QuitApp.ShowUIHelper
            (
                UIPopUp_QuitApp.eLayout.YesNo, msg
                , (UIPopUp_QuitApp.eAskResult __ask_result) =>
                {
                    if (__ask_result == UIPopUp_QuitApp.eAskResult.Yes)
                    {
                        m_forcedQuitBattle = true;

                        // On Yes the exit path is chosen in this order: Basic challenges are
                        // cleared, replays end the replay, a null socket or observer goes to the
                        // lobby, and a live battle asks the server to end the match.
                        if (tblChall != null && tblChall.ModeTypeToEnum() == eSingleModeType.Basic)
                        {
                            ClearChallenge(tblChall, m_forcedQuitBattle);
                        }
                        else if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay)
                        {
                            EndReplay();
                        }
                        else if (BattleNet.Instance.IsNullSocket() || BattleNet.Instance.IsObserver())
                        {
                            Disconnect_And_GoToLobby();
                        }
                        else
                        {
                            ReqQuitBattle();
                        }
                    }
                }
            );
        }
    }

    public void EndReplay()
    {
        // Stops the tutorial and all guides, drops queued AI orders, pending sends and packets,
        // clears the board and the selection, hides the battle panels and resets time scale. It
        // then tears down HUD text, hides skill grids, stops the camera animation and shows the
        // observer panel.
        TutorialManager.Instance.Stop();
        HideGuideAll();
        DequeueAiOrderAll();
        BattleNet.Instance.ClearSendQueue();
        BattleNetPacketManager.Instance.ClearPacketQueue();
        BoardManager.Instance.ClearBoard();
        DeSelect();
        UIManager.Instance.HideUI_N<UIPopUp_BattleHistory>();
        UIManager.Instance.HideUI_N<UIBattleHudNew>();
        UIManager.Instance.HideUI_N<UIBattleTurnoverNew>();
        UIManager.Instance.HideUI_N<UIPopUp_QuitApp>();
        Time.timeScale = TableUtil.Define.TimeScaleBase;
        UIHudTextManager.Instance.ExplicitDestroy();
        UIManager.Instance.HideUI_N<UIBattleSkillGrid_A_New>();
        UIManager.Instance.HideUI_N<UIBattleSkillGrid_B_New>();
        m_worldManager.StopCameraAni();
        UIObserverPanel_New.ShowUIHelper();
    }
#endregion

#region AIOrder
    /// <summary>
    /// Scripted AI orders still to play for the current challenge, in table order. CheckAIOrder
    /// reads and removes them from the front.
    /// </summary>
    [SerializeField]
    List<TBL.ChallengeTable.AIOrder> AIOrders = new List<TBL.ChallengeTable.AIOrder>();
    /// <summary>
    /// IDs of direction orders (action type 2001) that have already been sent. Such orders stay at
    /// the front of the queue, so this set is what keeps each one from being sent again every
    /// frame.
    /// </summary>
    HashSet<int> m_CompleteAIOrderID = new HashSet<int>();

    /// <summary>
    /// Countdown in seconds for the front order. It is reloaded from the order's Delay whenever a
    /// different order reaches the front.
    /// </summary>
    float CheckAIOrderTime = 1.0f;
    /// <summary>
    /// ID of the order that owns the countdown; -1 means no order has been seen yet.
    /// </summary>
    int CheckAIOrderID = -1;

    public void DequeueAiOrderAll()
    {
        // Drops every queued order. The set of sent direction IDs is kept.
        AIOrders.Clear();
    }

    public void DequeueAiOrder(int _tid)
    {
        // Removes only the first order with this ID; an ID not in the queue is ignored.
        int ret = AIOrders.FindIndex(x => x.ID == _tid);
        if (ret >= 0)
        {
            AIOrders.RemoveAt(ret);
        }
    }

    void DequeueAiOrder()
    {
        // Removes the front order; an empty queue is left as it is.
        if (AIOrders.Count <= 0)
            return;

        AIOrders.RemoveAt(0);
    }

    bool HasMyTurnAiOrder()
    {
        // True only during my active turn when the front order's Turn equals m_turnNumber. Later
        // orders for the same turn wait until the front one is consumed.
        return m_myUser.IsActiveTurn && this.AIOrders.Count > 0
            && (this.AIOrders[0].Turn == this.m_turnNumber);
    }

    void CheckAIOrder(out bool isPlayingAutoBattle)
    {
        // Returns early, reporting no auto-play, when there is no packet manager or local user, no
        // orders, no open and connected socket, or a reply is still awaited.
        isPlayingAutoBattle = false;

        if (BattleNetPacketManager.Instance == null)
            return;

        if (m_myUser == null)
            return;

        if (AIOrders.Count <= 0)
            return;

        if (BattleNet.Instance.IsOpenSocket() == false)
            return;

        if (BattleNet.Instance.IsConnected() == false)
            return;

        if (BattleNet.Instance.m_waitPacket != null)
            return;

        bool isMyTurn = HasMyTurnAiOrder();
        // A non-empty packet queue counts as auto-play and nothing is sent, so the next order
        // waits until the queued packets have been played.
        if (BattleNetPacketManager.Instance.isEmptyPacketQueue() == false)
        {
            isPlayingAutoBattle = true;
        }
        else if (isMyTurn)
        {
            isPlayingAutoBattle = true;
            var aiOrder = AIOrders[0];
            // The first frame that sees a new front order only starts its countdown. With Delay
            // 1.5, for example, the order runs on the first frame at least 1.5 seconds later.
            if (CheckAIOrderID != aiOrder.ID)
            {
                CheckAIOrderID = aiOrder.ID;
                CheckAIOrderTime = aiOrder.Delay;
                return;
            }

            CheckAIOrderTime -= Time.deltaTime;
            if (CheckAIOrderTime > 0) return;

            // Action type 2001 sends a direction request once and stops a running tutorial first.
            // It is neither dequeued nor reported as auto-play, so it stays at the front until
            // DequeueAiOrder(int) or DequeueAiOrderAll removes it.
            if (aiOrder.ActionType == 2001)
            {
                isPlayingAutoBattle = false;
                if (m_CompleteAIOrderID.Contains(aiOrder.ID) == false)
                {
                    if (TutorialManager.Instance.IsPlaying())
                    {
                        TutorialManager.Instance.Stop();
                    }
                    BattleNet.Instance.DirectionReq(aiOrder.ID);
                    m_CompleteAIOrderID.Add(aiOrder.ID);
                }
            }
            else
            {
                // TargetTileID and AimTileID are tile indices that Util.indexToTile turns into x/z
                // coordinates.
                TILE_POS targetTile = Util.indexToTile(aiOrder.TargetTileID);
                TILE_POS aimTile = Util.indexToTile(aiOrder.AimTileID);

                ulong uid = 0;
                // The acting uid comes from the pawn on the target tile, or else from the hand
                // card with TargetTID. If that pawn or card is not there yet, the order waits for
                // a later frame. With neither target set, only the listed action types go on, with
                // uid 0.
                if (aiOrder.TargetTileID > 0)
                {
                    var pawn = BoardManager.Instance.FindPawn(targetTile.x, targetTile.z);
                    if (pawn == null)
                        return;
                    uid = pawn.Data.uid;
                }
                else if (aiOrder.TargetTID > 0)
                {
                    var card = m_Hud_N.GetCardFromTid(aiOrder.TargetTID);
                    if (card == null)
                        return;
                    uid = card.GetCardData().uid;
                    if (uid < 0)
                        return;
                }
                else if (
                aiOrder.ActionType != 0 &&
                aiOrder.ActionType != 1001 &&
                aiOrder.ActionType != 1101 &&
                aiOrder.ActionType != 2001 &&
                aiOrder.ActionType != 3001 &&
                aiOrder.ActionType != 4001 &&
                aiOrder.ActionType != 5001 &&
                aiOrder.ActionType != 4)
                {
                    return;
                }

                // Dispatch by action type: 0 ends the turn, 1 plays the card at the aim tile, 2
                // moves, 3 attacks, and any other type sends a direction request with the order
                // ID. The order is then removed so the next one can start its countdown.
                if (aiOrder.ActionType == 0)
                {
                    BattleNet.Instance.EndTurnReq(m_turnNumber);
                }
                else if (aiOrder.ActionType == 1)
                {
                    BattleNet.Instance.UseCardReq(uid, aimTile.x, aimTile.z);
                }
                else if (aiOrder.ActionType == 2)
                {
                    BattleNet.Instance.MoveReq(uid, aimTile.x, aimTile.z);
                }
                else if (aiOrder.ActionType == 3)
                {
                    BattleNet.Instance.AttackReq(uid, aimTile.x, aimTile.z);
                }
                else
                {
                    BattleNet.Instance.DirectionReq(aiOrder.ID);
                }

                DequeueAiOrder();
            }
        }
        else if (this.AIOrders.Count > 0)
        {
            isPlayingAutoBattle = true;
        }
    }
#endregion

#region Update / LateUpdate
    void Update()
    {
        // Scripted AI runs before input handling so that its auto-play flag can decide which input
        // branch runs below.
        bool isPlayingAutoBattle = false;
        if (BattleNet.Instance.IsSingleMode())
        {
            CheckAIOrder(out isPlayingAutoBattle);
        }

        // temp key process
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKeyDown(KeyCode.F9))
            {
                if (SoulzMain.GetActiveScene() == SceneName.battleNet)
                    BattleNet.Instance.SendReconnectReq();
            }

            if (Input.GetKeyDown(KeyCode.Alpha1))
                BattleNet.Instance.UseEmoticonReq(1);
            if (Input.GetKeyDown(KeyCode.Alpha2))
                BattleNet.Instance.UseEmoticonReq(2);
            if (Input.GetKeyDown(KeyCode.Alpha3))
                BattleNet.Instance.UseEmoticonReq(3);
            if (Input.GetKeyDown(KeyCode.Alpha4))
                BattleNet.Instance.UseEmoticonReq(4);
            if (Input.GetKeyDown(KeyCode.Alpha0))
                UIManager.Instance.GetUI_N<UIBattleHudNew>().AddGainGold(0,2,1);
        }

        // No battle processing while a scene change is in progress, outside the battle scene, or
        // before the local user and the HUD exist.
        if (SoulzMain.IsChangingScene())
            return;

        if (SoulzMain.GetActiveScene() != SceneName.battleNet)
            return;

        if (m_myUser == null)
            return;

        if (m_Hud_N == null)
            return;

        // The branch order picks the input handler. Single-mode auto-play without a tutorial, and
        // replay_challenge without a tutorial, take no input here. Observers and replays get
        // view-only selection. replay_challenge or a connected socket get live play. Anything else
        // only handles tutorial touches.
        if (BattleNet.Instance.IsSingleMode() && isPlayingAutoBattle == true && TutorialManager.Instance.IsPlaying() == false)
        {
            if (Util.GetPointUp() == true)
            {

            }
        }
        else if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge && TutorialManager.Instance.IsPlaying() == false)
        {
        }
        else if (BattleNet.Instance.IsObserver() || BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay)
        {
            InputProcess_NoPlay();
        }
        else if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge || BattleNet.Instance.IsConnected() == true)
        {
            // mask process
            if (m_myUser.IsActiveTurn)
            {
                // Auto-guide and auto-battle steps run only during my active turn, with guides or
                // auto battle on, no tutorial playing and the HUD active. Any other state hides
                // all auto guides.
                if (BattleNet.Instance.IsShowGuideAuto() == true || BattleNet.Instance.IsAutoBattle() == true)
                {
                    if (TutorialManager.Instance.IsPlaying() == false)
                    {
                        if (m_Hud_N.IsActiveUI())
                        {
                            // Steps are spaced by AutoGuideDelay, or by AutoBattleDelay when auto
                            // battle is on. With a delay of 2 seconds, a step at t=10 blocks the
                            // next one until t=12. The timestamp is updated before the step runs.
                            bool time_compare = (Time.time - m_lastShowHandGuideAutoTime >= TableUtil.Define.AutoGuideDelay);
                            if (BattleNet.Instance.IsAutoBattle() == true)
                                time_compare = (Time.time - m_lastShowHandGuideAutoTime >= TableUtil.Define.AutoBattleDelay);

                            if (time_compare)
                            {
                                m_lastShowHandGuideAutoTime = Time.time;

                                // A step only runs with an empty packet queue and no awaited
                                // reply; otherwise guides are hidden. A selected card or pawn is
                                // continued when the field guide is hidden. With nothing selected,
                                // a new hand-level suggestion is made only when no hand guide,
                                // field guide or turn recommendation is already shown.
                                if (BattleNetPacketManager.Instance.isEmptyPacketQueue() && BattleNet.Instance.m_waitPacket == null)
                                {
                                    if (m_selectedCard != null)
                                    {
                                        if (m_fieldGuide != null && m_fieldGuide.gameObject.activeSelf == false)
                                        {
                                            ProcessGuideAuto_SelectCard();
                                        }
                                    }
                                    else if (m_selectedPawn != null)
                                    {
                                        if (m_fieldGuide != null && m_fieldGuide.gameObject.activeSelf == false)
                                        {
                                            ProcessGuideAuto_SelectPawn();
                                        }
                                    }
                                    else
                                    {
                                        UIHandGuide_Auto handGuideAuto = UIManager.Instance.GetHandGuideAuto();

                                        // Check UI-Battle for when Hud frame is complete
                                        if (handGuideAuto != null && handGuideAuto.gameObject.activeSelf == false &&
                                            m_fieldGuide != null && m_fieldGuide.gameObject.activeSelf == false &&
                                            m_Hud_N != null && m_Hud_N.m_TurnRecommend != null && m_Hud_N.m_TurnRecommend.activeSelf == false)
                                        {
                                            ProcessGuideAuto_Hand();
                                        }
                                    }
                                }
                                else
                                {
                                    HideGuideAutoAll();
                                }
                            } 
                        }
                        else
                        {
                            HideGuideAutoAll();
                        }
                    }
                    else
                    {
                        HideGuideAutoAll();
                    }
                }
                else
                {
                    HideGuideAutoAll();
                }
            }
            else
            {
                HideGuideAutoAll();
            }

            // Live input is processed every frame in this branch, whether or not a guide step ran.
            InputProcess_N();
        }
        else
        {
            // using no netsocket process
            if (TutorialManager.Instance.IsPlaying() && TutorialManager.Instance.HasTouchCommand() && TutorialManager.Instance.GetCurrentClip() != null)
            {
                // Without a socket, tutorial clips with input lock advance on pointer release,
                // with the same m_tutorialTouchDelay spacing as live tutorials.
                var tut_row = TutorialManager.Instance.GetCurrentClip();

                if (Util.GetPointUp() && tut_row.UseInputLock())
                {
                    float delta = Time.time - m_lastTutorialTouchTime;
                    m_lastTutorialTouchTime = Time.time;
                    bool exit_func = (delta < m_tutorialTouchDelay);
                    if (exit_func)
                        return;

                    InputProcess_Tutorial(tut_row);
                }
            }
        }
    }

    public void ProcessGuideAuto_SelectPawn()
    {
        // The hand guide is hidden first, because a pawn-level field guide replaces it.
        UIManager.Instance.HideHandGuideAuto();

        if (m_selectedPawn != null && m_fieldGuide != null)
        {
            // Enemy pawns get no guide. In auto battle the selection is dropped so that the next
            // step can choose something else.
            if (m_selectedPawn.Team() == eTeam.EnemyTeam)
            {
                if (BattleNet.Instance.IsAutoBattle() == true)
                {
                    DeSelect();
                }
                return;
            }

            bool canMoveEnable = false;
            bool canAttackEnable = false;

            // Moving onto an empty enemy base the pawn can reach comes before every other pawn
            // option.
            var enemyBaseTile = BoardManager.Instance.BaseTile(m_opponentUser.Team);
            if (enemyBaseTile.GetPawn() == null)
            {
                if (m_selectedPawn.IsMoveTile(enemyBaseTile) == true)
                {
                    AutoBattleOrGuide(eAutoGuideType.Move, enemyBaseTile);
                    return;
                }
            }

            // isBase2Unit is true when some enemy pawn can move next to my base. In that case,
            // moving into my own empty base is the next option.
            var base_tile = BoardManager.Instance.BaseTile(m_myUser.Team);
            var enemyPawns = BoardManager.Instance.m_pawnList.FindAll(x => x.Team() == eTeam.EnemyTeam);
            bool isBase2Unit = enemyPawns.Exists(x => x.IsAroundMove(base_tile.m_x, base_tile.m_z) == true);
            if (base_tile.GetPawn() == null)
            {
                if (m_selectedPawn.IsMoveTile(base_tile) == true)
                {
                    if (isBase2Unit == true)
                    {
                        AutoBattleOrGuide(eAutoGuideType.Move, base_tile);
                        return;
                    }
                }
            }

            // Move and attack availability come from the pawn itself. The block below may still
            // switch off moving.
            if (m_selectedPawn.CanMoveEnable())
            {
                canMoveEnable = true;
            }

            if (m_selectedPawn.CanAttackEnable())
            {
                canAttackEnable = true;
            }

            // blocking process
            if (isBase2Unit == true && m_selectedPawn.GetTile() == base_tile)
            {
                // A pawn standing on my threatened base is kept there (moving disabled) when no
                // hero or unit card is playable, or when, being a non-couple pawn, a playable card
                // of the other category and the same class could join it. A couple pawn, or a pawn
                // with no matching card, may still move.
                bool isActiveUnit = true;
                var usableCards_unit = UIManager.Instance.GetUI_N<UIBattleHudNew>().GetCostActiveHeroOrUnit();

                if (usableCards_unit.Count <= 0)
                {
                    isActiveUnit = false;
                }
                else if (m_selectedPawn.IsCouple() == false)
                {
                    if (m_selectedPawn.HasHero())
                    {
                        if (usableCards_unit.Exists(x => x.GetCardCategory() == CardCategory.Unit && x.GetJobClass() == m_selectedPawn.m_jobClass))
                        {
                            isActiveUnit = false;
                        }
                    }
                    else if (usableCards_unit.Exists(x => x.GetCardCategory() == CardCategory.Hero && x.GetJobClass() == m_selectedPawn.m_jobClass))
                    {
                        isActiveUnit = false;
                    }
                }

                if (canMoveEnable == true && isActiveUnit == false)
                {
                    canMoveEnable = false;
                }
            }

            // Both possible: table-driven order. Only attack or only move: that path. Neither:
            // auto battle drops the selection.
            if (canMoveEnable && canAttackEnable)
            {
                ProcessGuideAuto_SelectPawn_AttackMove();
            }
            else if (canAttackEnable)
            {
                ProcessGuideAuto_SelectPawn_Attack();
            }
            else if (canMoveEnable)
            {
                ProcessGuideAuto_SelectPawn_Move();
            }
            else if (BattleNet.Instance.IsAutoBattle() == true)
            {
                DeSelect();
            }
        }
    }

    void ProcessGuideAuto_SelectPawn_AttackMove()
    {
        // Guide rows for the combined case by class: spear 1, rider 2, any other class 3.
        // FirstOrder 1 tries a move first and falls back to attacking; FirstOrder 2 tries an
        // attack first and falls back to moving. Any other FirstOrder does nothing.
        TBL.ClientTable.DefineFieldUnitGuide table;

        if (m_selectedPawn.m_jobClass == eJobClass.Spear)
        {
            table = TBL.Container<TBL.ClientTable.DefineFieldUnitGuideManager, TBL.ClientTable.DefineFieldUnitGuide, int>.GetData(1);
        }
        else if (m_selectedPawn.m_jobClass == eJobClass.Rider)
        {
            table = TBL.Container<TBL.ClientTable.DefineFieldUnitGuideManager, TBL.ClientTable.DefineFieldUnitGuide, int>.GetData(2);
        }
        else
        {
            table = TBL.Container<TBL.ClientTable.DefineFieldUnitGuideManager, TBL.ClientTable.DefineFieldUnitGuide, int>.GetData(3);
        }

        if (table.FirstOrder == 1)
        {
            var base_tile = BoardManager.Instance.BaseTile(m_myUser.Team);
            // Move candidates leave out my own base and any trapped tile.
            List<Tile_N> moveEnableList = m_selectedPawn.CollectMoveEnableTiles();
            if (moveEnableList.Contains(base_tile))
                moveEnableList.Remove(base_tile);

            moveEnableList = moveEnableList.FindAll(x => x.HasBuff(eBuffTid.Trap) == false);
            if (moveEnableList.Count > 0)
            {
                // Rules are tried in row order. The first rule whose filter keeps any tile
                // decides, and a random tile from that result is the target. A blank rule type
                // ends the list.
                for (int i = 0; i < table.Type1.Count; ++i)
                {
                    string Type1 = table.Type1[i];
                    string Value1 = table.Value1[i];

                    if (string.IsNullOrEmpty(Type1))
                        break;

                    var calList = CalFieldUnitGuide_Move(moveEnableList, Type1, Value1);

                    if (calList.Count > 0)
                    {
                        Tile_N target_tile = calList[UnityEngine.Random.Range(0, calList.Count)];

                        AutoBattleOrGuide(eAutoGuideType.Move, target_tile);
                        return;
                    }
                }
            }

            ProcessGuideAuto_SelectPawn_Attack();
        }
        else if (table.FirstOrder == 2)
        {
            // Attack rules narrow one shared list in sequence, stopping at a blank type or when
            // nothing is left. A random surviving tile is the target.
            var attackEnableTiles = m_selectedPawn.CollectAttackEnableTiles();
            for (int i = 0; i < table.Type1.Count; ++i)
            {
                string Type1 = table.Type1[i];
                string Value1 = table.Value1[i];

                if (string.IsNullOrEmpty(Type1))
                    break;

                CalFieldUnitGuide_Attack(m_selectedPawn, ref attackEnableTiles, Type1, Value1);
                if (attackEnableTiles.Count <= 0)
                    break;
            }

            if (attackEnableTiles.Count > 0)
            {
                Tile_N target_tile = attackEnableTiles[UnityEngine.Random.Range(0, attackEnableTiles.Count)];

                AutoBattleOrGuide(eAutoGuideType.Attack, target_tile);
                return;
            }

            ProcessGuideAuto_SelectPawn_Move();
        }
    }

    void ProcessGuideAuto_SelectPawn_Attack()
    {
        // Attack-only rows by class: spear 7, rider 8, others 9.
        TBL.ClientTable.DefineFieldUnitGuide table;
        if (m_selectedPawn.m_jobClass == eJobClass.Spear)
        {
            table = TBL.Container<TBL.ClientTable.DefineFieldUnitGuideManager, TBL.ClientTable.DefineFieldUnitGuide, int>.GetData(7);
        }
        else if (m_selectedPawn.m_jobClass == eJobClass.Rider)
        {
            table = TBL.Container<TBL.ClientTable.DefineFieldUnitGuideManager, TBL.ClientTable.DefineFieldUnitGuide, int>.GetData(8);
        }
        else
        {
            table = TBL.Container<TBL.ClientTable.DefineFieldUnitGuideManager, TBL.ClientTable.DefineFieldUnitGuide, int>.GetData(9);
        }

        List<Tile_N> attackEnableList = m_selectedPawn.CollectAttackEnableTiles();

        for (int i = 0; i < table.Type1.Count; ++i)
        {
            string Type1 = table.Type1[i];
            string Value1 = table.Value1[i];

            if (string.IsNullOrEmpty(Type1))
                break;

            CalFieldUnitGuide_Attack(m_selectedPawn, ref attackEnableList, Type1, Value1);

            if (attackEnableList.Count <= 0)
                break;
        }

        if (attackEnableList.Count > 0)
        {
            Tile_N target_tile = attackEnableList[UnityEngine.Random.Range(0, attackEnableList.Count)];

            AutoBattleOrGuide(eAutoGuideType.Attack, target_tile);
            return;
        }

        // If the rules leave nothing, auto battle picks a random tile from a fresh attack
        // collection. Manual mode shows no guide in that case.
        if (BattleNet.Instance.IsAutoBattle())
        {
            attackEnableList = m_selectedPawn.CollectAttackEnableTiles();
            Tile_N target_tile = attackEnableList[UnityEngine.Random.Range(0, attackEnableList.Count)];

            AutoBattleOrGuide(eAutoGuideType.Attack, target_tile);
        }
    }

    void ProcessGuideAuto_SelectPawn_Move()
    {
        // Move-only rows by class: spear 4, rider 5, others 6.
        TBL.ClientTable.DefineFieldUnitGuide table;

        if (m_selectedPawn.m_jobClass == eJobClass.Spear)
        {
            table = TBL.Container<TBL.ClientTable.DefineFieldUnitGuideManager, TBL.ClientTable.DefineFieldUnitGuide, int>.GetData(4);
        }
        else if (m_selectedPawn.m_jobClass == eJobClass.Rider)
        {
            table = TBL.Container<TBL.ClientTable.DefineFieldUnitGuideManager, TBL.ClientTable.DefineFieldUnitGuide, int>.GetData(5);
        }
        else
        {
            table = TBL.Container<TBL.ClientTable.DefineFieldUnitGuideManager, TBL.ClientTable.DefineFieldUnitGuide, int>.GetData(6);
        }
            
        var base_tile = BoardManager.Instance.BaseTile(m_myUser.Team);
        List<Tile_N> moveEnableList = m_selectedPawn.CollectMoveEnableTiles();
        if (moveEnableList.Contains(base_tile))
            moveEnableList.Remove(base_tile);

        moveEnableList = moveEnableList.FindAll(x => x.HasBuff(eBuffTid.Trap) == false);
        if (moveEnableList.Count > 0)
        {
            for (int i = 0; i < table.Type1.Count; ++i)
            {
                string Type1 = table.Type1[i];
                string Value1 = table.Value1[i];

                if (string.IsNullOrEmpty(Type1))
                    break;

                var calList = CalFieldUnitGuide_Move(moveEnableList, Type1, Value1);

                if (calList.Count > 0)
                {
                    Tile_N target_tile = calList[UnityEngine.Random.Range(0, calList.Count)];

                    AutoBattleOrGuide(eAutoGuideType.Move, target_tile);
                    return;
                }
            }
        }

        // The auto-battle fallback takes a random tile from the full move collection, which this
        // time includes my base and trapped tiles.
        if (BattleNet.Instance.IsAutoBattle())
        {
            moveEnableList = m_selectedPawn.CollectMoveEnableTiles();
            Tile_N target_tile = moveEnableList[UnityEngine.Random.Range(0, moveEnableList.Count)];

            AutoBattleOrGuide(eAutoGuideType.Move, target_tile);
        }
    }

    List<Tile_N> CalFieldUnitGuide_Move(List<Tile_N> _tileList, string _TargetType, string _value)
    {
        // Each rule returns a new list and leaves its input unchanged, so the caller can try the
        // next rule on the same candidates. An unknown type string gives an empty list. Values are
        // read with int.Parse.
        var targetType = Util.StringToEnum<eFieldUnitGuide>(_TargetType);
        if (targetType == null)
            return new List<Tile_N>();

        eFieldUnitGuide fieldUnitGuide = (eFieldUnitGuide)targetType;

        if (fieldUnitGuide == eFieldUnitGuide.None)
        {
            // None keeps resource tiles and forward-base tiles.
            return _tileList.FindAll(x => x.GetTileType() == TileResType.Tile_AddResource || x.GetTileType() == TileResType.Tile_ForwardBase);
        }
        else if (fieldUnitGuide == eFieldUnitGuide.Move2Enemy)
        {
            // Move2Enemy 1 keeps tiles with an enemy pawn around them (IsAroundTeamPawn with 4),
            // and 2 keeps the other tiles. Any other value falls through to an empty list.
            int value = int.Parse(_value);
            if (value == 1)
            {
                return _tileList.FindAll(tile => tile.IsAroundTeamPawn(4, eTeam.EnemyTeam) == true);
            }
            else if (value == 2)
            {
                return _tileList.FindAll(tile => tile.IsAroundTeamPawn(4, eTeam.EnemyTeam) == false);
            }
        }
        else if (fieldUnitGuide == eFieldUnitGuide.DistanceFromBase)
        {
            Tile_N Base = null;
            // DistanceFromBase 1 measures from my base and any other value from the enemy base.
            // The nearest tiles are kept, including exact ties: distances 3, 2 and 2 keep both
            // tiles at 2.
            int value = int.Parse(_value);
            if (value == 1)
            {
                Base = BoardManager.Instance.BaseTile(m_myUser.Team);
            }
            else
            {
                Base = BoardManager.Instance.BaseTile(m_opponentUser.Team);
            }

            float maxDistance = float.MaxValue;
            List<Tile_N> selectedTiles = new List<Tile_N>();
            foreach (var it in _tileList)
            {
                float distance = Vector3.Distance(it.transform.position, Base.transform.position);
                if (maxDistance > distance)
                {
                    maxDistance = distance;
                    selectedTiles.Clear();
                    selectedTiles.Add(it);
                }
                else if (maxDistance == distance)
                {
                    selectedTiles.Add(it);
                }
            }

            return selectedTiles;
        }

        return new List<Tile_N>();
    }

    void CalFieldUnitGuide_Attack(Pawn _selectPawn, ref List<Tile_N> _tileList, string _TargetType, string _value)
    {
        // Unlike the move rules, these rewrite the caller's list through ref, so each rule narrows
        // what the previous one left. An unknown type leaves the list unchanged.
        var targetType = Util.StringToEnum<eFieldUnitGuide>(_TargetType);
        if (targetType == null)
            return;

        eFieldUnitGuide fieldUnitGuide = (eFieldUnitGuide)targetType;

        if (fieldUnitGuide == eFieldUnitGuide.DistanceFromBase)
        {
            Tile_N Base = null;
            int value = int.Parse(_value);
            if (value == 1)
            {
                Base = BoardManager.Instance.BaseTile(m_myUser.Team);
            }
            else
            {
                Base = BoardManager.Instance.BaseTile(m_opponentUser.Team);
            }

            float maxDistance = float.MaxValue;
            List<Tile_N> selectedTiles = new List<Tile_N>();
            foreach (var it in _tileList)
            {
                float distance = Vector3.Distance(it.transform.position, Base.transform.position);
                if (maxDistance > distance)
                {
                    maxDistance = distance;
                    selectedTiles.Clear();
                    selectedTiles.Add(it);
                }
                else if (maxDistance == distance)
                {
                    selectedTiles.Add(it);
                }
            }
            _tileList = selectedTiles;
        }
        else if (fieldUnitGuide == eFieldUnitGuide.Attack2Class)
        {
            // Attack2Class takes '|'-separated job class numbers in priority order. The first
            // class that has a pawn in the list narrows the list to those pawns; "2|1" tries class
            // 2, then class 1. If no class matches, the list is left as it was.
            string[] split_list = _value.Split('|');
            foreach (var it in split_list)
            {
                eJobClass eJob = (eJobClass)int.Parse(it);
                var subTiles = _tileList.FindAll(x => x.GetPawn() != null && x.GetPawn().m_jobClass == eJob);
                if (subTiles.Count > 0)
                {
                    _tileList = subTiles;
                    break;
                }
            }
        }
        else if (fieldUnitGuide == eFieldUnitGuide.AttackAmount)
        {
            // AttackAmount 1 keeps the pawns with the fewest soldiers and 2 those with the most,
            // ties kept; tiles without a pawn drop out. With counts 5, 3 and 3, value 1 keeps both
            // 3s and value 2 keeps the 5.
            int value = int.Parse(_value);
            if (value == 1)
            {
                int minAmount = int.MaxValue;
                List<Tile_N> selectedTiles = new List<Tile_N>();
                foreach (var it in _tileList)
                {
                    var pawn = it.GetPawn();
                    if (pawn != null)
                    {
                        if (minAmount > pawn.Data.soldierCount)
                        {
                            minAmount = pawn.Data.soldierCount;
                            selectedTiles.Clear();
                            selectedTiles.Add(it);
                        }
                        else if (minAmount == pawn.Data.soldierCount)
                        {
                            selectedTiles.Add(it);
                        }
                    }
                }
                _tileList = selectedTiles;
            }
            else if (value == 2)
            {
                int maxAmount = 0;
                List<Tile_N> selectedTiles = new List<Tile_N>();
                foreach (var it in _tileList)
                {
                    var pawn = it.GetPawn();
                    if (pawn != null)
                    {
                        if (maxAmount < pawn.Data.soldierCount)
                        {
                            maxAmount = pawn.Data.soldierCount;
                            selectedTiles.Clear();
                            selectedTiles.Add(it);
                        }
                        else if (maxAmount == pawn.Data.soldierCount)
                        {
                            selectedTiles.Add(it);
                        }
                    }
                }
                _tileList = selectedTiles;
            }
        }
        else if (fieldUnitGuide == eFieldUnitGuide.AmountHighLow)
        {
            // AmountHighLow compares each target with the selected pawn: 1 keeps strictly smaller
            // troops and 2 keeps equal or larger ones. A target of 10 soldiers against my 10 is
            // kept by 2 only.
            int value = int.Parse(_value);
            if (value == 1)
            {
                _tileList = _tileList.FindAll(x => x.GetPawn() != null && x.GetPawn().Data.soldierCount < _selectPawn.Data.soldierCount);
            }
            else if (value == 2)
            {
                _tileList = _tileList.FindAll(x => x.GetPawn() != null && x.GetPawn().Data.soldierCount >= _selectPawn.Data.soldierCount);
            }
        }
        else if (fieldUnitGuide == eFieldUnitGuide.Attack2Counter)
        {
            // Attack2Counter 1 keeps only targets that cannot counter-attack from the selected
            // pawn's position, even if that leaves nothing. Value 2 applies the same filter only
            // when something survives it.
            int value = int.Parse(_value);
            if (value == 1)
            {
                _tileList = _tileList.FindAll(x => x.EnabledCounterAttack(_selectPawn.Data.x, _selectPawn.Data.z) == false);
            }
            else if (value == 2)
            {
                var subTiles = _tileList.FindAll(x => x.EnabledCounterAttack(_selectPawn.Data.x, _selectPawn.Data.z) == false);
                if (subTiles.Count > 0)
                {
                    _tileList = subTiles;
                }
            }
        }
    }

    public void ProcessGuideAuto_SelectCard()
    {
        // Card guides replace the hand guide. A card that cannot be used with my current resources
        // gets no guide, and auto battle drops it.
        UIManager.Instance.HideHandGuideAuto();

        if (m_selectedCard != null && m_fieldGuide != null)
        {
            if (m_selectedCard.IsUseActive(m_myUser.ResCount) == false)
            {
                if (BattleNet.Instance.IsAutoBattle() == true)
                {
                    DeSelect();
                }
                return;
            }

            CardCategory cardCategory = m_selectedCard.GetCardCategory();

            if (cardCategory == CardCategory.Magic)
            {
                // Magic targeting rules come from the DefineTacticTarget row keyed by the card
                // tid. AllyType 1 keeps tiles with enemy pawns, 2 keeps tiles with my pawns, and
                // any other value keeps every legal target.
                TBL.ClientTable.DefineTacticTarget table = TBL.Container<TBL.ClientTable.DefineTacticTargetManager, TBL.ClientTable.DefineTacticTarget, int>
                            .GetData(m_selectedCard.GetCardData().tid);

                var base_tile = BoardManager.Instance.BaseTile(m_myUser.Team);
                var targetTiles = BoardManager.Instance.Collect_TargetMagic(m_selectedCard.GetCardData());
                if (table.AllyType == 1)
                {
                    targetTiles = targetTiles.FindAll(x => x.GetPawn() != null && x.GetPawn().Team() == eTeam.EnemyTeam);
                }
                else if (table.AllyType == 2)
                {
                    targetTiles = targetTiles.FindAll(x => x.GetPawn() != null && x.GetPawn().Team() == eTeam.MyTeam);
                }

                if (targetTiles.Count > 0)
                {
                    // Universal
                    List<Tile_N> calTiles = new List<Tile_N>();
                    // All rules are applied in sequence to a copy, stopping only at a blank type.
                    // The first surviving tile in list order is the target, not a random one: a
                    // tile with a pawn gets an attack guide, an empty tile a tactic-tile guide.
                    calTiles.AddRange(targetTiles);
                    for (int i = 0; i < table.Type1.Count; ++i)
                    {
                        string Type1 = table.Type1[i];
                        string Value1 = table.Value1[i];

                        if (string.IsNullOrEmpty(Type1))
                            break;

                        CalTacticTarget(ref calTiles, Type1, Value1);
                    }

                    if (calTiles.Count > 0)
                    {
                        var resultTile = calTiles.First();
                        if (resultTile.GetPawn() != null)
                        {
                            AutoBattleOrGuide(eAutoGuideType.Attack, resultTile);
                        }
                        else
                        {
                            AutoBattleOrGuide(eAutoGuideType.Tactic_tile, resultTile);
                        }
                        return;
                    }

                    // In auto battle the first legal target is used when the rules leave nothing.
                    // Manual mode shows no guide in that case.
                    if (BattleNet.Instance.IsAutoBattle())
                    {
                        var resultTile = targetTiles.First();
                        if (resultTile.GetPawn() != null)
                        {
                            AutoBattleOrGuide(eAutoGuideType.Attack, resultTile);
                        }
                        else
                        {
                            AutoBattleOrGuide(eAutoGuideType.Tactic_tile, resultTile);
                        }
                        return;
                    }
                }
            }
            else
            {
                // Summon, Heroic
                var emptyBaseTile = BoardManager.Instance.BaseTile(m_myUser.Team);
                // Summoning: an empty own base that an enemy can reach comes first.
                if (emptyBaseTile.GetPawn() == null)
                {
                    var enemyPawns = BoardManager.Instance.m_pawnList.FindAll(x => x.Team() == eTeam.EnemyTeam);
                    bool isBase2Unit = enemyPawns.Exists(x => x.IsAroundMove(emptyBaseTile.m_x, emptyBaseTile.m_z) == true);
                    if (isBase2Unit)
                    {
                        AutoBattleOrGuide(eAutoGuideType.Select, emptyBaseTile);
                        return;
                    }
                }


                var targetTiles = BoardManager.Instance.Collect_TargetSummon(m_selectedCard.GetCardData());

                if (targetTiles.Count > 0)
                {
                    // Tiles already holding a pawn come next: they are ordered with GameUtil's
                    // best-pawn comparisons and the first one is taken. After that come a random
                    // forward base, a random default tile, a team base tile, and finally, in auto
                    // battle only, any legal tile.
                    var subTiles = targetTiles.FindAll(x => x.GetPawn() != null);
                    if (subTiles.Count > 0)
                    {
                        if (cardCategory == CardCategory.Hero)
                        {
                            subTiles.Sort((l, r) =>
                            {
                                var l_pawn = l.GetPawn();
                                var r_pawn = r.GetPawn();

                                return GameUtil.BestPawnSort_Unit(l_pawn, r_pawn);
                            });
                        }
                        else if (cardCategory == CardCategory.Unit)
                        {
                            subTiles.Sort((l, r) =>
                            {
                                var l_pawn = l.GetPawn();
                                var r_pawn = r.GetPawn();

                                return GameUtil.BestPawnSort_Hero(l_pawn, r_pawn);
                            });
                        }

                        var resultTile = subTiles.First();
                        AutoBattleOrGuide(eAutoGuideType.Select, resultTile);
                        return;
                    }


                    subTiles = targetTiles.FindAll(x => x.GetTileType() == TileResType.Tile_ForwardBase);
                    if (subTiles.Count > 0)
                    {
                        Tile_N resultTile = subTiles[UnityEngine.Random.Range(0, subTiles.Count)];
                        AutoBattleOrGuide(eAutoGuideType.Select, resultTile);
                        return;
                    }

                    subTiles = targetTiles.FindAll(x => x.GetTileType() == TileResType.Tile_Default);
                    if (subTiles.Count > 0)
                    {
                        Tile_N resultTile = subTiles[UnityEngine.Random.Range(0, subTiles.Count)];
                        AutoBattleOrGuide(eAutoGuideType.Select, resultTile);
                        return;
                    }

                    var resultTile2 = targetTiles.Find(x => x.GetTileType() == TileResType.Tile_TeamBase_1 || x.GetTileType() == TileResType.Tile_TeamBase_2);
                    if (resultTile2 != null)
                    {
                        AutoBattleOrGuide(eAutoGuideType.Select, resultTile2);
                        return;
                    }

                    if (BattleNet.Instance.IsAutoBattle())
                    {
                        Tile_N resultTile = targetTiles[UnityEngine.Random.Range(0, targetTiles.Count)];
                        AutoBattleOrGuide(eAutoGuideType.Select, resultTile);
                    }
                }
            }
        }
    }

    public void ProcessGuideAuto_Hand()
    {
        // Hand-level guides need the start packet and are off for challenge replay types.
        if (BattleNet.Instance.m_packet_start_battle == null)
            return;

        if (GameUtil.IsChallengeRelpayType(BattleNet.Instance.GetChallengeTid()))
            return;

        // Stops at the first option that applies, in this order: take an empty enemy base; unit
        // card onto the best same-class pawn; hero card onto the best pawn; summon a unit; move a
        // pawn off a forward base; move my base pawn when the base is not threatened; a
        // recommended magic card; the best couple pawn; the best pawn; the cheapest hero card; end
        // the turn.
        var myPawns = BoardManager.Instance.m_pawnList.FindAll(x => x.Team() == eTeam.MyTeam);

        // a pawn that can take the empty enemy base
        var enemyBaseTile = BoardManager.Instance.BaseTile(m_opponentUser.Team);
        if (enemyBaseTile.GetPawn() == null)
        {
            var enemyBaseMover = myPawns.Find(x => x.IsMoveTile(enemyBaseTile) == true);
            if (enemyBaseMover != null)
            {
                AutoBattleOrGuide(enemyBaseMover);
                return;
            }
        }

        var usableCards = UIManager.Instance.GetUI_N<UIBattleHudNew>().GetUsableCards();
        var usableCards_unit = usableCards.FindAll(x => x.GetCardCategory() == CardCategory.Unit);
        var usableCards_hero = usableCards.FindAll(x => x.GetCardCategory() == CardCategory.Hero);
        var usableCards_magic = usableCards.FindAll(x => x.GetCardCategory() == CardCategory.Magic);

        // unit card onto the best pawn of the same class (highest cost first)
        if (usableCards_unit.Count > 0)
        {
            var archerCards = usableCards_unit.FindAll(x => x.GetJobClass() == eJobClass.Archer);
            var riderCards = usableCards_unit.FindAll(x => x.GetJobClass() == eJobClass.Rider);
            var spearCards = usableCards_unit.FindAll(x => x.GetJobClass() == eJobClass.Spear);

            Pawn bestArcher, bestRider, bestSpear;
            // For each class that has a best pawn and a matching unit card, that class's most
            // expensive unit card becomes a candidate. Candidates are then ordered with
            // GameUtil.UnitCardNHeroSort and the first card is suggested.
            BoardManager.Instance.GetBestPawns(out bestArcher, out bestRider, out bestSpear, true);

            List<CardNPawn> candidates = new List<CardNPawn>();
            if (bestArcher != null && archerCards.Count > 0)
            {
                archerCards.Sort((l, r) => r.GetCost().CompareTo(l.GetCost()));
                candidates.Add(new CardNPawn { card = archerCards.First(), pawn = bestArcher });
            }
            if (bestRider != null && riderCards.Count > 0)
            {
                riderCards.Sort((l, r) => r.GetCost().CompareTo(l.GetCost()));
                candidates.Add(new CardNPawn { card = riderCards.First(), pawn = bestRider });
            }
            if (bestSpear != null && spearCards.Count > 0)
            {
                spearCards.Sort((l, r) => r.GetCost().CompareTo(l.GetCost()));
                candidates.Add(new CardNPawn { card = spearCards.First(), pawn = bestSpear });
            }

            if (candidates.Count > 0)
            {
                candidates.Sort(GameUtil.UnitCardNHeroSort);
                AutoBattleOrGuide(candidates.First().card);
                return;
            }
        }

        // hero card onto the best pawn of the same class (lowest cost first)
        if (usableCards_hero.Count > 0)
        {
            var archerCards = usableCards_hero.FindAll(x => x.GetJobClass() == eJobClass.Archer);
            var riderCards = usableCards_hero.FindAll(x => x.GetJobClass() == eJobClass.Rider);
            var spearCards = usableCards_hero.FindAll(x => x.GetJobClass() == eJobClass.Spear);

            Pawn bestArcher, bestRider, bestSpear;
            // Same for hero cards, except each class offers its cheapest hero card and the
            // ordering uses GameUtil.HeroCardNUnitSort.
            BoardManager.Instance.GetBestPawns(out bestArcher, out bestRider, out bestSpear, false);

            List<CardNPawn> candidates = new List<CardNPawn>();
            if (bestArcher != null && archerCards.Count > 0)
            {
                archerCards.Sort((l, r) => l.GetCost().CompareTo(r.GetCost()));
                candidates.Add(new CardNPawn { card = archerCards.First(), pawn = bestArcher });
            }
            if (bestRider != null && riderCards.Count > 0)
            {
                riderCards.Sort((l, r) => l.GetCost().CompareTo(r.GetCost()));
                candidates.Add(new CardNPawn { card = riderCards.First(), pawn = bestRider });
            }
            if (bestSpear != null && spearCards.Count > 0)
            {
                spearCards.Sort((l, r) => l.GetCost().CompareTo(r.GetCost()));
                candidates.Add(new CardNPawn { card = spearCards.First(), pawn = bestSpear });
            }

            if (candidates.Count > 0)
            {
                candidates.Sort(GameUtil.HeroCardNUnitSort);
                AutoBattleOrGuide(candidates.First().card);
                return;
            }
        }

        // summon a unit, preferring a class a hero card in hand can join
        if (usableCards_unit.Count > 0)
        {
            List<UICardBase_N> unitCards = null;
            if (usableCards_hero.Count > 0)
            {
                // Unit cards whose class also has a hero card in hand are preferred; if there are
                // none, all unit cards count. Cheapest first, ties by GameUtil.JobCompare: archer
                // 3, spear 2 and rider 2 put spear and rider first, in JobCompare order.
                unitCards = usableCards_unit.FindAll(x => usableCards_hero.Exists(y => y.GetJobClass() == x.GetJobClass()));
                if (unitCards.Count <= 0)
                    unitCards = usableCards_unit;
            }
            else
            {
                unitCards = usableCards_unit;
            }

            unitCards.Sort((l, r) =>
            {
                int lCost = l.GetCost();
                int rCost = r.GetCost();
                if (lCost != rCost)
                    return lCost.CompareTo(rCost);

                return GameUtil.JobCompare(l.GetJobClass(), r.GetJobClass());
            });

            AutoBattleOrGuide(unitCards.First());
            return;
        }

        // A pawn on a forward base that can still move is suggested next.
        var forwardBasePawn = myPawns.Find(x => x.CanMoveEnable() && x.GetTile().GetTileType() == TileResType.Tile_ForwardBase);
        if (forwardBasePawn != null)
        {
            AutoBattleOrGuide(forwardBasePawn);
            return;
        }

        {
            var enemyPawns = BoardManager.Instance.m_pawnList.FindAll(x => x.Team() == eTeam.EnemyTeam);
            var base_tile = BoardManager.Instance.BaseTile(m_myUser.Team);
            bool isBase2Unit = enemyPawns.Exists(x => x.IsAroundMove(base_tile.m_x, base_tile.m_z) == true);
            var myBasePawn = base_tile.GetPawn();
            // The pawn on my base is suggested only when no enemy can reach the base, so a
            // defender is not pulled away from a threatened base.
            if (isBase2Unit == false && myBasePawn != null && myBasePawn.CanMoveEnable())
            {
                AutoBattleOrGuide(myBasePawn);
                return;
            }
        }

        if (ProcessGuideAuto_Hand_Magic(ref usableCards_magic))
            return;

        // Couple pawns are scored first. If none of them scores above zero, all my pawns are
        // scored.
        var couplePawns = myPawns.FindAll(x => x.IsCouple() == true);
        if (couplePawns.Count > 0)
        {
            Pawn pawn = CalFieldUnit(couplePawns);
            if (pawn != null)
            {
                AutoBattleOrGuide(pawn);
                return;
            }
        }

        if (myPawns.Count > 0)
        {
            Pawn pawn = CalFieldUnit(myPawns);
            if (pawn != null)
            {
                AutoBattleOrGuide(pawn);
                return;
            }
        }

        if (usableCards_hero.Count > 0)
        {
            // Last card option: the cheapest hero, then the lower training_cnt, then job order.
            usableCards_hero.Sort((l, r) =>
            {
                int lCost = l.GetCost();
                int rCost = r.GetCost();
                if (lCost != rCost)
                    return lCost.CompareTo(rCost);

                if (l.GetCardData().training_cnt != r.GetCardData().training_cnt)
                    return l.GetCardData().training_cnt.CompareTo(r.GetCardData().training_cnt);

                return GameUtil.JobCompare(l.GetJobClass(), r.GetJobClass());
            });

            AutoBattleOrGuide(usableCards_hero.First());
            return;
        }

        // Nothing else applied, so ending the turn is suggested, or requested in auto battle.
        AutoBattleOrGuide_Turn();
    }

    public bool ProcessGuideAuto_Hand_Magic(ref List<UICardBase_N> _usableCards_magic)
    {
        if (_usableCards_magic.Count > 0)
        {
            // The caller's list is sorted in place by Last_Order, ascending; a card with no
            // recommend row gets 9999 and goes last. Orders 3, none and 1 come out as 1, 3, none.
            _usableCards_magic.Sort((l, r) =>
            {
                int Priority_L = 9999;
                int Priority_R = 9999;

                TBL.ClientTable.DefineTacticRecommend left = TBL.Container<TBL.ClientTable.DefineTacticRecommendManager, TBL.ClientTable.DefineTacticRecommend, int>.GetData(l.GetCardData().tid);
                TBL.ClientTable.DefineTacticRecommend right = TBL.Container<TBL.ClientTable.DefineTacticRecommendManager, TBL.ClientTable.DefineTacticRecommend, int>.GetData(r.GetCardData().tid);
                if (left != null)
                {
                    Priority_L = left.Last_Order;
                }
                if (right != null)
                {
                    Priority_R = right.Last_Order;
                }

                return Priority_L.CompareTo(Priority_R);
            });

            var myPawns = BoardManager.Instance.m_pawnList.FindAll(x => x.Team() == eTeam.MyTeam);
            var enemyPawns = BoardManager.Instance.m_pawnList.FindAll(x => x.Team() == eTeam.EnemyTeam);

            var base_tile = BoardManager.Instance.BaseTile(m_myUser.Team);
            // unitBlock is true when some enemy pawn can move next to my base. It feeds the
            // None-type conditions.
            var unitBlock = enemyPawns.Exists(x => x.IsAroundMove(base_tile.m_x, base_tile.m_z) == true);

            foreach (var it in _usableCards_magic.Iter())
            {
                // For each card, AllyType picks the pawns to test and requires at least UnitCount
                // of them. BaseTile tests my base tile with no pawn list, and None skips the card.
                // The first card whose two conditions both hold is played or hinted, and the
                // method returns true.
                var iter = TBL.Container<TBL.ClientTable.DefineTacticRecommendManager, TBL.ClientTable.DefineTacticRecommend, int>.GetData(it.GetCardData().tid);
                if (iter == null)
                    continue;
                List<Pawn> selectList = new List<Pawn>();
                if (iter.AllyType == (int)eTacticRecommendAllyType.MyTeam)
                {
                    if (iter.UnitCount > myPawns.Count)
                        continue;

                    selectList = myPawns;
                }
                else if (iter.AllyType == (int)eTacticRecommendAllyType.EnemyTeam)
                {
                    if (iter.UnitCount > enemyPawns.Count)
                        continue;

                    selectList = enemyPawns;
                }
                else if (iter.AllyType == (int)eTacticRecommendAllyType.Union)
                {
                    if (iter.UnitCount > (myPawns.Count + enemyPawns.Count))
                        continue;

                    selectList = BoardManager.Instance.m_pawnList;
                }
                else if (iter.AllyType == (int)eTacticRecommendAllyType.BaseTile)
                {
                }
                else if (iter.AllyType == (int)eTacticRecommendAllyType.None)
                {
                    continue;
                }

                bool Condition1 = CheckTacticRecommendCondition(iter.Type1, iter.Value1, (eTacticRecommendAllyType)iter.AllyType, selectList, base_tile, unitBlock);
                bool Condition2 = CheckTacticRecommendCondition(iter.Type2, iter.Value2, (eTacticRecommendAllyType)iter.AllyType, selectList, base_tile, unitBlock);


                if (Condition1 == true && Condition2 == true)
                {
                    AutoBattleOrGuide(it);
                    return true;
                }
            }
        }

        return false;
    }

    public bool CheckTacticRecommendCondition(List<string> _Types, List<int> _Values, eTacticRecommendAllyType _allyType, List<Pawn> _selectList, Tile_N _BaseTile, bool _Unit2Base)
    {
        // Entries are combined with OR: evaluation stops at the first blank type or once a result
        // is true. A blank first entry means "no condition" and gives true. Types ["Hero", ""]
        // where no pawn has a hero give false.
        bool ret = false;
        for (int i = 0; i < _Types.Count; ++i)
        {
            string Type = _Types[i];
            int Value = _Values[i];
            if (string.IsNullOrEmpty(Type) || ret)
            {
                if (i == 0)
                    ret = true;

                break;
            }

            // BaseTile conditions test my base tile. UsableUnit with value 1 is true when no pawn
            // can move. Every other type passes if any pawn in the list matches.
            if (_allyType == eTacticRecommendAllyType.BaseTile)
            {
                ret = IsTacticRecommend(_BaseTile, Type, Value, _Unit2Base);
            }
            else
            {
                if (Type == eTacticRecommendType.UsableUnit.ToString())
                {
                    if (Value == 1)
                    {
                        ret = !BoardManager.Instance.HasMovePawn();
                    }
                }
                else
                {
                    foreach (var it2 in _selectList.Iter())
                    {
                        ret = IsTacticRecommend(it2, Type, Value, _Unit2Base);
                        if (ret)
                            break;
                    }
                }
            }
        }

        return ret;
    }

    public void AutoBattleOrGuide(UICardBase_N _card)
    {
        // In auto battle the card is selected directly and the step timer restarted. Otherwise the
        // hand guide points at the card's RectTransform.
        if (BattleNet.Instance.IsAutoBattle() == true)
        {
            SelectPickCard(_card);

            m_lastShowHandGuideAutoTime = Time.time;
        }
        else
        {
            ShowGuideAuto(XExtentions.GetRectTransform(_card));
        }
    }

    public void AutoBattleOrGuide(eAutoGuideType _FieldGuideType, Tile_N _tile)
    {
        // In auto battle the selected card, or else the selected pawn, is used on the tile without
        // a UI-collision check, and a failure drops the selection. Manual mode shows a field guide
        // of the given type at the tile.
        if (BattleNet.Instance.IsAutoBattle() == true)
        {
            if (m_selectedCard != null)
            {
                if (UseSelectCard(_tile, false) == false)
                {
                    DeSelect();
                }
            }
            else if (m_selectedPawn != null)
            {
                if (UseSelectPawn(_tile, false) == false)
                {
                    DeSelect();
                }
            }
        }
        else
        {
            ShowGuideAuto(_FieldGuideType, _tile.transform.position);
        }
    }

    public void AutoBattleOrGuide(Pawn _pawn)
    {
        // In auto battle the pawn is selected; otherwise a Select field guide appears at its
        // position.
        if (BattleNet.Instance.IsAutoBattle() == true)
        {
            SelectPickPawn(_pawn);

            m_lastShowHandGuideAutoTime = Time.time;
        }
        else
        {
            ShowGuideAuto(eAutoGuideType.Select, _pawn.transform.position);
        }
    }

    public void AutoBattleOrGuide_Turn()
    {
        // In auto battle the turn is ended with the current turn number; otherwise the turn
        // recommendation is shown.
        if (BattleNet.Instance.IsAutoBattle() == true)
        {
            BattleNet.Instance.EndTurnReq(m_turnNumber);
        }
        else
        {
            ShowGuideAuto_Turn();
        }
    }

    public void ShowGuideAuto(Transform _targetUI)
    {
        // After this only the hand guide is visible: the turn recommendation and the field guide
        // are hidden.
        if (m_Hud_N.m_TurnRecommend != null)
        {
            m_Hud_N.m_TurnRecommend.SetActive(false);
        }

        UIHandGuide_Auto handGuideAuto = UIManager.Instance.GetHandGuideAuto();
        if (handGuideAuto != null)
        {
            handGuideAuto.Show(_targetUI);
        }

        if (m_fieldGuide != null)
        {
            m_fieldGuide.Hide();
        }
    }

    public void ShowGuideAuto(eAutoGuideType _FieldGuideType, Vector3 _position)
    {
        // Field-guide version: the turn recommendation and the hand guide are hidden, then the
        // field guide is shown at the position.
        if (m_Hud_N.m_TurnRecommend != null)
        {
            m_Hud_N.m_TurnRecommend.SetActive(false);
        }

        UIHandGuide_Auto handGuideAuto = UIManager.Instance.GetHandGuideAuto();
        if (handGuideAuto != null)
        {
            handGuideAuto.Hide();
        }

        if (m_fieldGuide != null)
        {
            m_fieldGuide.Show(_FieldGuideType, _position);
        }
    }

    public void ShowGuideAuto_Turn()
    {
        // Turn version: only the turn recommendation stays visible.
        if (m_Hud_N != null && m_Hud_N.m_TurnRecommend != null)
        {
            m_Hud_N.m_TurnRecommend.SetActive(true);
        }

        UIHandGuide_Auto handGuideAuto = UIManager.Instance.GetHandGuideAuto();
        if (handGuideAuto != null)
        {
            handGuideAuto.Hide();
        }

        if (m_fieldGuide != null)
        {
            m_fieldGuide.Hide();
        }
    }

    public void HideGuideAll()
    {
        // Unlike HideGuideAutoAll, this hides every hand guide through HideHandGuideAll, not only
        // the auto one.
        if (m_Hud_N != null && m_Hud_N.m_TurnRecommend != null)
        {
            m_Hud_N.m_TurnRecommend.SetActive(false);
        }

        UIManager.Instance.HideHandGuideAll();

        if (m_fieldGuide != null)
        {
            m_fieldGuide.Hide();
        }
    }

    public void HideGuideAutoAll()
    {
        // Hides the auto hand guide, the field guide and the turn recommendation. Other hand
        // guides stay.
        if (m_Hud_N != null && m_Hud_N.m_TurnRecommend != null)
        {
            m_Hud_N.m_TurnRecommend.SetActive(false);
        }

        UIManager.Instance.HideHandGuideAuto();

        if (m_fieldGuide != null)
        {
            m_fieldGuide.Hide();
        }
    }

    bool IsTacticRecommend(Pawn _pawn, string _recommendType, int _value, bool Unit2Base)
    {
        // Pawn tests for magic recommendations; an unknown type string is false.
        var targetType = Util.StringToEnum<eTacticRecommendType>(_recommendType);
        if (targetType == null)
            return false;

        eTacticRecommendType tacticRecommendType = (eTacticRecommendType)targetType;

        // None ignores the pawn: value 1 passes when an enemy can reach my base, value 2 when none
        // can.
        if (tacticRecommendType == eTacticRecommendType.None)
        {
            if (_value == 1)
            {
                if (Unit2Base == true)
                    return true;
            }
            else if (_value == 2)
            {
                if (Unit2Base == false)
                    return true;
            }
            return false;
        }
        else if (tacticRecommendType == eTacticRecommendType.Hero)
        {
            if (_value == 1)
            {
                if (_pawn.HasHero() == true)
                    return true;
            }
            else if (_value == 2)
            {
                if (_pawn.HasHero() == false)
                    return true;
            }
            return false;
        }
        else if (tacticRecommendType == eTacticRecommendType.ActiveClass)
        {
            // ActiveClass is inverted: 1 passes for pawns whose class is not active, 2 for active
            // ones.
            if (_value == 1)
            {
                if (_pawn.IsClassActive() == false)
                    return true;
            }
            else if (_value == 2)
            {
                if (_pawn.IsClassActive() == true)
                    return true;
            }
            return false;
        }
        else if (tacticRecommendType == eTacticRecommendType.UnitTroopPercentLow)
        {
            // Troop percentage is soldierCount divided by GetMaxHP, times 100. 30 of 120 is 25%,
            // so value 30 passes Low and fails High.
            float percent = ((float)_pawn.Data.soldierCount / (float)_pawn.GetMaxHP()) * 100.0f;
            if (_value >= percent)
            {
                return true;
            }
            return false;
        }
        else if (tacticRecommendType == eTacticRecommendType.UnitTroopPercentHigh)
        {
            float percent = ((float)_pawn.Data.soldierCount / (float)_pawn.GetMaxHP()) * 100.0f;
            if (_value <= percent)
            {
                return true;
            }
            return false;
        }
        else if (tacticRecommendType == eTacticRecommendType.UnitTroopCountLow)
        {
            // The count variants compare raw soldier counts: value 5 passes Low for 5 or fewer
            // soldiers and High for 5 or more.
            if (_value >= _pawn.Data.soldierCount)
            {
                return true;
            }
            return false;
        }
        else if (tacticRecommendType == eTacticRecommendType.UnitTroopCountHigh)
        {
            if (_value <= _pawn.Data.soldierCount)
            {
                return true;
            }
            return false;
        }
        else if (tacticRecommendType == eTacticRecommendType.Buff4Use)
        {
            // The value is used directly as a buff tid.
            int buffTID = _value;
            if (_pawn.HasBuff(buffTID))
            {
                return true;
            }
            return false;
        }
        else if (tacticRecommendType == eTacticRecommendType.NoBuff4Use)
        {
            int buffTID = _value;
            if (_pawn.HasBuff(buffTID) == false)
            {
                return true;
            }
            return false;
        }
        else if (tacticRecommendType == eTacticRecommendType.AnyBuff4Use)
        {
            // AnyBuff4Use 1 tests for any buff and 2 for any debuff. Other values end at false.
            if (_value == 1)
            {
                return _pawn.HasAnyBuff();
            }
            else if (_value == 2)
            {
                return _pawn.HasAnyDeBuff();
            }
        }

        return false;
    }

    bool IsTacticRecommend(Tile_N _tile, string _recommendType, int _value, bool Unit2Base)
    {
        // Tile tests used for BaseTile recommendations; unknown types and pawn-only types are
        // false.
        var targetType = Util.StringToEnum<eTacticRecommendType>(_recommendType);
        if (targetType == null)
            return false;

        eTacticRecommendType tacticRecommendType = (eTacticRecommendType)targetType;

        if (tacticRecommendType == eTacticRecommendType.None)
        {
            if (_value == 1)
            {
                if (Unit2Base == true)
                    return true;
            }
            else if (_value == 2)
            {
                if (Unit2Base == false)
                    return true;
            }
            return false;
        }
        else if(tacticRecommendType == eTacticRecommendType.Buff4Use)
        {
            int buffTID = _value;
            if (_tile.HasBuff(buffTID))
            {
                return true;
            }
            return false;
        }
        else if (tacticRecommendType == eTacticRecommendType.NoBuff4Use)
        {
            int buffTID = _value;
            if (_tile.HasBuff(buffTID) == false)
            {
                return true;
            }
            return false;
        }
        else if (tacticRecommendType == eTacticRecommendType.UsableCard)
        {
            // UsableCard passes while fewer than value cards are usable: 2 usable cards with value
            // 3 pass.
            if (m_Hud_N.GetUsableCards().Count < _value)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    Pawn CalFieldUnit(List<Pawn> _pawnList)
    {
        // Scores each pawn with DefineGuideUnitSelect points and returns the highest scorer, or
        // null when no pawn scores above zero.
        var base_tile = BoardManager.Instance.BaseTile(m_myUser.Team);
        var enemyPawns = BoardManager.Instance.m_pawnList.FindAll(x => x.Team() == eTeam.EnemyTeam);
        bool isBase2Unit = enemyPawns.Exists(x => x.IsAroundMove(base_tile.m_x, base_tile.m_z) == true);

        var enemyBase = BoardManager.Instance.BaseTile(m_opponentUser.Team);

        // The nearest distance to the enemy base is taken over all listed pawns, whether or not
        // they score.
        float selectedNearestPawnToEnemyBase = float.MaxValue;
        List<PawnSortScore> PawnScores = new List<PawnSortScore>();
        foreach (var pawn in _pawnList)
        {
            PawnSortScore ss;
            ss.pawn = pawn;
            ss.score = 0;
            ss.distance = Vector3.Distance(pawn.transform.position, enemyBase.transform.position);
            if (selectedNearestPawnToEnemyBase > ss.distance)
            {
                selectedNearestPawnToEnemyBase = ss.distance;
            }

            // Move points need a move target that is neither my base nor trapped, and the pawn
            // must not be held on a threatened base (the same rule as in
            // ProcessGuideAuto_SelectPawn). Being able to reach an empty enemy base adds BaseMove,
            // and each class adds its own Move points.
            if (pawn.CanMoveEnable() == true)
            {
                bool isActiveUnit = true;
                var usableCards_unit = UIManager.Instance.GetUI_N<UIBattleHudNew>().GetCostActiveHeroOrUnit();

                if (usableCards_unit.Count <= 0)
                {
                    isActiveUnit = false;
                }
                else if (pawn.IsCouple() == false)
                {
                    if (pawn.HasHero())
                    {
                        if (usableCards_unit.Exists(x => x.GetCardCategory() == CardCategory.Unit && x.GetJobClass() == pawn.m_jobClass))
                        {
                            isActiveUnit = false;
                        }
                    }
                    else if (usableCards_unit.Exists(x => x.GetCardCategory() == CardCategory.Hero && x.GetJobClass() == pawn.m_jobClass))
                    {
                        isActiveUnit = false;
                    }
                }

                bool skipMove = (isBase2Unit == true && pawn.GetTile() == base_tile && isActiveUnit == false);

                if (skipMove == false && pawn.CollectMoveEnableTiles().FindAll(x => x != base_tile && x.HasBuff(eBuffTid.Trap) == false).Count > 0)
                {
                    if (enemyBase.GetPawn() == null && pawn.IsMoveTile(enemyBase) == true)
                    {
                        ss.score += TBL.Container<TBL.ClientTable.DefineGuideUnitSelectManager, TBL.ClientTable.DefineGuideUnitSelect, int>.GetData((int)eFieldGuideUnitSelect.BaseMove).Points;
                    }

                    if (pawn.m_jobClass == eJobClass.Spear)
                    {
                        ss.score += TBL.Container<TBL.ClientTable.DefineGuideUnitSelectManager, TBL.ClientTable.DefineGuideUnitSelect, int>.GetData((int)eFieldGuideUnitSelect.SpearMove).Points;
                    }
                    else if (pawn.m_jobClass == eJobClass.Rider)
                    {
                        ss.score += TBL.Container<TBL.ClientTable.DefineGuideUnitSelectManager, TBL.ClientTable.DefineGuideUnitSelect, int>.GetData((int)eFieldGuideUnitSelect.RiderMove).Points;
                    }
                    else if (pawn.m_jobClass == eJobClass.Archer)
                    {
                        ss.score += TBL.Container<TBL.ClientTable.DefineGuideUnitSelectManager, TBL.ClientTable.DefineGuideUnitSelect, int>.GetData((int)eFieldGuideUnitSelect.ArcherMove).Points;
                    }
                }
            }

            // A pawn that can attack adds its class's Attack points, plus CounterAttack points if
            // any target cannot counter from the pawn's tile.
            if (pawn.CanAttackEnable() == true)
            {
                if (pawn.m_jobClass == eJobClass.Spear)
                {
                    ss.score += TBL.Container<TBL.ClientTable.DefineGuideUnitSelectManager, TBL.ClientTable.DefineGuideUnitSelect, int>.GetData((int)eFieldGuideUnitSelect.SpearAttack).Points;
                }
                else if (pawn.m_jobClass == eJobClass.Rider)
                {
                    ss.score += TBL.Container<TBL.ClientTable.DefineGuideUnitSelectManager, TBL.ClientTable.DefineGuideUnitSelect, int>.GetData((int)eFieldGuideUnitSelect.RiderAttack).Points;
                }
                else if (pawn.m_jobClass == eJobClass.Archer)
                {
                    ss.score += TBL.Container<TBL.ClientTable.DefineGuideUnitSelectManager, TBL.ClientTable.DefineGuideUnitSelect, int>.GetData((int)eFieldGuideUnitSelect.ArcherAttack).Points;
                }
                var attackEnableTiles = pawn.CollectAttackEnableTiles();
                if (attackEnableTiles.Exists(x => x.EnabledCounterAttack(pawn.Data.x, pawn.Data.z) == false))
                {
                    ss.score += TBL.Container<TBL.ClientTable.DefineGuideUnitSelectManager, TBL.ClientTable.DefineGuideUnitSelect, int>.GetData((int)eFieldGuideUnitSelect.CounterAttack).Points;
                }
            }

            if (ss.score > 0)
            {
                PawnScores.Add(ss);
            }
        }

        // Among pawns that scored, every pawn tied for the most soldiers gets BiggerBattalion and
        // the one at the nearest distance gets NearestEnemyBase. With SpearMove 10, RiderMove 10
        // and BiggerBattalion 5, a spear of 8 soldiers (15) beats a rider of 6 (10).
        if (PawnScores.Count > 0)
        {
            // 더 큰 병사
            PawnScores.Sort((l, r) =>
            {
                return r.pawn.Data.soldierCount.CompareTo(l.pawn.Data.soldierCount);
            });
            int soldierCount = PawnScores.First().pawn.Data.soldierCount;

            for (int i = 0; i < PawnScores.Count; ++i)
            {
                var it = PawnScores[i];

                if(it.pawn.Data.soldierCount == soldierCount)
                {
                    it.score += TBL.Container<TBL.ClientTable.DefineGuideUnitSelectManager, TBL.ClientTable.DefineGuideUnitSelect, int>.GetData((int)eFieldGuideUnitSelect.BiggerBattalion).Points;
                }

                if (selectedNearestPawnToEnemyBase == it.distance)
                {
                    it.score += TBL.Container<TBL.ClientTable.DefineGuideUnitSelectManager, TBL.ClientTable.DefineGuideUnitSelect, int>.GetData((int)eFieldGuideUnitSelect.NearestEnemyBase).Points;
                }

                // PawnSortScore is a struct, so the edited copy has to be written back or the
                // bonuses would be lost.
                PawnScores[i] = it;
            }

            // List.Sort is not stable, so pawns with equal scores come out in no fixed order.
            PawnScores.Sort((l, r) =>
            {
                return r.score.CompareTo(l.score);
            });
            return PawnScores.First().pawn;
        }

        return null;
    }


    void CalTacticTarget(ref List<Tile_N> _tileList, string _TargetType, string _value)
    {
        // Magic target rules rewrite the caller's list through ref. Unknown types leave it
        // unchanged, and values are read with int.Parse.
        var targetType = Util.StringToEnum<eTacticTargetType>(_TargetType);
        if (targetType == null)
            return;

        eTacticTargetType tacticTargetType = (eTacticTargetType)targetType;

        if (tacticTargetType == eTacticTargetType.None)
        {
            // value == 0, not use process
            int value = int.Parse(_value);
            // None: 1 keeps pawns with a hero and 2 pawns without one. Tiles without a pawn drop
            // out either way; value 0 changes nothing.
            if (value == 1)
            {
                _tileList = _tileList.FindAll(x => x.GetPawn() != null && x.GetPawn().HasHero() == true);
            }
            else if (value == 2)
            {
                _tileList = _tileList.FindAll(x => x.GetPawn() != null && x.GetPawn().HasHero() == false);
            }
        }
        else if (tacticTargetType == eTacticTargetType.ActiveClass)
        {
            // ActiveClass is inverted here as well: 1 keeps inactive classes, 2 active ones.
            int value = int.Parse(_value);
            if (value == 1)
            {
                _tileList = _tileList.FindAll(x => x.GetPawn() != null && x.GetPawn().IsClassActive() == false);
            }
            else if (value == 2)
            {
                _tileList = _tileList.FindAll(x => x.GetPawn() != null && x.GetPawn().IsClassActive() == true);
            }
        }
        else if (tacticTargetType == eTacticTargetType.TroopAmount)
        {
            // TroopAmount keeps only the tied extreme: 1 the fewest soldiers, 2 the most. Counts
            // 4, 2 and 2 with value 1 keep both 2s. Other values only drop empty tiles and then
            // keep those tied with the first.
            _tileList = _tileList.FindAll(x => x.GetPawn() != null);
            int value = int.Parse(_value);
            if (value == 1)
            {
                _tileList.Sort((l, r) =>
                {
                    return l.GetPawn().Data.soldierCount.CompareTo(r.GetPawn().Data.soldierCount);
                });
            }
            else if (value == 2)
            {
                _tileList.Sort((l, r) =>
                {
                    return r.GetPawn().Data.soldierCount.CompareTo(l.GetPawn().Data.soldierCount);
                });
            }
            if (_tileList.Count > 0)
            {
                int selectCount = _tileList.First().GetPawn().Data.soldierCount;

                _tileList = _tileList.FindAll(x => x.GetPawn().Data.soldierCount == selectCount);
            }
        }
        else if (tacticTargetType == eTacticTargetType.UnitTroopPercentLow)
        {
            // Keeps pawns at or below value percent of their max HP: with value 50, 40 of 100 is
            // kept and 60 of 100 dropped.
            _tileList = _tileList.FindAll(x => x.GetPawn() != null);

            int value = int.Parse(_value);

            _tileList = _tileList.FindAll(x =>
            {
                float percent = ((float)x.GetPawn().Data.soldierCount / (float)x.GetPawn().GetMaxHP()) * 100.0f;
                if (value >= percent)
                {
                    return true;
                }
                return false;
            });
        }
        else if (tacticTargetType == eTacticTargetType.DistanceFromBase)
        {
            // Same nearest-tiles rule as the move guide: from my base for 1, from the enemy base
            // otherwise.
            Tile_N Base = null;
            int value = int.Parse(_value);
            if(value == 1)
            {
                Base = BoardManager.Instance.BaseTile(m_myUser.Team);
            }
            else
            {
                Base = BoardManager.Instance.BaseTile(m_opponentUser.Team);
            }

            float maxDistance = float.MaxValue;
            List<Tile_N> selectedTiles = new List<Tile_N>();
            foreach(var it in _tileList)
            {
                float distance = Vector3.Distance(it.transform.position, Base.transform.position);
                if(maxDistance > distance)
                {
                    maxDistance = distance;
                    selectedTiles.Clear();
                    selectedTiles.Add(it);
                }
                else if(maxDistance == distance)
                {
                    selectedTiles.Add(it);
                }
            }
            _tileList = selectedTiles;
        }
        else if (tacticTargetType == eTacticTargetType.NoBuff4Use)
        {
            // Drops every tile where the tile itself or its pawn carries any of the '|'-separated
            // buff tids.
            string[] split_list = _value.Split('|');
            _tileList = _tileList.FindAll(x =>
            {
                foreach (var it in split_list)
                {
                    int buffTID = int.Parse(it);
                    if (x.HasBuff(buffTID))
                    {
                        return false;
                    }
                    Pawn pawn = x.GetPawn();
                    if (pawn != null)
                    {
                        if (pawn.HasBuff(buffTID))
                        {
                            return false;
                        }
                    }
                }
                return true;
            });
        }        
        else if (tacticTargetType == eTacticTargetType.Buff4Use)
        {
            // Does not filter: tiles whose tile or pawn carries any listed buff are sorted ahead
            // of the others.
            string[] split_list = _value.Split('|');
            _tileList.Sort((l, r) =>
            {
                int leftVal = 0;
                int rightVal = 0;
                foreach (var it in split_list)
                {
                    int buffTID = int.Parse(it);
                    if (l.HasBuff(buffTID))
                    {
                        leftVal = 1;
                    }
                    else
                    {
                        Pawn pawn = l.GetPawn();
                        if (pawn != null)
                        {
                            if (pawn.HasBuff(buffTID))
                            {
                                leftVal = 1;
                            }
                        }
                    }

                    if (r.HasBuff(buffTID))
                    {
                        rightVal = 1;
                    }
                    else
                    {
                        Pawn pawn = r.GetPawn();
                        if (pawn != null)
                        {
                            if (pawn.HasBuff(buffTID))
                            {
                                rightVal = 1;
                            }
                        }
                    }
                }

                return rightVal.CompareTo(leftVal);
            });
        }
        else if (tacticTargetType == eTacticTargetType.AnyBuff4Use)
        {
            // Value 1 keeps pawns carrying a buff that GameUtil.IsBuff accepts, value 2 a debuff;
            // each buff's type is looked up in the buff table.
            int value = int.Parse(_value);
            if (value == 1)
            {
                _tileList = _tileList.FindAll(x =>
                {
                    var pawn = x.GetPawn();
                    return pawn != null && pawn.Data.buffs.Exists(y =>
                    {
                        return GameUtil.IsBuff((eBuffType)TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(y.buff_tid).BuffType);
                    });
                });
            }
            else if (value == 2)
            {
                _tileList = _tileList.FindAll(x =>
                {
                    var pawn = x.GetPawn();
                    return pawn != null && pawn.Data.buffs.Exists(y =>
                    {
                        return GameUtil.IsDebuff((eBuffType)TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(y.buff_tid).BuffType);
                    });
                });
            }
        }
        else if (tacticTargetType == eTacticTargetType.AreaType)
        {
            // AreaType 1 picks the row (z) holding the most candidate pawns, needing at least two;
            // the lowest z wins ties. Two pawns at z=0 and two at z=2 keep z=0. One pawn per row
            // clears the list.
            int value = int.Parse(_value);
            if (value == 1)
            {
                int maxAmount = 0;
                int maxZ = -1;

                for (int z = 0; z < BoardManager.Instance.MAX_TILE_Z; ++z)
                {
                    int amount = _tileList.FindAll(tile => tile.m_z == z && tile.GetPawn() != null).Count;

                    if (maxAmount < amount)
                    {
                        maxAmount = amount;
                        maxZ = z;
                    }
                }

                if (maxAmount > 1)
                {
                    _tileList = _tileList.FindAll(tile => tile.m_z == maxZ && tile.GetPawn() != null);
                }
                else
                {
                    _tileList.Clear();
                }
            }
            else if (value == 2)
            {
                // AreaType 2 is the same for columns (x).
                int maxAmount = 0;
                int maxX = -1;

                for (int x = 0; x < BoardManager.Instance.MAX_TILE_X; ++x)
                {
                    int amount = _tileList.FindAll(tile => tile.m_x == x && tile.GetPawn() != null).Count;

                    if (maxAmount < amount)
                    {
                        maxAmount = amount;
                        maxX = x;
                    }
                }

                if (maxAmount > 1)
                {
                    _tileList = _tileList.FindAll(tile => tile.m_x == maxX && tile.GetPawn() != null);
                }
                else
                {
                    _tileList.Clear();
                }
            }
            else if (value == 3)
            {
                // AreaType 3 keeps the tiles with the most other candidates within IsAround(4);
                // AreaType 4 uses IsAround(8). If no tile has a neighbour the list is cleared.
                int maxCount = 0;
                List<Tile_N> selectTileList = new List<Tile_N>();
                foreach (var selectTile in _tileList)
                {
                    int count = 0;
                    foreach (var findTile in _tileList)
                    {
                        if (findTile == selectTile)
                            continue;

                        if (selectTile.IsAround(4, findTile.m_x, findTile.m_z) == true)
                        {
                            count++;
                        }
                    }

                    if (maxCount < count)
                    {
                        maxCount = count;
                        selectTileList.Clear();
                        selectTileList.Add(selectTile);
                    }
                    else if (maxCount == count)
                    {
                        selectTileList.Add(selectTile);
                    }
                }

                if (maxCount > 0)
                {
                    _tileList = selectTileList;
                }
                else
                {
                    _tileList.Clear();
                }
            }
            else if (value == 4)
            {
                int maxCount = 0;
                List<Tile_N> selectTileList = new List<Tile_N>();
                foreach (var selectTile in _tileList)
                {
                    int count = 0;
                    foreach (var findTile in _tileList)
                    {
                        if (findTile == selectTile)
                            continue;

                        if (selectTile.IsAround(8, findTile.m_x, findTile.m_z) == true)
                        {
                            count++;
                        }
                    }

                    if (maxCount < count)
                    {
                        maxCount = count;
                        selectTileList.Clear();
                        selectTileList.Add(selectTile);
                    }
                    else if (maxCount == count)
                    {
                        selectTileList.Add(selectTile);
                    }
                }

                if (maxCount > 0)
                {
                    _tileList = selectTileList;
                }
                else
                {
                    _tileList.Clear();
                }
            }
        }
    }

    public void ResetLastShowHandGuideAutoTime()
    {
        // A manual selection restarts the step timer and hides the auto guides, so the next guide
        // waits a full delay.
        m_lastShowHandGuideAutoTime = Time.time;
        HideGuideAutoAll();
    }
#endregion

#region scene_progress_proc
    void InputProcess_NoPlay()
    {
        // View-only input: a press opens selection unless input is locked or the press lands on
        // the emotion selector, the click-event popup, chat, an open info menu or the hand-card
        // info.
        if (Util.GetPointDown() == true && UIManager.Instance.IsLockInputBattle() == false)
        {
            if (UIManager.Instance.IsActiveUI<UIPopUp_EmotionSelect>())
            {
                if (UIManager.Instance.GetUI_N<UIPopUp_EmotionSelect>().GetPointOverEmotionCard(Util.GetPointPosition()))
                    return;
            }
            if (UIManager.Instance.IsActiveUI<UIBattleClickEvent>())
            {
                if (UIManager.Instance.GetUI_N<UIBattleClickEvent>().GetPointOver(Util.GetPointPosition()))
                    return;
            }
            UIPopUp_Chat chat = UIManager.Instance.GetUI_N<UIPopUp_Chat>();
            if(chat != null)
            {
                if (chat.GetPointOver(Util.GetPointPosition()))
                    return;
            }
            if (m_Hud_N == null || m_Hud_N.InfoMenu.gameObject.activeInHierarchy)
                return;
            if (m_Hud_N != null && m_Hud_N.m_handCardInfo != null && m_Hud_N.m_handCardInfo.GetPointOver(Util.GetPointPosition()))
                return;

            OnSelect(Util.GetPointPosition());
        }
    }

    void OnSelect(Vector2 _point)
    {
        // With no hand card under the pointer, a press that hits other UI is ignored. A hand card
        // gets selected; a pawn only opens its click-event popup, after the selection is cleared.
        var pickHandCard = m_Hud_N.GetPointOverHandCard(_point);
        if (pickHandCard == null && UIManager.Instance != null && UIManager.Instance.CheckCollision() == true)
        {
            return;
        }

        RaycastHit hit = default(RaycastHit);
        Tile_N pickTile = BoardManager.Instance.PickTile(_point, out hit);

        Pawn pickPawn = null;
        if (pickTile != null)
        {
            pickPawn = BoardManager.Instance.FindPawn(pickTile.m_x, pickTile.m_z);
        }

        if (pickHandCard != null)
        {
            DeSelect();
            SelectPickCard(pickHandCard);
        }
        else if (pickPawn != null)
        {
            DeSelect();
            UIBattleClickEvent.ShowUIHelper(pickPawn);
        }
    }

    void InputProcess_N()
    {
        // While a tutorial clip with a touch command is playing, only that clip's input is handled
        // and normal input is skipped.
        if (TutorialManager.Instance.IsPlaying() && TutorialManager.Instance.HasTouchCommand() && TutorialManager.Instance.GetCurrentClip() != null)
        {
            var tbl = TutorialManager.Instance.GetCurrentClip();

            // Without a connection, tutorial touches only count in replay_challenge.
            if (BattleNet.Instance.IsConnected() == false && BattleNet.Instance.GetBattleNetMode() != BattleNetMode.replay_challenge)
                return;

            // Clips without input lock let the player tap or drag as usual; when the gesture ends
            // the clip's command is checked and the selection cleared. Locked clips check the
            // command on release only.
            if (Util.GetPointDown() && tbl.UseInputLock() == false)
            {
                // A press within 0.1 seconds of the previous one is ignored but still moves the
                // timestamp. Taps at 0, 0.05 and 0.12 seconds accept only the first, because the
                // third is measured from 0.05.
                float delta = Time.time - m_lastTutorialTouchTime;
                m_lastTutorialTouchTime = Time.time;
                bool exit_func = (delta < m_tutorialTouchDelay);
                if (exit_func)
                    return;

                Util.StartSafeCoroutine(this, Util.DragOrTapEvent(OnPointDown, OnTap2, OnDragBegin, OnDrag, __dragEndPos =>
                {
                    InputProcess_Tutorial(tbl);
                    DeSelect();
                }));
            }
            else if (Util.GetPointUp() && tbl.UseInputLock())
            {
                float delta = Time.time - m_lastTutorialTouchTime;
                m_lastTutorialTouchTime = Time.time;
                bool exit_func = (delta < m_tutorialTouchDelay);
                if (exit_func)
                    return;

                InputProcess_Tutorial(tbl);
            }

            return;
        }

        // Live input: a press starts a tap-or-drag gesture unless input is locked, a camera
        // animation is playing, or the press lands on the emotion selector, the click-event popup,
        // chat or an open info menu.
        if (Util.GetPointDown() == true && UIManager.Instance.IsLockInputBattle() == false && m_isPlayingCameraAni == false)
        {
            if (UIManager.Instance.IsActiveUI<UIPopUp_EmotionSelect>())
            {
                if (UIManager.Instance.GetUI_N<UIPopUp_EmotionSelect>().GetPointOverEmotionCard(Util.GetPointPosition()))
                    return;
            }
            if (UIManager.Instance.IsActiveUI<UIBattleClickEvent>())
            {
                if (UIManager.Instance.GetUI_N<UIBattleClickEvent>().GetPointOver(Util.GetPointPosition()))
                    return;
            }
            UIPopUp_Chat chat = UIManager.Instance.GetUI_N<UIPopUp_Chat>();
            if (chat != null)
            {
                if (chat.GetPointOver(Util.GetPointPosition()))
                    return;
            }
            if (m_Hud_N == null || m_Hud_N.InfoMenu.gameObject.activeInHierarchy)
                return;

            Util.StartSafeCoroutine(this, Util.DragOrTapEvent(OnPointDown, OnTap2, OnDragBegin, OnDrag, OnDragEnd));
        }
    }

    void InputProcess_Tutorial(TBL.TutorialTable.Tutorial _tbl)
    {
        // Does nothing without the HUD or board, while a UI blocks the tutorial, or without a
        // clip.
        if (m_Hud_N == null)
            return;
        if (m_boardManager == null)
            return;
        if (UIManager.Instance.IsBlockTutorial())
            return;
        if (_tbl == null)
            return;

        eTutorialTouchCommand command = (eTutorialTouchCommand)Util.StringToEnum<eTutorialTouchCommand>(_tbl.TouchCommand_Key);
        if (command == eTutorialTouchCommand.hand)
        {
            // hand: the pressed hand slot must equal the clip's index. That card is then selected
            // and the clip advances.
            int index = Util.ConvertToInt32(_tbl.TouchCommand_Value_0, true);
            if (index == m_Hud_N.PickHandIndex(Util.GetPointPosition()))
            {
                var cardUI = m_Hud_N.GetCardFromHandIndex(index);
                if (cardUI != null)
                {
                    SelectPickCard(cardUI);

                    TutorialManager.Instance.PlayNextClip();
                }
            }
        }
        else if (command == eTutorialTouchCommand.tile)
        {
            // tile: the clip's tile, read from JSON as x/z, must be the tile under the pointer.
            TILE_POS tile_command = SoulzJson.FromJson<TILE_POS>(_tbl.TouchCommand_Value_0);

            RaycastHit hit = default(RaycastHit);
            var pickTile = m_boardManager.PickTile(Util.GetPointPosition(), out hit);
            if (pickTile != null)
            {
                if (tile_command.IsEqual(pickTile.m_x, pickTile.m_z))
                {
                    // 튜토리얼에서 지정한 타일과 선택한 타일이 같다.
                    var pickPawn = m_boardManager.FindPawn(pickTile.m_x, pickTile.m_z);
                    // With a hand_index arrow, a locked clip selects that card and plays it on the
                    // tile; an unlocked clip only plays a card that is already selected. The clip
                    // is not advanced here.
                    if (_tbl.Arrow_UI_Begin_Key.Equals(eArrowUIBeginKey.hand_index.ToString()))
                    {
                        int handIndex = Util.ConvertToInt32(_tbl.Arrow_UI_Begin_Value, true);
                        var tutorPanel = UIManager.Instance.GetUI_N<UIBattleTutorialPanel>();
                        if (tutorPanel == null)
                            return;
                        int handTID = tutorPanel.GetHandCardTidFromIndex(handIndex);
                        var cardUI = m_Hud_N.GetCardFromTid(handTID);
                        if (_tbl.UseInputLock() && cardUI != null)
                        {
                            SelectPickCard(cardUI);

                            UseSelectCard(pickTile, false);
                        }
                        else if (_tbl.UseInputLock() == false && cardUI != null)
                        {
                            if (m_selectedCard != null)
                            {
                                UseSelectCard(pickTile, false);
                            }
                        }
                    }
                    else if (_tbl.Arrow_UI_Begin_Key.Equals(eArrowUIBeginKey.tile_index.ToString()))
                    {
                        // With a tile_index arrow, the pawn at the arrow's start tile is selected
                        // and used on the tile, either for a locked clip, or for an unlocked clip
                        // when no card and a pawn are selected. A selected pawn standing anywhere
                        // other than the start tile blocks this.
                        bool is_select_pawn = false;
                        if(_tbl.UseInputLock() == false)
                        {
                            if(m_selectedCard != null)
                            {
                                is_select_pawn = true;
                            }
                            else if(m_selectedPawn == null)
                            {
                                is_select_pawn = true;
                            }
                            else
                            {
                                is_select_pawn = false;
                            }
                        }
                        else
                        {
                            is_select_pawn = false;
                        }

                        if (is_select_pawn == false)
                        {
                            var beginTile = SoulzJson.FromJson<TILE_POS>(_tbl.Arrow_UI_Begin_Value);
                            var pawn = m_boardManager.FindPawn(beginTile.x, beginTile.z);
                            var selectPawn = this.m_selectedPawn;
                            if (pawn != null)
                            {
                                bool exitFunc = false;
                                if (selectPawn != null && beginTile.IsEqual(selectPawn.Data.x, selectPawn.Data.z) == false)
                                {
                                    exitFunc = true;
                                }

                                if (exitFunc == false)
                                {
                                    SelectPickPawn(pawn);
                                    UseSelectPawn(pickTile, false);
                                }
                            }
                        }
                    }
                    else if (pickPawn != null)
                    {
                        // With no arrow, tapping the tile's pawn selects it and advances the clip.
                        SelectPickPawn(pickPawn);
                        TutorialManager.Instance.PlayNextClip();
                    }
                }
            }
        }
        else if (command == eTutorialTouchCommand.button)
        {
            // button: a successful touch advances the clip unless the clip waits for a network
            // event.
            bool success = TutorialManager.Instance.CheckSuccessTouchCommand(Util.GetPointPosition());
            if (success == true && string.IsNullOrEmpty(_tbl.NetEventName))
            {
                TutorialManager.Instance.PlayNextClip();
            }
        }
    }

    private void ResetCamera()
    {
        // Centres the camera on the selected pawn, or returns it to its origin at once.
        if (m_selectedPawn != null)
        {
            m_CameraRoot.SetCameraPos(m_selectedPawn.transform.position, 0f, 0f, 0f, false);
        }
        else
        {
            m_CameraRoot.SetCameraOriginPos(0f);
        }
    }

    private void ZoomCamera()
    {
        // When the pointer is not over UI, the camera moves to the point hit on the bottom
        // collider.
        if (UIManager.Instance == null || UIManager.Instance.CheckCollision() == false)
        {
            Vector2 point = Util.GetPointPosition();
            RaycastHit hit = default(RaycastHit);

            bool autAttackedCameraSet = RaycastToBottomCollider(out hit, point);
            if (autAttackedCameraSet == true)
            {
                m_CameraRoot.SetCameraPos(hit.point, 0.0f, 0.0f, 0.0f, false);
            }
        }
    }

    void OnPointDown(Vector2 _point)
    {
        // Hand-card info takes presses over it. The tap logic runs on press; then a standing pawn
        // under the pointer switches to its combat animation.
        if (m_Hud_N.m_handCardInfo != null && m_Hud_N.m_handCardInfo.GetPointOver(_point) == true)
            return;

        OnTap(_point);

        if (UIManager.Instance != null && UIManager.Instance.CheckCollision() == true)
        {
            return;
        }

        RaycastHit hit = default(RaycastHit);
        var pickTile = BoardManager.Instance.PickTile(_point, out hit);
        if (pickTile != null)
        {
            var pickPawn = BoardManager.Instance.FindPawn(pickTile.m_x, pickTile.m_z);
            if (pickPawn != null)
            {
                if (pickPawn.GetAniTrigger() == CharacterTrigger.stand)
                {
                    pickPawn.SetAniTrigger(CharacterTrigger.combat);
                }
            }
        }
    }

    void OnTap2(Vector2 _point)
    {
        // Runs when a gesture ends as a tap. A tap on the hand-card info clears the selection if
        // it hits the card. A hand card is selected unless it already is.
        if (m_Hud_N.m_handCardInfo != null && m_Hud_N.m_handCardInfo.GetPointOver(_point) == true)
        {
            if (m_Hud_N.m_handCardInfo.GetPointOverCard(_point) == true)
            {
                DeSelect();
            }
            return;
        }

        var pickHandCard = m_Hud_N.GetPointOverHandCard(_point);
        if (pickHandCard == null && UIManager.Instance != null && UIManager.Instance.CheckCollision() == true)
        {
            return;
        }

        if (pickHandCard != null)
        {
            if (m_selectedCard != pickHandCard)
            {
                SelectPickCard(pickHandCard);
            }
        }
    }

    void OnTap(Vector2 _point)
    {
        // Press handling: a hand card does nothing here (OnTap2 handles it); a selected card is
        // played on the tile or dropped; my own pawn is selected; an enemy pawn is selected only
        // when no pawn is; a selected pawn is used on the tile; anything else clears the
        // selection.
        var pickHandCard = m_Hud_N.GetPointOverHandCard(_point);
        if (pickHandCard == null && UIManager.Instance != null && UIManager.Instance.CheckCollision() == true)
        {
            return;
        }

        RaycastHit hit = default(RaycastHit);
        Tile_N pickTile = BoardManager.Instance.PickTile(_point, out hit);

        Pawn pickPawn = null;
        if (pickTile != null)
        {
            pickPawn = BoardManager.Instance.FindPawn(pickTile.m_x, pickTile.m_z);
        }

        if(pickHandCard != null)
        {
        }
        else if (m_selectedCard != null)
        {
            if (pickTile != null)
            {
                if (UseSelectCard(pickTile, true) == false)
                {
                    DeSelect();
                }
            }
            else
            {
                DeSelect();
            }
        }
        else if (pickPawn != null && pickPawn.Team() == eTeam.MyTeam)
        {
            if (m_selectedPawn != null)
            {
                // If the selected pawn can move onto that friendly pawn's tile, the move is
                // requested instead of switching the selection.
                if (m_selectedPawn.CanMove() && m_selectedPawn.IsMoveTile(pickPawn.GetTile()))
                {
                    if (UseSelectPawn(pickTile, true) == false)
                    {
                        DeSelect();
                    }
                }
                else
                {
                    SelectPickPawn(pickPawn);
                }
            }
            else
            {
                SelectPickPawn(pickPawn);
            }
        }
        else if (m_selectedPawn == null && pickPawn != null && pickPawn.Team() == eTeam.EnemyTeam)
        {
            SelectPickPawn(pickPawn);
        }
        else if (m_selectedPawn != null && pickTile != null)
        {
            if (UseSelectPawn(pickTile, true) == false)
            {
                DeSelect();
            }
        }
        else
        {
            DeSelect();
        }
    }

    void OnDragBegin(Vector2 _point)
    {
        // Drags only act during my turn. Over the hand-card info, only its card area keeps the
        // current card selection.
        if (m_myUser.IsActiveTurn == false)
            return;

        var pickHandCard = m_Hud_N.GetPointOverHandCard(_point);
        if (m_Hud_N.m_handCardInfo != null && m_Hud_N.m_handCardInfo.GetPointOver(_point) == true)
        {
            if (m_Hud_N.m_handCardInfo.GetPointOverCard(_point) == true)
            {
                pickHandCard = m_selectedCard;
            }
            else
            {
                pickHandCard = null;
            }
        }

        // A drag starts from a hand card, the pawn under the pointer (enemy pawns are ignored by
        // DragBeginPawn), or else the current card or own pawn selection.
        if (pickHandCard != null)
        {
            DragBeginCard(pickHandCard);
        }
        else
        {
            RaycastHit hit = default(RaycastHit);
            Tile_N pickTile = BoardManager.Instance.PickTile(_point, out hit);
            if (pickTile != null)
            {
                Pawn pickPawn = BoardManager.Instance.FindPawn(pickTile.m_x, pickTile.m_z);
                if (pickPawn != null)
                {
                    DragBeginPawn(pickPawn);
                }
                else if (m_selectedCard)
                {
                    DragBeginCard(m_selectedCard);
                }
                else if (m_selectedPawn && m_selectedPawn.Team() == eTeam.MyTeam)
                {
                    DragBeginPawn(m_selectedPawn);
                }
            }
            else if (m_selectedCard)
            {
                DragBeginCard(m_selectedCard);
            }
            else if (m_selectedPawn && m_selectedPawn.Team() == eTeam.MyTeam)
            {
                DragBeginPawn(m_selectedPawn);
            }
        }
    }

    void OnDrag(Vector2 _point)
    {
        if (m_myUser.IsActiveTurn == false)
            return;

        RaycastHit hit = default(RaycastHit);
        Tile_N pickTile = BoardManager.Instance.PickTile(_point, out hit);

        // The hover marker is hidden when the pointer leaves its tile, before markers for the new
        // tile are drawn.
        if (m_pickTile_N != null)
        {
            if (pickTile == null || m_pickTile_N != pickTile)
            {
                BoardManager.Instance.HideMarker_Hover();
            }
        }
        m_pickTile_N = pickTile;

        if (m_selectedCard != null)
        {
            // The card arrow runs from the card, or from the hand-info drag point, to the pointer.
            // Both are converted through the UI camera into the main UI root's local space.
            Camera uiCam = SoulzMain.Instance.GetUICamera();
            Vector3 targetPos = Vector3.zero;
            if (m_Hud_N.m_handCardInfo != null)
            {
                targetPos = m_Hud_N.m_handCardInfo.GetDragPos();
            }
            else
            {
                targetPos = m_selectedCard.transform.position;
            }

            Vector2 ortho = RectTransformUtility.WorldToScreenPoint(uiCam, targetPos);
            Vector2 resultOrtho;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.GetUIRootMain(), ortho, uiCam, out resultOrtho);

            ArrowManager.Instance.GetCardArrow().SetPosition(new Vector3(resultOrtho.x, resultOrtho.y, 0.0f));

            RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.GetUIRootMain(), _point, uiCam, out resultOrtho);
            Vector3 target = new Vector3(resultOrtho.x, resultOrtho.y, 0.0f);
            ArrowManager.Instance.GetCardArrow().MoveTarget(target);

            if (m_pickTile_N != null)
            {
                // Hover marker: a summon target gets the summon marker. A legal magic target gets
                // one by tile pattern (column, row, or whole board as buff or attack), or else by
                // marker type; TargetBy shows buff on my pawns and attack on anything else.
                if (m_pickTile_N.IsTargetSummon(m_selectedCard.GetCardData()))
                {
                    BoardManager.Instance.ShowMarker_Hover(eTileMarker_Hover.HoverSummon, m_pickTile_N);
                }
                else if (m_pickTile_N.IsTargetCard(TableUtil.GetCard(m_selectedCard.GetCardData()), eTeam.MyTeam) == eCardTargetReturn.Default)
                {
                    TBL.DataTable.Card card = TableUtil.GetCard(m_selectedCard.GetCardData());
                    eTargetMarkerType targetMarkerType = (eTargetMarkerType)card.TargetMarkerType;
                    eMagic_TargetTileType targetTileType = (eMagic_TargetTileType)card.Magic_TargetTileType;

                    if (targetTileType == eMagic_TargetTileType.SelectVertTile)
                    {
                        BoardManager.Instance.ShowMarker_Hover(eTileMarker_Hover.HoverMagic_Vertical, m_pickTile_N.m_x, 1);
                    }
                    else if (targetTileType == eMagic_TargetTileType.SelectHoriTile)
                    {
                        BoardManager.Instance.ShowMarker_Hover(eTileMarker_Hover.HoverMagic_Horizon, 2, m_pickTile_N.m_z);
                    }
                    else if (targetTileType == eMagic_TargetTileType.All_Tile)
                    {
                        if (card.Magic_TargetAllyType == 1)
                        {
                            BoardManager.Instance.ShowMarker_HoverCenter(eTileMarker_Hover.HoverMagic_Full_Buff);
                        }
                        else
                        {
                            BoardManager.Instance.ShowMarker_HoverCenter(eTileMarker_Hover.HoverMagic_Full);
                        }
                    }
                    else if (targetMarkerType == eTargetMarkerType.Buff)
                    {
                        BoardManager.Instance.ShowMarker_Hover(eTileMarker_Hover.HoverBuff, m_pickTile_N);
                    }
                    else if (targetMarkerType == eTargetMarkerType.Attack)
                    {
                        BoardManager.Instance.ShowMarker_Hover(eTileMarker_Hover.HoverAttack, m_pickTile_N);
                    }
                    else if (targetMarkerType == eTargetMarkerType.TargetBy)
                    {
                        if (m_pickTile_N.GetPawn() != null && m_pickTile_N.GetPawn().Team() == eTeam.MyTeam)
                        {
                            BoardManager.Instance.ShowMarker_Hover(eTileMarker_Hover.HoverBuff, m_pickTile_N);
                        }
                        else
                        {
                            BoardManager.Instance.ShowMarker_Hover(eTileMarker_Hover.HoverAttack, m_pickTile_N);
                        }
                    }
                }
            }
        }
        else if (m_selectedPawn != null && m_selectedPawn.Team() == eTeam.MyTeam)
        {
            // Pawn arrows sit at height 0.11. The arrow shows move, attack or forbidden depending
            // on the hovered tile.
            Vector3 pawnPos = m_selectedPawn.transform.position;

            pawnPos.y = 0.11f;
            ArrowManager.Instance.StartPawnArrow(pawnPos);

            if (m_pickTile_N != null)
            {
                Vector3 target;
                target = new Vector3(hit.point.x, 0.11f, hit.point.z);
                ArrowManager.Instance.MovePawnTarget(target);

                if (m_selectedPawn.IsMoveTile(m_pickTile_N))
                {
                    BoardManager.Instance.ShowMarker_Hover(eTileMarker_Hover.HoverMove, m_pickTile_N);
                    ArrowManager.Instance.ShowPawnArrow(eArrow.Move);
                }
                else if (m_selectedPawn.IsAttackTile(m_pickTile_N))
                {
                    BoardManager.Instance.ShowMarker_Hover(eTileMarker_Hover.HoverAttack, m_pickTile_N);
                    ArrowManager.Instance.ShowPawnArrow(eArrow.Attack);
                }
                else
                {
                    ArrowManager.Instance.ShowPawnArrow(eArrow.Forbidden);
                }
            }
            else
            {
                // Off the board, the arrow target comes from the bottom collider, and a miss
                // leaves the default hit point.
                Ray ray = SoulzMain.Instance.GetWorldCamera().ScreenPointToRay(_point);
                m_bottomCollider.Raycast(ray, out hit, float.MaxValue);

                ArrowManager.Instance.MovePawnTarget(hit.point);
                ArrowManager.Instance.ShowPawnArrow(eArrow.Forbidden);
            }
        }
    }

    void OnDragEnd(Vector2 _point)
    {
        // On drop, during my turn, the selected card or own pawn is used on the tile under the
        // pointer with a UI-collision check. Drag visuals are cleared in every case that gets past
        // the turn check.
        if (m_myUser.IsActiveTurn == false)
            return;

        if (m_selectedCard != null || m_selectedPawn != null)
        {
            RaycastHit hit = default(RaycastHit);
            Tile_N pickTile = BoardManager.Instance.PickTile(_point, out hit);
            if (pickTile != null)
            {
                if (m_selectedCard != null)
                {
                    UseSelectCard(pickTile, true);

                }
                else if (m_selectedPawn != null && m_selectedPawn.Team() == eTeam.MyTeam)
                {
                    UseSelectPawn(pickTile, true);

                }
            }
        }

        ResetDragData();
    }

    void DragBeginCard(UICardBase_N _card)
    {
        // Selecting the card also hides any pawn arrow, and the card arrow starts at the card.
        SelectPickCard(_card);

        Camera uiCam = SoulzMain.Instance.GetUICamera();

        ArrowManager.Instance.HidePawnArrow();

        Vector3 targetPos = Vector3.zero;
        if (m_Hud_N.m_handCardInfo != null)
        {
            targetPos = m_Hud_N.m_handCardInfo.GetDragPos();
        }
        else
        {
            targetPos = _card.transform.position;
        }

        Vector2 ortho = RectTransformUtility.WorldToScreenPoint(uiCam, targetPos);

        Vector2 resultOrtho;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.GetUIRootMain(), ortho, uiCam, out resultOrtho);

        ArrowManager.Instance.GetCardArrow().SetPosition(new Vector3(resultOrtho.x, resultOrtho.y,0.0f));
    }

    void DragBeginPawn(Pawn _pawn)
    {
        // Enemy pawns cannot be dragged.
        if (_pawn.Team() == eTeam.EnemyTeam)
            return;

        SelectPickPawn(_pawn);

        Vector3 pawnPos = _pawn.transform.position;

        pawnPos.y = 0.11f;
        ArrowManager.Instance.StartPawnArrow(pawnPos);
        ArrowManager.Instance.ShowPawnArrow(eArrow.Move);
    }
#endregion

#region private_use_card
    public void SetSelectMode(eSelectMode _mode)
    {
        // All markers are cleared before the new mode's markers are shown; None shows nothing.
        BoardManager.Instance.HideMarkerAll();

        m_selectMode = _mode;
        switch (m_selectMode)
        {
            case eSelectMode.Pawn:
                if (m_selectedPawn != null)
                {
                    BoardManager.Instance.ShowMarker_SelectPawn(m_selectedPawn);
                }
                break;
            case eSelectMode.Regen:
                if (m_selectedCard != null)
                {
                    BoardManager.Instance.ShowMarker_TargetSummon(m_selectedCard.GetCardData());
                }
                break;
            case eSelectMode.Target:
                if (m_selectedCard != null)
                {
                    BoardManager.Instance.ShowMarker_TargetMagic(m_selectedCard.GetCardData());
                }
                break;
        }
    }

    public void SelectPickCard(UICardBase_N _card)
    {
        // Selecting the card that is already selected keeps its state; a different card clears the
        // previous selection first.
        if (m_selectedCard != _card)
        {
            DeSelect();
        }

        m_selectedCard = _card;
        m_selectedPawn = null;

        CardCategory category = m_selectedCard.GetCardCategory();
        // Hero and unit cards use summon targeting. Magic cards use magic targeting and show a
        // system message when no target exists.
        if(category == CardCategory.Hero || category == CardCategory.Unit)
        {
            SetSelectMode(eSelectMode.Regen);
        }
        else if (category == CardCategory.Magic)
        {
            SetSelectMode(eSelectMode.Target);

            if (BoardManager.Instance.HasCardTaget(m_selectedCard.GetCardData()) == false)
            {
                UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200003007));
            }
        }
        
        if(m_Hud_N != null)
        {
            m_Hud_N.SelectCard(m_selectedCard);
        }

        ResetLastShowHandGuideAutoTime();
    }

    public void SelectModeRefresh()
    {
        SetSelectMode(m_selectMode);
    }

    public void SelectPickPawn(Pawn _pawn)
    {
        // Always clears the previous selection, then opens the pawn's click-event popup and shows
        // its markers.
        DeSelect();

        m_selectedCard = null;
        m_selectedPawn = _pawn;

        UIBattleClickEvent.ShowUIHelper(m_selectedPawn);

        SetSelectMode(eSelectMode.Pawn);

        ResetLastShowHandGuideAutoTime();
    }

    bool UseSelectCard(Tile_N _selectTile, bool _uicheck_collision)
    {
        // Returns true only when a use-card request is sent. Every rejection shows a system
        // message except a UI collision.
        ResetLastShowHandGuideAutoTime();

        if (_uicheck_collision)
        {
            if (UIManager.Instance != null && UIManager.Instance.CheckCollision() == true)
            {
                return false;
            }
        }

        if (m_myUser.IsActiveTurn == false)
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001531));
            return false;
        }

        if (m_selectedCard != null)
        {
            // The cost check uses my current resource count.
            if (m_selectedCard.IsCostActive(m_myUser.ResCount) == false)
            {
                UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001533));
                return false;
            }

            // Summoning: a legal tile sends the request. Otherwise the reason is reported in this
            // order: blocking tile buff, couple pawn, class mismatch, same category, enemy pawn,
            // empty tile.
            if (m_selectMode == eSelectMode.Regen)
            {
                if (_selectTile.IsTargetSummon(m_selectedCard.GetCardData()) == true)
                {
                    BattleNet.Instance.UseCardReq(m_selectedCard.GetCardData().uid, _selectTile.m_x, _selectTile.m_z);
                    DeSelect();
                    return true;
                }
                {
                    var pawn = _selectTile.GetPawn();

                    var buffBlockStat = _selectTile.GetBuffStatHasBuff(StatType.BlockTile);
                    if (buffBlockStat != null)
                    {
                        string buffName = TBL.Container<TBL.StringTable.BuffManager, TBL.StringTable.Buff, int>.GetData(buffBlockStat.buff_tid).Name;
                        string msg = string.Format(TableUtil.GetString(1200001515), string.Format(buffName, string.Empty));
                        UIManager.Instance.LogSystemMsg(msg);
                        return false;
                    }

                    if (pawn)
                    {
                        TBL.DataTable.Card card = TableUtil.GetCard(m_selectedCard.GetCardData());
                        if (pawn.Team() == eTeam.MyTeam)
                        {
                            if (pawn.IsCouple())
                            {
                                UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001539));
                                return false;
                            }

                            if (card.GetJobClass() != pawn.m_jobClass)
                            {
                                UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001538));
                                return false;
                            }

                            // Equal booleans mean the card cannot join: a hero card on a pawn that
                            // already has a hero, or a unit card on a pawn without one.
                            if ((m_selectedCard.GetCardCategory() == CardCategory.Hero) == (pawn.HasHero() == true))
                            {
                                UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001540));
                                return false;
                            }
                        }
                        else
                        {
                            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001536));
                            return false;
                        }
                    }
                    else
                    {
                        UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001532));
                        return false;
                    }
                }
            }
            else if (m_selectMode == eSelectMode.Target)
            {
                // Magic: Default sends the request, and every other result maps to a message. For
                // immune pawns the message names Gods_Shield or the NonTacticTarget buff.
                eCardTargetReturn result = _selectTile.IsTargetCard(TableUtil.GetCard(m_selectedCard.GetCardData()), eTeam.MyTeam);
                if (result == eCardTargetReturn.Default)
                {
                    BattleNet.Instance.UseCardReq(m_selectedCard.GetCardData().uid, _selectTile.m_x, _selectTile.m_z);
                    DeSelect();
                    return true;
                }
                else if (result == eCardTargetReturn.Immune)
                {
                    var pawn = _selectTile.GetPawn();
                    if (pawn)
                    {
                        if (pawn.HasSkill(eSkillTid.Gods_Shield))
                        {
                            string skillName = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData(20).Name;
                            string msg = string.Format(TableUtil.GetString(1200001534), string.Format(skillName, string.Empty));
                            UIManager.Instance.LogSystemMsg(msg);
                        }
                        else
                        {
                            int buffTid = pawn.GetBuffStatHasBuffTID(StatType.NonTacticTarget);
                            string buffName = TBL.Container<TBL.StringTable.BuffManager, TBL.StringTable.Buff, int>.GetData(buffTid).Name;
                            string msg = string.Format(TableUtil.GetString(1200001534), string.Format(buffName, string.Empty));
                            UIManager.Instance.LogSystemMsg(msg);
                        }
                    }
                    return false;
                }
                else if (result == eCardTargetReturn.TargetType_Soldier || result == eCardTargetReturn.TargetType_Hero)
                {
                    UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001541));
                    return false;
                }
                else if (result == eCardTargetReturn.AllyType_MyTeam)
                {
                    UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001536));
                    return false;
                }
                else if (result == eCardTargetReturn.AllyType_EnemyTeam)
                {
                    UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001537));
                    return false;
                }
                else if (result == eCardTargetReturn.NoBaseTile)
                {
                    UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001535));
                    return false;
                }
                else if (result == eCardTargetReturn.NoUnit ||
                    result == eCardTargetReturn.NoEmptyTile ||
                    result == eCardTargetReturn.NoResTile ||
                    result == eCardTargetReturn.NoFowardBaseTile ||
                    result == eCardTargetReturn.TrapDisable || 
                    result == eCardTargetReturn.StrongholdDisable ||
                    result == eCardTargetReturn.NoUseBaseTile)
                {
                    UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001532));
                    return false;
                }

                // Error field 
                UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200003003));
            }
        }

        return false;
    }

    public bool UseSelectPawn(Tile_N _pickTile, bool _uicheck_collision)
    {
        // Returns true when a move or attack request is sent; otherwise the failure is explained
        // with a system message.
        ResetLastShowHandGuideAutoTime();

        if (_uicheck_collision)
        {
            if (UIManager.Instance != null && UIManager.Instance.CheckCollision() == true)
            {
                return false;
            }
        }

        if (m_myUser.IsActiveTurn == false)
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001521));
            return false;
        }

        if (m_selectedPawn == null)
        {
            return false;
        }

        if (m_selectedPawn.Team() == eTeam.EnemyTeam)
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001522));
            return false;
        }

        if (m_selectedPawn != null)
        {
            // Move is checked before attack, so a tile that is valid for both is treated as a
            // move.
            if (m_selectedPawn.IsMoveTile(_pickTile))
            {
                BattleNet.Instance.MoveReq(m_selectedPawn.Data.uid, _pickTile.m_x, _pickTile.m_z);
                DeSelect();
                return true;
            }
            else if (m_selectedPawn.IsAttackTile(_pickTile))
            {
                BattleNet.Instance.AttackReq(m_selectedPawn.Data.uid, _pickTile.m_x, _pickTile.m_z);
                DeSelect();
                return true;
            }
            else
            {
                var pawn = _pickTile.GetPawn();

                // An empty tile, or a friendly pawn when the selected pawn has Relieving_Position
                // and can move, is explained as a failed move: move-blocking buff, move already
                // used, out of range, long-move obstacle, blocked tile.
                if (pawn == null || (m_selectedPawn.HasSkill(eSkillTid.Relieving_Position) && m_selectedPawn.CanMove() && pawn.Team() == eTeam.MyTeam))
                {
                    if (m_selectedPawn.m_buffStat.DoNotMove > 0 || m_selectedPawn.m_auraBuffStat.DoNotMove > 0
                        || m_selectedPawn.GetTile().GetBuffStatValue(StatType.DoNotMove) > 0.0f)
                    {
                        int tid = m_selectedPawn.GetBuffTid_DoNotMove();
                        string buffName = TBL.Container<TBL.StringTable.BuffManager, TBL.StringTable.Buff, int>.GetData(tid).Name;
                        string msg = string.Format(TableUtil.GetString(1200001504), string.Format(buffName, string.Empty));
                        UIManager.Instance.LogSystemMsg(msg);
                        return false;
                    }

                    if (m_selectedPawn.IsMoveTurn() == false)
                    {
                        UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001502));
                        return false;
                    }
                    else if (m_selectedPawn.IsAroundMove(_pickTile.m_x, _pickTile.m_z) == false)
                    {
                        UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001503));
                        return false;
                    }
                    else if (m_selectedPawn.HasLongMoveObstacle(_pickTile))
                    {
                        UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001501));
                        return false;
                    }
                    else if(_pickTile.GetBuffStatValue(StatType.BlockTile) > 0.0f)
                    {
                        var buffStat = _pickTile.GetBuffStatHasBuff(StatType.BlockTile);
                        string buffName = TBL.Container<TBL.StringTable.BuffManager, TBL.StringTable.Buff, int>.GetData(buffStat.buff_tid).Name;
                        string msg = string.Format(TableUtil.GetString(1200001516), string.Format(buffName, string.Empty));
                        UIManager.Instance.LogSystemMsg(msg);
                        return false;
                    }
                }
                else if (pawn != null)
                {
                    // Any other pawn is explained as a failed attack: attack-blocking buff, attack
                    // already used, out of range, same team, blocked tile.
                    if (m_selectedPawn.m_buffStat.DoNotAttack > 0 || m_selectedPawn.m_auraBuffStat.DoNotAttack > 0
                        || m_selectedPawn.GetTile().GetBuffStatValue(StatType.DoNotAttack) > 0.0f)
                    {
                        int tid = m_selectedPawn.GetBuffTid_DoNotAttack();
                        string buffName = TBL.Container<TBL.StringTable.BuffManager, TBL.StringTable.Buff, int>.GetData(tid).Name;
                        string msg = string.Format(TableUtil.GetString(1200001514), string.Format(buffName, string.Empty));
                        UIManager.Instance.LogSystemMsg(msg);
                        return false;
                    }

                    if (m_selectedPawn.IsAttackTurn() == false)
                    {
                        UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001513));
                        return false;
                    }
                    else if (m_selectedPawn.IsAroundAttack(_pickTile.m_x, _pickTile.m_z) == false)
                    {
                        UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001511));
                        return false;
                    }
                    else if (m_selectedPawn.Team() == pawn.Team())
                    {
                        UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001512));
                        return false;
                    }
                    else if(_pickTile.GetBuffStatValue(StatType.BlockTile) > 0.0f)
                    {
                        var buffStat = _pickTile.GetBuffStatHasBuff(StatType.BlockTile);
                        string buffName = TBL.Container<TBL.StringTable.BuffManager, TBL.StringTable.Buff, int>.GetData(buffStat.buff_tid).Name;
                        string msg = string.Format(TableUtil.GetString(1200001517), string.Format(buffName, string.Empty));
                        UIManager.Instance.LogSystemMsg(msg);
                        return false;
                    }
                }
            }
        }

        // Used when none of the explanations above matched.
        UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200003006));
        return false;
    }

    public void DeSelect()
    {
        // Guides are hidden only when something was selected. Selection, markers, the HUD card
        // highlight, the click-event popup and drag visuals are reset every time.
        if (m_selectedCard != null || m_selectedPawn != null)
        {
            UIManager.Instance.HideHandGuideAuto();

            if (m_fieldGuide != null)
            {
                m_fieldGuide.Hide();
            }
        }

        m_selectedCard = null;
        m_selectedPawn = null;

        SetSelectMode(eSelectMode.None);

        if (m_Hud_N != null)
        {
            m_Hud_N.SelectCard(null);
        }

        UIManager.Instance.HideUI_N<UIBattleClickEvent>();

        ResetDragData();
    }

    void ResetDragData()
    {
        // Both arrows are hidden; the hover marker only when a tile was being hovered.
        ArrowManager.Instance.HidePawnArrow();
        ArrowManager.Instance.GetCardArrow().HideArrow();

        if (m_pickTile_N != null)
        {
            BoardManager.Instance.HideMarker_Hover();
            m_pickTile_N = null;
        }
    }

    public bool IsLocalUser(int _team)
    {
        return _team == m_myUser.Team;
    }

    public bool IsOpponentUser(int _team)
    {
        return _team == m_opponentUser.Team;
    }

    /// <summary>
    /// Returns None when the team belongs to neither user.
    /// </summary>
    public eTeam WhereTeam(int _team)
    {
        if (_team == m_myUser.Team)
            return eTeam.MyTeam;
        else if (_team == m_opponentUser.Team)
            return eTeam.EnemyTeam;

        return eTeam.None;
    }

    
    public void UseMagicCardCameraAction(int apply_card_tid, int target_tile_x, int target_tile_z)
    {
        // Card tid 1004 and cards with no FX row get no camera action, and challenge replay types
        // in single mode skip it too.
        if (apply_card_tid == 1004)
            return;

        TBL.FXTable.Card table = TBL.Container<TBL.FXTable.CardManager, TBL.FXTable.Card, int>.GetData(apply_card_tid);

        if (table == null)
            return;

        if(BattleNet.Instance.IsSingleMode() && GameUtil.IsChallengeRelpayType(BattleNet.Instance.GetChallengeTid()))
        {
            return;
        }

        // Both timers start now: zoom in after ZoomINDelay and back out after ZoomOUTDelay, so
        // ZoomOUTDelay has to be the larger one for the zoom to be visible. Delays 0.2 and 1.5
        // zoom in at 0.2 seconds and out at 1.5. A missing tile zooms to the world origin.
        SoulzUnityExtention.WaitCoroutine
        (
            this
            , table.ZoomINDelay
            , () =>
            {
                Vector3 Position = Vector3.zero;
                Tile_N tile = BoardManager.Instance.FindTile(target_tile_x, target_tile_z);
                if (tile != null)
                {
                    Position = tile.transform.position;
                }
                m_CameraRoot.SetCameraPos(Position, 0.0f, table.ZoomDistance, table.ZoomINSpeed, true);
            }
        );

        SoulzUnityExtention.WaitCoroutine
        (
            this
            , table.ZoomOUTDelay
            , () =>
            {
                m_CameraRoot.SetCameraOriginPos(table.ZoomOUTSpeed);
                m_CameraRoot.ResetTZoomDistanceOrigin();
            }
        );
    }

    public IEnumerator coTurnEndProcess(bool _myUser)
    {
        // When my turn ends the opponent starts, and the other way round.
        BattlenetUser startUser;
        if (_myUser)
            startUser = m_opponentUser;
        else
            startUser = m_myUser;

        yield return Util.StartSafeCoroutine(this, coTurnStartProcess(startUser));
    }
    
    public IEnumerator coTurnStartProcess(BattlenetUser _user)
    {
        // Starting a turn refreshes the status UI, plays the start sound after turn 0, and enables
        // the camera the first time.
        BoardManager.Instance.RefreshStatusUI();
        int turn_number = m_turnNumber;

        if (turn_number > 0)
        {
            SoundManager.Instance.PlaySound("sound_Battle_Start", 0.0f, Vector3.zero);
        }

        if (m_CameraRoot.IsEnable() == false)
        {
            bool isFirstTurn_MyTeam = (m_myUser.Team == 1);
            m_CameraRoot.SetFirstTurn(isFirstTurn_MyTeam);
            m_CameraRoot.SetEnable(true);
        }

        if(BattleNet.Instance.IsSingleMode())
        {
            int challengeID = BattleNet.Instance.GetChallengeTid();
            TBL.ChallengeTable.Challenge tchallenge = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>
                .GetData(challengeID);

            // In single mode, turns before the challenge's UIOn turn stop here. ChallengeType 3
            // and 4 only show a title on turn 1 and never the turn banners.
            if (tchallenge.UIOn > GetTurnNumber())
            {
                yield break;
            }else if (tchallenge.ChallengeType == 3 || tchallenge.ChallengeType == 4)
            {
                if (turn_number == 1)
                {
                    UIPopupBattleTutoTitle.ShowUIHelper(tchallenge);
                    yield return new WaitForSeconds(TableUtil.DefineDuration.UIBattleTurnoverNew_Duration);
                    UIManager.Instance.HideUI_N<UIPopupBattleTutoTitle>();
                    UIBattleHudNew.ShowUIHelper();
                }
                yield break;
            }
        }

        // The outgoing side's banner plays its release trigger and 0.5 seconds pass before the
        // camera switches sides.
        if (_user.IsLocalUser) // means _user == myUser == UI_realtime
        {
            if(m_Hud_N.m_opponentTurn.activeInHierarchy)
            {
                m_Hud_N.m_opponentTurn.GetComponent<Animator>().SetTrigger("release");
                yield return new WaitForSeconds(0.5f);
            }
            m_CameraRoot.SetOpponentTurn(false);
        }
        else // means _user == opponent == UI_disable
        {
            if (m_Hud_N.m_myTurn.activeInHierarchy)
            {
                m_Hud_N.m_myTurn.GetComponent<Animator>().SetTrigger("release");
                yield return new WaitForSeconds(0.5f);
            }
            m_CameraRoot.SetOpponentTurn(true);
        }

        // From turn 1 on, the start panels are hidden and the turnover banner shows for its table
        // duration before the HUD returns.
        if (turn_number > 0)
        {
            UIManager.Instance.HideUI_N<UIBattleCardSelectNew>();
            UIManager.Instance.HideUI_N<UIBattleStart_Arena>();
            UIBattleTurnoverNew.ShowUIHelper(_user, turn_number);
            yield return new WaitForSeconds(TableUtil.DefineDuration.UIBattleTurnoverNew_Duration);
            UIManager.Instance.HideUI_N<UIBattleTurnoverNew>();
            UIBattleHudNew.ShowUIHelper();
        }
    }

    public IEnumerator coPlayAction_NewCard_My(AP_popupCard _action)
    {
        // Draw bookkeeping: the deck count drops by one and the hand count rises by one. The
        // next-card preview and the hand data are updated before the animation.
        --m_myUser.DeckCount;
        ++m_myUser.HandCount;

        BattleNet.Instance.nextCard = _action.next_card;
        BattleNet.Instance.AddHand(_action.card);
        // A caster uid means a pawn's skill drew the card. If that pawn has Appointment the skill
        // is used, and the draw animation gets the flag.
        if (_action.caster_card_uid > 0)
        {
            Pawn pawn = BoardManager.Instance.FindPawn(_action.caster_card_uid);
            if (pawn.HasSkill(eSkillTid.Appointment))
                pawn.UseSkill((int)eSkillTid.Appointment);

            yield return Util.StartSafeCoroutine(this, m_Hud_N.coAddHandAni_My(_action.card, true));
        }
        else
        {
            yield return Util.StartSafeCoroutine(this, m_Hud_N.coAddHandAni_My(_action.card, false));
        }
    }

    public IEnumerator coPlayAction_NewCard_Opponent(AP_opponentPopupCard _action)
    {
        // Opponent version: only the counts change and no card data is added.
        --m_opponentUser.DeckCount;
        ++m_opponentUser.HandCount;

        if (_action.caster_card_uid > 0)
        {
            Pawn pawn = BoardManager.Instance.FindPawn(_action.caster_card_uid);
            if (pawn.HasSkill(eSkillTid.Appointment))
                pawn.UseSkill((int)eSkillTid.Appointment);

            yield return Util.StartSafeCoroutine(this, m_Hud_N.coAddHandAni_Opponent(true));
        }
        else
        {
            yield return Util.StartSafeCoroutine(this, m_Hud_N.coAddHandAni_Opponent(false));
        }
    }

    public void AddHand(Net.CardData _cardData)
    {
        // Keeps BattleNet's hand and the HUD's hand in step.
        BattleNet.Instance.AddHand(_cardData);
        m_Hud_N.AddHandCardUI(_cardData);
    }

    public void RemoveHand(ulong _cardUid)
    {
        // Any selected card is dropped, not only the one being removed.
        if (m_selectedCard != null)
        {
            DeSelect();
        }

        BattleNet.Instance.RemoveHand(_cardUid);
        m_Hud_N.RemoveHandCardUI(_cardUid);
    }

    public void ExplicitDestroy(bool _cleanupMemory)
    {
        // Teardown order: guides, popup, packet coroutines, camera, HUD text, board, field guide,
        // both users, card animator, then every pool.
        HideGuideAll();

        UIManager.Instance.HideUI_N<UIBattleClickEvent>();

        if (BattleNet.Instance && BattleNet.Instance.m_packetManager)
        {
            BattleNet.Instance.m_packetManager.StopAllCoroutines();
        }

        if (m_CameraRoot != null)
        {
            m_CameraRoot.SetEnable(false);
        }

        if (m_UIHudTextManager != null)
        {
            m_UIHudTextManager.ExplicitDestroy();
            Util.DestoryComponent(m_UIHudTextManager);
        }

        if (m_boardManager != null)
        {
            m_boardManager.ExplicitDestroy();
            Destroy(m_boardManager.gameObject);
            m_boardManager = null;
        }

        if (m_fieldGuide != null)
        {
            Destroy(m_fieldGuide.gameObject);
            m_fieldGuide = null;
        }

        Util.DestoryGameObject(m_myUser);
        m_myUser = null;

        Util.DestoryGameObject(m_opponentUser);
        m_opponentUser = null;

        Util.DestoryGameObject(m_Card3D_Animator);
        m_Card3D_Animator = null;

        SoulzPoolManager.ClearAll();
    }

	public static void OnTutorialAction(TBL.TutorialTable.Tutorial _tbl, int _curr_clip_index, bool _is_tut_end)
	{
		// Static tutorial callback. When the tutorial ends it hides the panel and guides and
		// unpauses replay-challenge playback; otherwise it shows the panel for the current clip.
		if (_tbl == null)
			return;

		if (_is_tut_end)
		{
			UIBattleTutorialPanel.HideUIHelper();
			Instance.HideGuideAll();

			BattleNetPacketManager.Instance.m_pauseReplayChallenge = false;
		}
		else
		{
			UIBattleTutorialPanel.ShowUIHelper(_tbl, _curr_clip_index);
		}
	}

    public void SetTurnNumber(int _turn)
    {
        // A new turn clears the send queue and the board's last trigger. Turn 1 also hides the
        // world canvas, which holds the 3D card animator.
        m_turnNumber = _turn;
        BattleNet.Instance.ClearSendQueue();

        BoardManager.Instance.ClearLastTrigger();

        if(m_turnNumber == 1)
        {
            GetWorldManager().SetActiveWorldCanvas(false);
        }
    }

    public int GetTurnNumber()
    {
        return m_turnNumber;
    }

    public Collider GetBottomCollider()
    {
        return m_bottomCollider;
    }


    public void SuccessBattleCommand(BattleNetPacketReply _reply_type)
    {
        // Passes a confirmed command on to the tutorial panel when one exists.
        UIBattleTutorialPanel tutorPanel = UIManager.Instance.GetUI_N<UIBattleTutorialPanel>();
        if (tutorPanel == null)
            return;

        tutorPanel.SuccessBattleCommand(_reply_type);
    }

    List<UIBattle_Info> GetInfoMenuList()
    {
        // Collects both the HUD's info menu and the info popup's, so updates reach both.
        List<UIBattle_Info> ret = new List<UIBattle_Info>();
        if (m_Hud_N != null && m_Hud_N.InfoMenu != null)
            ret.Add(m_Hud_N.InfoMenu);
        var Popup_Info = UIManager.Instance.GetUI_N<UIPopUp_Battle_Info>();
        if (Popup_Info != null && Popup_Info.InfoMenu)
            ret.Add(Popup_Info.InfoMenu);

        return ret;
    }

    public void GainItem(ulong user_uid, int x, int z)
    {
        // Removes the item box from tile (x, z) and increments the count of the user with that
        // uid, which must exist.
        Tile_N tile = BoardManager.Instance.FindTile(x, z);
        tile.RemoveItemBox();
        var User = Instance.FindUser_With_UserUid(user_uid);
        User.GainItemCount++;

        GetInfoMenuList().ForEach(it =>
        {
            it.SetGainItemCount(User.GainItemCount, User.IsLocalUser);
        });
    }

    public void OnWatcherList(BattleNet.PacketWatcherList.Reply reply)
    {
        GetInfoMenuList().ForEach(it =>
        {
            it.OnWatcherList(reply);
        });
    }

    public void SetGainItemCount(int count, bool mine)
    {
        GetInfoMenuList().ForEach(it =>
        {
            it.SetGainItemCount(count, mine);
        });
    }

    public void ClearChallengeIntro()
    {
        // Only a Challenge-mode row played from a replay file with DisplayNum 1 has an intro that
        // can be skipped.
        int challengeId = BattleNet.Instance.GetChallengeTid();
        var tblChall = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(challengeId);

        if (tblChall != null && tblChall.IsReplayFromFile() && tblChall.ModeTypeToEnum() == eSingleModeType.Challenge && tblChall.DisplayNum == 1)
        {
            m_skippedChallengeIntro = true;
            ClearChallenge(tblChall, false);
        }
    }

    public static void ClearChallenge(TBL.ChallengeTable.Challenge _tblChall, bool _excutedQuitBattle)
    {
        // ChallengeType 3 and 4 end by clearing the queue, HUD text, skill grids and camera
        // animation, then show the play-mode popup.
        TutorialManager.Instance.Stop();

        if (_tblChall.ChallengeType == 4 || _tblChall.ChallengeType == 3)
        {
            BattleNetPacketManager.Instance.ClearPacketQueue();

            UIHudTextManager.Instance.SetActiveTextManager(false);
            UIHudTextManager.Instance.ExplicitDestroy();

            UIManager.Instance.HideUI_N<UIBattleSkillGrid_A_New>();
            UIManager.Instance.HideUI_N<UIBattleSkillGrid_B_New>();
            Instance.m_worldManager.StopCameraAni();

            Instance.PopupPlayModeSelect();
        }
        else
        {
            // Other types: rows with the same ModeType and DisplayNum are found, and if there is
            // more than one, the last one in table order is replayed. The packet queue is then
            // reduced to its final EndSingleBattle packet, or, if it does not end with one, the
            // player goes to the lobby.
            var findList = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.list.FindAll(it =>
            {
                return it.ModeType == _tblChall.ModeType && it.DisplayNum == _tblChall.DisplayNum;
            }
            );

            int maxID = findList.Last().ID;

            if (findList.Count > 1)
            {
                BattleNetPacketManager.Instance.PlayReplayChallenge(maxID);
            }

            Instance.m_forcedQuitBattle = _excutedQuitBattle;

            var list = new List<BattleNetPacketWrapper>(
                BattleNetPacketManager.Instance.CopyPacketQueue().ToList());

            var lastPacket = list.Count <= 0 ? null : list.Last();
            
            if (lastPacket != null && lastPacket.packet_type == BattleNetPacketReply.EndSingleBattle)
            {
                BattleNetPacketManager.Instance.ClearPacketQueue();
                BattleNetPacketManager.Instance.AddToPacketQueue(lastPacket.packet_type, lastPacket.json);
            }
            else
            {
                Instance.Disconnect_And_GoToLobby(true);
            }
        }
    }

    static UIBattleTutorialPanel GetBattleTutorialPanel()
    {
        // Returns null while no controller exists.
        if (Instance == null) return null;
            
        var ui_bt = UIManager.Instance.GetUI_N<UIBattleTutorialPanel>();
        return ui_bt;
    }

    public void PopupPlayModeSelect()
    {
        // Hides battle panels, then asks for a mode. ReplayBattle opens the Basic challenge list
        // and SingleChallenge the Challenge list. QuickBattle first goes through deck selection
        // while the first-deck tutorial is not cleared, otherwise it starts a battle. GoToLobby
        // leaves the battle.
        UIManager.Instance.HideUI_N<UIBattleHudNew>();
        UIManager.Instance.HideUI_N<UIPopUp_SkillInfo_Simul>();
        UIManager.Instance.HideUI_N<UIPopUp_TacticInfo_Simul>();
        UIManager.Instance.HideUI_N<UITutorialEnd>();

        UIPopUp_PlayModeSelect.ShwoUIHelper(
            (UIPopUp_PlayModeSelect.ePlayMode __play_mode) =>
            {
                if (__play_mode == UIPopUp_PlayModeSelect.ePlayMode.ReplayBattle)
                {
                    UIChallengePanel.ShowUIHelper(eSingleModeType.Basic, () => { });
                }
                else if (__play_mode == UIPopUp_PlayModeSelect.ePlayMode.SingleChallenge)
                {
                    UIChallengePanel.ShowUIHelper(eSingleModeType.Challenge, () => { });
                }
                else if (__play_mode == UIPopUp_PlayModeSelect.ePlayMode.QuickBattle)
                {
                    if(TutorialManager.Instance.IsClearTutorial_FirstDeckSelect() == false)
                    {
                        UIPopUp_StartDeckSelect.ShowUIHelper(
                            (UIPopUp_StartDeckSelect.eResult __ret) => 
                            {
                                if(__ret == UIPopUp_StartDeckSelect.eResult.SelectedDeck)
                                {
                                    UIDeckPanel_New.ShowUIHelper_Battle(() => { });
                                }
                            }
                        );
                    }
                    else
                    {
                        UIPopUp_ChallengeAward.StartBattle_Process(null);
                    }
                }
                else if (__play_mode == UIPopUp_PlayModeSelect.ePlayMode.GoToLobby)
                {
                    Instance.Disconnect_And_GoToLobby(true);
                }
            }
        );
    }
    /// <summary>
    /// Per-pawn score record for CalFieldUnit; the distance to the enemy base is kept for the
    /// nearest-pawn bonus.
    /// </summary>
    private struct PawnSortScore
    {
        public Pawn pawn;
        public int score;
        public float distance;
    }

    /// <summary>
    /// None means nothing is selected; Pawn shows pawn markers; Regen shows summon targets for hero
    /// and unit cards; Target shows magic targets.
    /// </summary>
    public enum eSelectMode
    {
        None,
        Pawn,
        Regen,
        Target
    }
#endregion
}

/*
 * Runs the battle heads-up display. InitOnce binds the scene children once, and UpdateUI then
 * repaints names, points, union badges, deck and resource gauges, the enemy's face-down hand and
 * the next-card preview from the two BattlenetUser objects. My hand lives in m_handCardList.
 * ReloadCards rebuilds it from BattleNet.Instance.hand, and AddHandCardUI, RemoveHandCardUI and
 * the draw and return coroutines keep it current; those coroutines fly temporary effect cards
 * tracked in m_effectCard and call UpdateUI when they finish. SetTurnTimer and coTurnTimer run the
 * turn countdown on BattlenetController's coroutine host, and UpdateCardCost marks which hand
 * cards are playable during my active turn. ShowUI chooses which buttons each battle mode shows
 * and then refreshes everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TBL;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBattleHudNew : UIPanelBase
{
    /// <summary>
    /// Set only at the very end of InitOnce, so a panel whose binding finished skips it on every
    /// later call, including the one UpdateUI makes.
    /// </summary>
    bool m_inited;
    UIBattle_Info m_infoMenu; public UIBattle_Info InfoMenu { get { return m_infoMenu; } }

    /// <summary>
    /// Calls ShowUI_N first so that GetUI_N on the next line has a popup to return, then toggles it
    /// off so the HUD opens with the emotion picker closed.
    /// </summary>
    public override void ResetUI()
    {
        base.ResetUI();

        UIManager.Instance.ShowUI_N<UIPopUp_EmotionSelect>();
        UIManager.Instance.GetUI_N<UIPopUp_EmotionSelect>().Toggle(false);
    }

    #region Variables UI
    const float Resource_EndAmount = 0.04f;
    const float Resource_TickAmount = 0.04f;
    Text m_name_My, m_name_Enemy;
    public Text m_point_My, m_point_Enemy;
    /// <summary>
    /// Last point values UpdateUI has seen for each side; a difference from them is what fires the
    /// point alarm. Both start at 0, so the first UpdateUI with a nonzero point lights that side's
    /// alarm.
    /// </summary>
    int m_myPoint;
    int m_enemyPoint;
    /// <summary>
    /// Running gold total shown in PlayerA/GoldGet; SetGainGold overwrites it and AddGainGold adds
    /// to it.
    /// </summary>
    int m_gainGold;
    GameObject m_pointAlarm_My, m_pointAlarm_Enemy;
    /// <summary>
    /// Timers that hide the point alarms. UpdateUI passes them by ref to WaitCoroutineUnique, and
    /// stops and clears them once a point reaches the alarm threshold, so the alarm then stays on.
    /// </summary>
    Edelweiss.Coroutine.SafeCoroutine m_pointAlarmCo_My, m_pointAlarmCo_Enemy;
    GameObject m_pointAlert;
    Text m_handNum_Enemy;
    Text m_deckNum_My, m_deckNum_Enemy;
    Transform m_Union_My, m_Union_Enemy;
    Transform m_UnionDesc_My, m_UnionDesc_Enemy;
    UISoulzButton m_UnionBtn_My, m_UnionBtn_Enemy;
    Image m_deckCards_My, m_deckCards_Enemy;
    Text m_resourceNum_My;
    Image m_resIcon_My;
    GameObject m_resEffectTarget_My;
    private GameObject m_gainGoldRoot;
    private Text m_gainGoldText;
    public Transform m_gainGoldFXRoot;
    /// <summary>
    /// Overwrites the total and refreshes the label at once, with no tile effect or delay.
    /// </summary>
    public void SetGainGold(int _gainGold)
    {
        m_gainGold = _gainGold;
        m_gainGoldText.text = UIUtil.ToPriceString(m_gainGold);
    }
    /// <summary>
    /// Adds to the total at once but refreshes the label only one second later, after the floating
    /// gain text appears over tile (_x, _z). Example: total 100, add 30, and the field is 130 at
    /// once while the label reads 100 for a second. The callback reads the field when it fires, so
    /// two adds within that second both end on the latest total.
    /// </summary>
    public void AddGainGold(int _gainGold, int _x, int _z)
    {
        m_gainGold += _gainGold;
        Tile_N tile = BoardManager.Instance.FindTile(_x, _z);
        UIHudTextManager.Instance.CreateGainGold(tile);

        this.WaitCoroutine(1.0f, () =>
        {
            m_gainGoldText.text = UIUtil.ToPriceString(m_gainGold);
        });
    }
    Text m_resourceNum_Enemy;
    Image m_resIcon_Enemy;
    GameObject m_resEffectTarget_Enemy;


    /// <summary>
    /// Face-down placeholders PlayerB/HandCard/Card1..Card6; UpdateUI shows slot i only while i
    /// &lt; opponent HandCount, and the clamps elsewhere use this list's Count as the upper bound.
    /// </summary>
    List<GameObject> m_handCards_Enemy = new List<GameObject>();

    /// <summary>
    /// SelectCard hides this card with VisibleActive(false) and shows the previous one again when
    /// the selection changes or is cleared.
    /// </summary>
    UICardBase_N m_selectedCard_Org;  // 보드 카드 중 카드를 이미 사용하여 대상이 되는 위치에 머물러 있는 카드
    public UIBattleHand_CardsInfo m_handCardInfo;
    Transform m_cardRoot;
    /// <summary>
    /// My hand cards in the order they were added. GetCardFromHandIndex and PickHandIndex index
    /// this list, not the sibling order under Cards_Grid, which is the reverse of it because new
    /// cards go first.
    /// </summary>
    List<UICardBase_N> m_handCardList = new List<UICardBase_N>();
    RectTransform m_deckIcon_My;
    Transform m_deckIcon_Enemy;

    /// <summary>
    /// Flying effect cards still alive. Null entries are pruned after each add and destroy, and
    /// ReloadCards destroys whatever is left.
    /// </summary>
    List<GameObject> m_effectCard = new List<GameObject>();

    UIRandomTacticCard m_randomTacticCard_Mine;
    UIRandomTacticCard m_randomTacticCard_Opponent;

    public GameObject m_myTurn;                     //긍데 우리꺼
    Text m_myTurnCount;
    GameObject m_myTurnEffect;      // 입력 가능한 상태일 때 TurnCount 아래에서 은은하게 빛나는 이펙트 처리
    public GameObject m_opponentTurn;   //근데 상대꺼
    Text m_opponentTurnCount;
    Text m_myTurn_num;                      //근데 턴 횟수 표시
    Text m_opponentTurn_num;

    GameObject m_myTurn_Circle;
    Image m_myTurn_CircleTimer;
    GameObject m_opponentTurn_Circle;
    Image m_opponentTurn_CircleTimer;
    public GameObject m_TurnRecommend;

    /// <summary>
    /// One preview card per category under PlayerA/NextCard; UpdateUI shows at most the one whose
    /// category matches BattleNet.Instance.nextCard.
    /// </summary>
    Dictionary<CardCategory,UICardBase_N> m_nextCards = new Dictionary<CardCategory,UICardBase_N>();

    private GameObject m_chatBtnRoot;
    Text m_PointNavigator_Title;    //남은 포인트 제목은 팀 컬러로.

    GameObject m_Fold_button;

    /// <summary>
    /// Both are handed to TutorialManager in ShowUI so tutorial steps can point at the end-turn
    /// button and my resource number.
    /// </summary>
    private UISoulzButton m_tutEndTurnBtnArea;
    private RectTransform m_tutPlayerA_Resource_num;

    #endregion

    #region UI Operator
    /// <summary>
    /// Binds every widget by hierarchy path, so the prefab must contain each path. Transform.Find
    /// returns null for a missing child, and the .gameObject access that follows throws, which
    /// leaves m_inited false.
    /// </summary>
    public override void InitOnce()
    {
        if (m_inited)
            return;

        // The hand-card info panel comes from the ui asset bundle and is parented with
        // worldPositionStays false, so it keeps its prefab local layout under the HUD.
        var cardinfo = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UIBattleHand_CardsInfo");
        cardinfo.transform.SetParent(transform, false);
        m_handCardInfo = cardinfo.AddComponent<UIBattleHand_CardsInfo>();
        m_handCardInfo.InitOnce();

        m_cardRoot = transform.Find("Cards_Grid");

        m_name_My = transform.FindChild<Text>("PointNavigator/MyName_text");
        m_name_Enemy = transform.FindChild<Text>("PointNavigator/EnemyName_text");
        m_point_My = transform.FindChild<Text>("PointNavigator/MyPoint_num");
        m_point_Enemy = transform.FindChild<Text>("PointNavigator/Enemy_point");

        m_gainGoldRoot = transform.Find("PlayerA/GoldGet").gameObject;
        m_gainGoldText = transform.FindChild<Text>("PlayerA/GoldGet/Gold_Count");
        m_gainGoldFXRoot = transform.Find("PlayerA/GoldGet/GoldGetFX");
        m_pointAlarm_My = transform.Find("PointNavigator/PointAlarm/pointAlarm_A").gameObject;
        m_pointAlarm_Enemy = transform.Find("PointNavigator/PointAlarm/pointAlarm_B").gameObject;
        m_pointAlarm_My.SetActive(false);
        m_pointAlarm_Enemy.SetActive(false);
        m_pointAlert = transform.Find("PointNavigator/PointAlarm/glow").gameObject;

        m_handNum_Enemy = transform.FindChild<Text>("PlayerB/HandCard/Hand_num");
        // Runs 1..6 to match the Card1..Card6 child names, which fixes the enemy hand display at
        // six slots.
        for (int index = 1; index <= 6; ++index)
        {
            m_handCards_Enemy.Add(transform.Find("PlayerB/HandCard/Card" + index).gameObject);
        }
        m_deckNum_My = transform.FindChild<Text>("PlayerA/NextCard/Deck/Deck_num");
        m_deckNum_Enemy = transform.FindChild<Text>("PlayerB/Deck/Deck_num");
        m_Union_My = transform.Find("PlayerA/Union");
        m_Union_Enemy = transform.Find("PlayerB/Union");
        m_UnionDesc_My = transform.Find("PlayerA/CurrentUnion");
        m_UnionDesc_Enemy = transform.Find("PlayerB/CurrentUnion");
        m_UnionBtn_My = transform.FindChild<UISoulzButton>("PlayerA/btn_Area_Union");
        // Press and hold shows the union description only while the union badge is visible, since
        // SetUnion hides the badge for eUnion.None; releasing always hides it.
        m_UnionBtn_My.m_onPointerDown_Handler = () =>
        {
            if (m_Union_My.gameObject.activeSelf)
                m_UnionDesc_My.gameObject.SetActive(true);
        };
        m_UnionBtn_My.m_onPointerUp_Handler = () =>
        {
            m_UnionDesc_My.gameObject.SetActive(false);
        };
        m_UnionBtn_Enemy = transform.FindChild<UISoulzButton>("PlayerB/btn_Area_Union");
        m_UnionBtn_Enemy.m_onPointerDown_Handler = () =>
        {
            if (m_Union_Enemy.gameObject.activeSelf)
                m_UnionDesc_Enemy.gameObject.SetActive(true);
        };
        m_UnionBtn_Enemy.m_onPointerUp_Handler = () =>
        {
            m_UnionDesc_Enemy.gameObject.SetActive(false);
        };

        m_deckCards_My = transform.FindChild<Image>("PlayerA/CardSlot/Card");
        m_deckCards_Enemy = transform.FindChild<Image>("PlayerB/CardSlot/Card");
        m_resourceNum_My = transform.FindChild<Text>("PlayerA/Resource/Resource_num");
        m_resIcon_My = transform.FindChild<Image>("PlayerA/Resource/Resource_guage");
        m_resEffectTarget_My = transform.Find("PlayerA/Resource/EffectTarget").gameObject;

        m_resourceNum_Enemy = transform.FindChild<Text>("PlayerB/Resource/Resource_num");
        m_resIcon_Enemy = transform.FindChild<Image>("PlayerB/Resource/Resource_guage");
        m_resEffectTarget_Enemy = transform.Find("PlayerB/Resource/EffectTarget").gameObject;

        // Start and end points for draw and return flights; mine is read as a RectTransform, and
        // the enemy's is converted with GetRectTransform where it is used.
        m_deckIcon_My = transform.FindChild<RectTransform>("CardDrawYourRoot");
        m_deckIcon_Enemy = transform.Find("CardDrawOpponentRoot");

        // Created hidden; coRandomTacticCard_Ani turns one on for a single animation clip and then
        // off again.
        m_randomTacticCard_Mine = SoulzFactory.Instance.Create_RandomTacticCard(transform, true);
        m_randomTacticCard_Mine.gameObject.SetActive(false);

        m_randomTacticCard_Opponent = SoulzFactory.Instance.Create_RandomTacticCard(transform, false);
        m_randomTacticCard_Opponent.gameObject.SetActive(false);

        // Both turn widgets and their countdown numbers start hidden, and the turn numbers start
        // at "0" until SetTurnTimer picks a side and writes the real turn.
        m_myTurn = transform.Find("Turn_button/YourTurn").gameObject;
        m_myTurnCount = transform.FindChild<Text>("Turn_button/YourTurn/TurnCount_num");
        m_myTurnCount.gameObject.SetActive(false);
        m_myTurn_Circle = transform.Find("Turn_button/YourTurn/CircleGuage").gameObject;
        m_myTurn_CircleTimer = transform.FindChild<Image>("Turn_button/YourTurn/CircleGuage_Timer");
        m_myTurnEffect = transform.Find("Turn_button/Selected").gameObject;
        m_myTurn_num = transform.FindChild<Text>("Turn_button/YourTurn/Turn_num");
        m_myTurn_num.text = "0";
        m_opponentTurn = transform.Find("Turn_button/EnemyTurn").gameObject;
        m_opponentTurnCount = transform.FindChild<Text>("Turn_button/EnemyTurn/TurnCount_num");
        m_opponentTurnCount.gameObject.SetActive(false);
        m_opponentTurn_Circle = transform.Find("Turn_button/EnemyTurn/CircleGuage").gameObject;
        m_opponentTurn_CircleTimer = transform.FindChild<Image>("Turn_button/EnemyTurn/CircleGuage_Timer");
        m_opponentTurn_num = transform.FindChild<Text>("Turn_button/EnemyTurn/Turn_num");
        m_opponentTurn_num.text = "0";

        m_myTurn.SetActive(false);
        m_myTurnEffect.SetActive(false);
        m_opponentTurn.SetActive(false);

        // The info menu receives the close, history and exit handlers, gets an auto-closer
        // component and starts hidden; the fold button and the point navigator both open it.
        m_infoMenu = SoulzFactory.Instance.Create_UIBattle_Info(transform.Find("UIBattle_Info_root"));
        m_infoMenu.InitOnce(OnClick_CloseMenu, OnClick_ViewHistory, OnClick_ExitBattle);
        m_infoMenu.gameObject.AddComponent<UIHandGuide_Auto_Closer>();
        m_infoMenu.SetActiveHistoryButton(true);
        m_infoMenu.Hide();

        m_PointNavigator_Title = transform.FindChild<Text>("PointNavigator/Title_text");

        m_Fold_button = transform.Find("Fold_button").gameObject;

        transform.FindChild<UISoulzButton>("Fold_button/btnArena").onClick.AddListener(OnClick_OpenMenu);
        transform.FindChild<UISoulzButton>("PointNavigator/btn_Area").onClick.AddListener(OnClick_OpenMenu);

        m_chatBtnRoot = transform.Find("Menu_Grid/Chat_button").gameObject;
        // If the chat popup does not exist yet, ShowUIHelper is called and the popup fetched
        // again; the null check covers the case where it is still absent.
        transform.FindChild<UISoulzButton>("Menu_Grid/Chat_button/btnArena").onClick.AddListener(() =>
        {
            UIPopUp_Chat chat = UIManager.Instance.GetUI_N<UIPopUp_Chat>();
            if (chat == null)
            {
                UIPopUp_Chat.ShowUIHelper();
                chat = UIManager.Instance.GetUI_N<UIPopUp_Chat>();
            }

            if (chat != null)
                chat.ShowMainChat(true);
        });

        // The end-turn button area is kept in a field because ShowUI also registers it with the
        // tutorial.
        this.m_tutEndTurnBtnArea = transform.FindChild<UISoulzButton>("Turn_button/btnArea");
        this.m_tutEndTurnBtnArea.onClick.AddListener(this.OnClick_Turn);

        this.m_tutPlayerA_Resource_num = transform.FindChild<RectTransform>("PlayerA/Resource/Resource_num");

        //Emotion
        transform.FindChild<UISoulzButton>("Emotion/btnArea").onClick.AddListener(OnClick_Emotion);
        m_Emotion = transform.Find("Emotion").gameObject;

        //Speed
        m_Speed = transform.Find("Speed").gameObject;
        // Speed controls are only made visible in replay and single modes; see ShowUI and
        // UpdateSpeed.
        m_Speed_TimeScale = transform.FindChild<Text>("Speed/Speed/MultiCount_num");
        m_Speed_Up = transform.FindChild<UISoulzButton>("Speed/Plus/btnArea");
        m_Speed_Down = transform.FindChild<UISoulzButton>("Speed/Minus/btnArea");
        m_Speed_Up.onClick.AddListener(OnClick_SpeedUp);
        m_Speed_Down.onClick.AddListener(OnClick_SpeedDown);
        transform.FindChild<UISoulzButton>("Speed/Speed/btnArea").onClick.AddListener(OnClick_Default);

        //Auto
        m_AutoBtn = transform.Find("Menu_Grid/Auto_button").gameObject;
        m_AutoOn = transform.Find("Menu_Grid/Auto_button/On").gameObject;
        transform.FindChild<UISoulzButton>("Menu_Grid/Auto_button/btnArena").onClick.AddListener(OnClick_Auto);

        //Camera
        m_CameraBtn = transform.Find("Menu_Grid/Camera_button").gameObject;
        m_Camera_Quater = transform.Find("Menu_Grid/Camera_button/Quater").gameObject;
        m_Camera_Front = transform.Find("Menu_Grid/Camera_button/Front").gameObject;
        transform.FindChild<UISoulzButton>("Menu_Grid/Camera_button/btnArena").onClick.AddListener(OnClick_CameraQuater);

        UIManager.Instance.ShowUI_N<UIPopUp_EmotionSelect>();

        //Recommend
        m_TurnRecommend = transform.Find("Turn_button/TurnRecommend").gameObject;
        m_TurnRecommend.SetActive(false);
        var nextCard = transform.Find("PlayerA/NextCard");
        // Exactly three previews are made, for Hero, Unit and Magic, so a next card of any other
        // category shows none.
        m_nextCards.Add(CardCategory.Hero, SoulzFactory.Instance.CreateUICardPrefab_N(nextCard, CardCategory.Hero));
        m_nextCards.Add(CardCategory.Unit, SoulzFactory.Instance.CreateUICardPrefab_N(nextCard, CardCategory.Unit));
        m_nextCards.Add(CardCategory.Magic, SoulzFactory.Instance.CreateUICardPrefab_N(nextCard, CardCategory.Magic));
        
        m_inited = true;
    }

    GameObject m_Emotion;
    GameObject m_Speed;
    Text m_Speed_TimeScale;
    UISoulzButton m_Speed_Up;
    UISoulzButton m_Speed_Down;
    /// <summary>
    /// Bounds on the displayed speed. UpdateSpeed shifts them by TimeScaleBase minus 1 before
    /// comparing them with Time.timeScale.
    /// </summary>
    const float m_SpeedMin = 0.5f;
    const float m_SpeedMax = 3f;
    /// <summary>
    /// Steps the global Time.timeScale by 0.25. UpdateSpeed clamps the result and sets which
    /// buttons are active, so repeated clicks stop at the bound.
    /// </summary>
    void OnClick_SpeedUp()
    {
        Time.timeScale += 0.25f;
        UpdateSpeed();
    }
    void OnClick_SpeedDown()
    {
        Time.timeScale -= 0.25f;
        UpdateSpeed();
    }
    GameObject m_AutoBtn;
    GameObject m_AutoOn;
    /// <summary>
    /// Flips the stored auto-battle preference, shows the On marker to match, then hides all guide
    /// arrows so they can be laid out again for the new mode.
    /// </summary>
    void OnClick_Auto()
    {
        var IsOn = !PlayerPrefsManager.Option.GetBattleAuto();
        PlayerPrefsManager.Option.SetBattleAuto(IsOn);
        m_AutoOn.SetActive(IsOn);

        //가이드화살표 재정렬.
        BattlenetController.Instance.HideGuideAutoAll();
    }

    GameObject m_CameraBtn;
    GameObject m_Camera_Quater;
    GameObject m_Camera_Front;
    /// <summary>
    /// Flips the stored quarter-view preference, shows the icon for the mode now active, and resets
    /// the camera root so the change takes effect.
    /// </summary>
    void OnClick_CameraQuater()
    {
        var IsOn = !PlayerPrefsManager.Option.GetQuaterView();
        PlayerPrefsManager.Option.SetQuaterView(IsOn);
        m_Camera_Quater.SetActive(IsOn);
        m_Camera_Front.SetActive(!IsOn);
        BattlenetController.Instance.CameraRootReset();
    }
    /// <summary>
    /// Returns to TimeScaleBase, which the label always shows as X1 because UpdateSpeed subtracts
    /// TimeScaleBase minus 1.
    /// </summary>
    void OnClick_Default()
    {
        Time.timeScale = TableUtil.Define.TimeScaleBase;
        UpdateSpeed();
    }
    /// <summary>
    /// Clamps Time.timeScale into [0.5 + bonus, 3 + bonus], where bonus is TimeScaleBase minus 1,
    /// and hides the button that would go past a bound. Example: if TimeScaleBase were 1.5, bonus
    /// is 0.5 and the range is 1.0..3.5. Two SpeedDown clicks from 1.5 give 1.25, then 1.0, which
    /// hits the floor, hides Minus and shows X0.5. Reaching 3.5 hides Plus and shows X3.
    /// </summary>
    void UpdateSpeed()
    {
        float bonus = TableUtil.Define.TimeScaleBase - 1.0f;
        if (Time.timeScale <= m_SpeedMin + bonus)
        {
            Time.timeScale = m_SpeedMin + bonus;
            m_Speed_Up.SetLayoutActive(true);
            m_Speed_Down.SetLayoutActive(false);
        }
        else if (Time.timeScale >= m_SpeedMax + bonus)
        {
            Time.timeScale = m_SpeedMax + bonus;
            m_Speed_Up.SetLayoutActive(false);
            m_Speed_Down.SetLayoutActive(true);
        }
        else
        {
            m_Speed_Up.SetLayoutActive(true);
            m_Speed_Down.SetLayoutActive(true);
        }
        // Shows the speed relative to the base, so TimeScaleBase reads X1 and the bounds read X0.5
        // and X3.
        m_Speed_TimeScale.text = "X" + (Time.timeScale - bonus);
    }

    ////////////////////////////////////////////////////
    void OnClick_OpenMenu()
    {
        // The menu stays shut while a tutorial holds input or a challenge replay is playing;
        // otherwise the board selection is cleared before the menu appears.
        if (TutorialManager.Instance.IsLockedOnTutorial())
            return;

        if (BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge)
            return;

        BattlenetController.Instance.DeSelect();
        m_infoMenu.Show();
    }
    void OnClick_CloseMenu()
    {
        CloseMenu();
    }
    void CloseMenu()
    {
        m_infoMenu.Hide();
    }
    void OnClick_ViewHistory()
    {
        if (BattleNet.Instance.IsReplayChallengeMode())
            return;
        UIManager.Instance.ShowUI_N<UIPopUp_BattleHistory>();
    }
    void OnClick_ExitBattle()
    {
        if(BattlenetController.Instance!= null)
            BattlenetController.Instance.EscapeProcess();
    }

    /// <summary>
    /// Runs on BattlenetController.Instance rather than on this panel, so deactivating the HUD does
    /// not stop it. SetTurnTimer, OnClick_Turn and HideUI stop it explicitly.
    /// </summary>
    Edelweiss.Coroutine.SafeCoroutine m_turnTimerCoroutine = null;
    public double m_turnPacketTime = 0;
    /// <summary>
    /// An active m_myTurn widget means it is my turn. The countdown and glow are stopped and the
    /// end-turn request is sent with the current turn number; clicking on the opponent's turn only
    /// logs a table message.
    /// </summary>
    void OnClick_Turn()
    {
        if (m_myTurn.activeSelf)        //근데 우리꺼
        {
            Util.StopSafeCoroutine(BattlenetController.Instance, m_turnTimerCoroutine);
            m_myTurnEffect.SetActive(false);    // 클릭 가능한 상태였을 때 켜지는 이펙트 끄기
            m_myTurnCount.gameObject.SetActive(false);
            BattleNet.Instance.EndTurnReq(BattlenetController.Instance.GetTurnNumber());
        }
        else
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001523));
        }
    }

    void OnClick_Emotion()
    {
        BattlenetController.Instance.DeSelect();
        UIManager.Instance.GetUI_N<UIPopUp_EmotionSelect>().Toggle();
    }

    /// <summary>
    /// Countdown gauge fill is 0.04 plus 0.046 per whole second left. Example: 10 seconds gives
    /// 0.04 + 0.46 = 0.50, and 20 seconds gives 0.96.
    /// </summary>
    const float TurnCircle_EndAmount = 0.04f;
    const float TurnCircle_TickAmount = 0.046f;
    /// <summary>
    /// Seconds left in the current turn, written by coTurnTimer and read by ChceckEnableTurn to
    /// decide whether the end-turn glow is forced on.
    /// </summary>
    float m_leftTurnTime;
    /// <summary>
    /// _endTime is a server-clock stamp in milliseconds (coTurnTimer compares it with
    /// SoulzData.ServerTime). Any running countdown is stopped first so two never overlap. The
    /// chosen side gets a full static circle and the "init" trigger, the other side is hidden, and
    /// no countdown starts in replay or challenge-replay mode.
    /// </summary>
    public void SetTurnTimer(bool _myTurn, double _endTime)
    {
        Util.StopSafeCoroutine(BattlenetController.Instance, m_turnTimerCoroutine);
        m_turnTimerCoroutine = null;

        m_myTurn_num.text = BattlenetController.Instance.m_turnNumber.ToString();
        m_opponentTurn_num.text = BattlenetController.Instance.m_turnNumber.ToString();
        m_myTurnCount.gameObject.SetActive(false);
        m_opponentTurnCount.gameObject.SetActive(false);

        BattleNetMode battleMode = BattleNet.Instance.GetBattleNetMode();
        if (_myTurn)
        {
            m_myTurn_Circle.SetActive(true);
            m_myTurn_CircleTimer.gameObject.SetActive(false);
            m_myTurn_CircleTimer.fillAmount = 1;
            m_myTurn.SetActive(true);
            m_myTurn.GetComponent<Animator>().SetTrigger("init");
            m_myTurnEffect.SetActive(false);
            m_opponentTurn.SetActive(false);

            if (battleMode != BattleNetMode.replay && battleMode != BattleNetMode.replay_challenge)
                m_turnTimerCoroutine = Util.StartSafeCoroutine(BattlenetController.Instance, coTurnTimer(_endTime, true));
        }
        else
        {
            m_opponentTurn_Circle.SetActive(true);
            m_opponentTurn_CircleTimer.gameObject.SetActive(false);
            m_opponentTurn_CircleTimer.fillAmount = 1;
            m_myTurn.SetActive(false);
            m_myTurnEffect.SetActive(false);
            m_opponentTurn.SetActive(true);
            m_opponentTurn.GetComponent<Animator>().SetTrigger("init");

            if (battleMode != BattleNetMode.replay && battleMode != BattleNetMode.replay_challenge)
                m_turnTimerCoroutine = Util.StartSafeCoroutine(BattlenetController.Instance, coTurnTimer(_endTime, false));
        }
    }
    IEnumerator coTurnTimer(double _endTime, bool myTurn)
    {
        // A non-positive end time means there is no limit; the counters stay hidden and nothing
        // ticks.
        if (_endTime <= 0)
        {
            m_myTurnCount.gameObject.SetActive(false);
            m_opponentTurnCount.gameObject.SetActive(false);
            yield break;
        }
        
        // Remaining time comes from the server clock and is recomputed every frame rather than
        // counted down with deltaTime. Example: end 1,000,000 and ServerTime 985,500 give 14.5
        // seconds.
        m_leftTurnTime = (float)TimeSpan.FromMilliseconds(_endTime - SoulzData.ServerTime).TotalSeconds;
        
        Text turnCount = null;
        Animator turnAnimator = null;
        Image turnCircleTimer = null;
        GameObject turnCircle = null;

        if (myTurn)
        {
            m_opponentTurnCount.gameObject.SetActive(false);
            turnCount = m_myTurnCount;
            turnCircleTimer = m_myTurn_CircleTimer;
            turnCircle = m_myTurn_Circle;
        }
        else
        {
            m_myTurnCount.gameObject.SetActive(false);
            turnCount = m_opponentTurnCount;
            turnCircleTimer = m_opponentTurn_CircleTimer;
            turnCircle = m_opponentTurn_Circle;
        }

        while (m_leftTurnTime > 0)
        {
            // Numbers only appear once the time left is within TurnCountDown. On the first such
            // frame the animator switches from "init" to "timer" and the static circle is replaced
            // by the shrinking gauge; turnAnimator is non-null afterwards, so this switch happens
            // once.
            if (m_leftTurnTime <= TableUtil.InitData.TurnCountDown)
            {
                if (turnAnimator == null)
                {
                    if (myTurn)
                    {
                        turnAnimator = m_myTurn.GetComponent<Animator>();
                    }
                    else
                    {
                        turnAnimator = m_opponentTurn.GetComponent<Animator>();
                    }
                    turnAnimator.ResetTrigger("init");
                    turnAnimator.SetTrigger("timer");
                    turnCircleTimer.gameObject.SetActive(true);
                    turnCircle.SetActive(false);
                }

                // Shows whole seconds, floored. Example: 9.7 left shows 9 with fill 0.04 + 9 ×
                // 0.046 = 0.454.
                int leftTime = Mathf.FloorToInt(m_leftTurnTime);
                turnCount.gameObject.SetActive(true);
                turnCount.text = leftTime.ToString();
                turnCircleTimer.fillAmount = TurnCircle_EndAmount + (leftTime * TurnCircle_TickAmount);

                if (myTurn)
                    m_myTurnEffect.SetActive(true);     // 턴 종료 버튼을 누를 수 있는 상태에 들어갔을 시 켜지는 이펙트
            }
            else
            {
                turnCount.gameObject.SetActive(false);
            }
            yield return null;
            m_leftTurnTime = (float)TimeSpan.FromMilliseconds(_endTime - SoulzData.ServerTime).TotalSeconds;
        }
        // When time runs out the gauge shows 0 and empty for one scaled second, then the glow and
        // the counter are hidden.
        turnCount.text = "0";
        turnCircleTimer.fillAmount = 0;
        yield return new WaitForSeconds(1);
        if (myTurn)
            m_myTurnEffect.SetActive(false);
        turnCount.gameObject.SetActive(false);
    }

    /// <summary>
    /// Decides whether the end-turn glow is lit, in this order. Nothing happens before turn 1; the
    /// glow goes off when it is not my turn; it is forced on in multiplayer once the countdown has
    /// started; otherwise it lights only when no hand card is usable and no pawn can attack or
    /// move.
    /// </summary>
    public void ChceckEnableTurn()
    {
        BattlenetController battleController = BattlenetController.Instance;
        if (battleController.GetTurnNumber() <= 0)
            return;

        if (!battleController.m_myUser.IsActiveTurn)
        {
            m_myTurnEffect.SetActive(false);
            return;
        }
        //턴종료 전 10초부터(DB에 담길려면 1초..? 복잡. ) 이므로 UI 처리만 해준다.
        if (!BattleNet.Instance.IsSingleMode() && m_leftTurnTime <= TableUtil.InitData.TurnCountDown)
        {
            m_myTurnEffect.SetActive(true);
            return;
        }


        // A card counts as usable when IsUseActive passes for my current resource count.
        bool unusedCard = m_handCardList.Exists(x => x.IsUseActive(battleController.m_myUser.ResCount));
        if (!unusedCard)
        {
            bool attackPawn = BoardManager.Instance.HasAttackPawn();
            bool moveableUnit = BoardManager.Instance.HasMovePawn();

            m_myTurnEffect.SetActive(!attackPawn && !moveableUnit);
        }
        else
        {
            m_myTurnEffect.SetActive(false);
        }

    }
    #endregion UI Operator

    #region UI Resources
    /// <summary>
    /// Indexes at or past the end of m_handCardList give null; the index follows list order, as
    /// PickHandIndex returns it.
    /// </summary>
    public UICardBase_N GetCardFromHandIndex(int _index)
    {
        UICardBase_N card = null;

        if (_index < m_handCardList.Count)
        {
            card = m_handCardList[_index];
        }
        else
        {
            return null;
        }

        return card;
    }

    /// <summary>
    /// Returns the first hand card whose data has this table id, or null; duplicates of one tid are
    /// not told apart.
    /// </summary>
    public UICardBase_N GetCardFromTid(int _card_tid)
    {
        return m_handCardList.Find(it => it.GetCardData().tid == _card_tid);
    }

    /// <summary>
    /// Looks up by unique card uid, the key AddHandCardUI also uses to avoid duplicates; null if
    /// the card is not in hand.
    /// </summary>
    public UICardBase_N GetCardFromUid(ulong _card_uid)
    {
        return m_handCardList.Find(it => it.GetCardData().uid == _card_uid);
    }

    /// <summary>
    /// Tests each hand card's rect through the UI camera and returns the first hit, so where cards
    /// overlap the earlier list entry wins; -1 means no card is under the point.
    /// </summary>
    public int PickHandIndex(Vector3 _screen_point)
    {
        int index = -1;
        for (int i = 0; i < m_handCardList.Count; ++i)
        {
            bool IsPoint = m_handCardList[i].PointInRect(SoulzMain.Instance.GetUICamera(), _screen_point);

            if (IsPoint)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Gives the EffectTarget object under the chosen side's Resource node.
    /// </summary>
    public GameObject GetResIcon(bool _myRes)
    {
        if (_myRes)
            return m_resEffectTarget_My;

        return m_resEffectTarget_Enemy;
    }

    public static void ShowUIHelper()
    {
        UIManager.Instance.ShowUI_N<UIBattleHudNew>();
    }

    #endregion UI Resources

    #region UI Information Coroutine

    // 카드 등록의 ANI Coroutine
    public IEnumerator coAddHandAni_My(Net.CardData _cardData, bool _isAppointment)
    {
        // AddHandCardUI returns null when this uid is already in hand (it only refreshes the data
        // then), so newCard may be null while findCard still finds the existing card.
        UICardBase_N newCard = AddHandCardUI(_cardData);

        // 카드 정보
        UICardBase_N findCard = m_handCardList.Find(item => item.GetCardData().uid == _cardData.uid);

        // 관리 영웅 카드 초상화 카드 가리기
        if (newCard != null)
            newCard.VisibleActive(false);

        yield return new WaitForSeconds(0.1f);    // A 대기

        // 카드앞면 시작, 종료 위치
        Transform canvas_root = UIManager.Instance.GetUIRootMain();
        // The flight runs from the deck icon's centre to the hand card's centre, both measured
        // relative to the main UI root so the two points share one space.
        RectTransform rt_from = m_deckIcon_My;
        RectTransform rt_to = findCard.GetRectTransform();

        Vector2 from = RectTransformUtility.CalculateRelativeRectTransformBounds(canvas_root, rt_from).center;
        Vector2 to = RectTransformUtility.CalculateRelativeRectTransformBounds(canvas_root, rt_to).center;

        // The flying copy is tracked in m_effectCard so ReloadCards can destroy it if the hand is
        // rebuilt mid-flight.
        GameObject effectCard = SoulzFactory.Instance.CreateCard2D_Draw_Mine_N(transform, _cardData, from, to, _isAppointment);
        m_effectCard.Add(effectCard);
        m_effectCard.RemoveAll(x => x == null);

        float duration = 0;
        // Appointment draws last for the effect's lifetime, and normal draws for the tween's delay
        // plus duration.
        if (_isAppointment)
        {
            EffectInfo info = effectCard.GetComponent<EffectInfo>();
            duration = info.GetEffectLifeTime();
        }
        else
        {
            WhiteCat.TweenInterpolator info = effectCard.GetComponent<WhiteCat.TweenInterpolator>();
			duration = info.delay + info.duration;
        }

        // Counts the duration down with scaled deltaTime. On any frame where the target card's
        // transform reports a change, every TweenAnchoredPosition on the effect is re-aimed at the
        // card's current centre, so the flight ends where the card now sits as the grid reflows.
        while (duration > 0)
        {
            if (canvas_root != null && rt_to != null && effectCard != null && findCard != null && findCard.transform.hasChanged)
            {
                to = RectTransformUtility.CalculateRelativeRectTransformBounds(canvas_root, rt_to).center;

                WhiteCat.TweenAnchoredPosition[] components = effectCard.GetComponents<WhiteCat.TweenAnchoredPosition>();
                foreach(var component in components)
                {
                    component.to = to;
                }
            }

            duration -= Time.deltaTime;
            yield return null;
        }

        // Unity's overloaded bool check skips the destroy if the effect is already gone, for
        // example destroyed by ReloadCards.
        if (effectCard)
        {
            GameObject.Destroy(effectCard);
            m_effectCard.RemoveAll(x => x == null);
        }

        // 관리 영웅 카드 초상화 카드 가리기 해제
        if (newCard != null)
            newCard.VisibleActive(true);

        // Shows the real card again and repaints deck and hand counts only after the flight
        // finishes.
        UpdateUI();
    }

    public IEnumerator coAddHandAni_Opponent(bool _isAppointment)
    {
        int index = BattlenetController.Instance.m_opponentUser.HandCount;   //최대 6이지만 그 이상이 되면 카드가 안쌓이는 버그 수정
        // The new card lands on the last occupied placeholder. Example: HandCount 4 uses Card4; 0
        // uses Card1 and 9 uses Card6 after clamping.
        index = Mathf.Clamp(index, 1, m_handCards_Enemy.Count);

        GameObject card = m_handCards_Enemy[index - 1];

        //내가 카드를 뽑는 것과 차이, 등장할 카드가 그려질 위치에 대기
        card.GetComponent<Image>().enabled = false;

        yield return new WaitForEndOfFrame();

        Transform canvas_root = UIManager.Instance.GetUIRootMain();
        RectTransform rt_from = m_deckIcon_Enemy.gameObject.GetRectTransform();
        RectTransform rt_to = card.GetRectTransform();

        Vector2 from = RectTransformUtility.CalculateRelativeRectTransformBounds(canvas_root, rt_from).center;
        Vector2 to = RectTransformUtility.CalculateRelativeRectTransformBounds(canvas_root, rt_to).center;

        GameObject effectCard = SoulzFactory.Instance.CreateCard2D_Draw_Opponents_N(transform, from, to, _isAppointment);
        m_effectCard.Add(effectCard);
        m_effectCard.RemoveAll(x => x == null);

        // Waits out the effect's length the same way as my draw, but the end point is fixed
        // because the placeholder does not move.
        if (_isAppointment)
        {
            EffectInfo info = effectCard.GetComponent<EffectInfo>();
            yield return new WaitForSeconds(info.GetEffectLifeTime());
        }
        else
        {
            WhiteCat.TweenInterpolator info = effectCard.GetComponent<WhiteCat.TweenInterpolator>();
            yield return new WaitForSeconds(info.delay + info.duration);
        }
        GameObject.Destroy(effectCard);
        m_effectCard.RemoveAll(x => x == null);

        // The slot becomes visible again, and UpdateUI then sets each placeholder's active state
        // from HandCount.
        card.GetComponent<Image>().enabled = true;

        UpdateUI();
    }
    //랜덤 유니그런드 보여주는 ANI
    public IEnumerator coRandomTacticCard_Ani(bool _isMine, int _applyCardTid)
    {
        // Each side has its own overlay; it is filled with the card, shown for one default
        // animation clip and hidden again.
        if (_isMine)
        {
            m_randomTacticCard_Mine.SetApplyCard(_applyCardTid);
            m_randomTacticCard_Mine.gameObject.SetActive(true);

            float aniTime = Util.GetDefaultClipLength(m_randomTacticCard_Mine.GetComponent<Animator>());
            yield return new WaitForSeconds(aniTime);

            m_randomTacticCard_Mine.gameObject.SetActive(false);
        }
        else
        {
            m_randomTacticCard_Opponent.SetApplyCard(_applyCardTid);
            m_randomTacticCard_Opponent.gameObject.SetActive(true);

            float aniTime = Util.GetDefaultClipLength(m_randomTacticCard_Opponent.GetComponent<Animator>());
            yield return new WaitForSeconds(aniTime);

            m_randomTacticCard_Opponent.gameObject.SetActive(false);
        }
    }

    public IEnumerator coUseCardAnimation(int _team, int _useTile_x, int _useTile_z, Net.CardData _cardData, bool _isEnhancedTactic, bool _isDivinedTactic)
    {
        Transform canvas_root = UIManager.Instance.GetUIRootMain();

        // Negative tile coordinates or tid 1013 skip the whole animation, and the coroutine ends
        // at once.
        if (_useTile_x >= 0 && _useTile_z >= 0 && _cardData.tid != 1013)
        {
            // The world canvas is switched on for the 3D card flight and switched off again by the
            // last timer here.
            BattlenetController.Instance.GetWorldManager().SetActiveWorldCanvas(true);

            //호출하는 곳에 따라 3D 공간에 UI가 표시됬다 말았다 하는 이슈 수정
            UICard3dAnimator driver_3d = BattlenetController.Instance.GetCard3DAnimator();
            Tile_N dest_tile = BoardManager.Instance.FindTile(_useTile_x, _useTile_z);

            // A magic tid is assumed to give a UICardMagic_N from CreateUICard_Nx2; the cast
            // throws otherwise.
            UICardBase_N flyUicard = SoulzFactory.Instance.CreateUICard_Nx2(canvas_root, _cardData);

            if (DefineValue.IsMagic(_cardData.tid))
                ((UICardMagic_N)flyUicard).m_spellCountRoot.SetActive(false);

            // PlayAnimation returns the clip length, which sets when the world canvas and the 3D
            // driver are hidden.
            float clip_length = driver_3d.PlayAnimation(_team,flyUicard, dest_tile.transform.position,_isEnhancedTactic,_isDivinedTactic);

            // In the enhanced or divined case the camera action for magic waits 2 seconds; the
            // plain case triggers it at once. Both destroy the flying card after one second.
            if (_isEnhancedTactic || _isDivinedTactic)
            {
                BattlenetController.Instance.WaitCoroutine(1.0f, () =>      //마법에서 강화유닛은 애니메이션 재생 1초 뒤에 tile이 빛나기 때문에
                {
                    GameObject.Destroy(flyUicard.gameObject);
                });
                yield return new WaitForSeconds(2f);
                if (DefineValue.IsMagic(_cardData.tid))
                    BattlenetController.Instance.UseMagicCardCameraAction(_cardData.tid, _useTile_x, _useTile_z);
            }
            else
            {
                BattlenetController.Instance.WaitCoroutine(1.0f, () =>
                {
                    GameObject.Destroy(flyUicard.gameObject);
                });
                if (DefineValue.IsMagic(_cardData.tid))
                    BattlenetController.Instance.UseMagicCardCameraAction(_cardData.tid, _useTile_x, _useTile_z);
            }               

            // These timers run on BattlenetController, so they fire after this coroutine has
            // returned. Because this one is scheduled after the 2-second wait in the enhanced
            // path, the world canvas stays on for 2 seconds plus the clip length there.
            BattlenetController.Instance.WaitCoroutine(clip_length, () =>
            {
                BattlenetController.Instance.GetWorldManager().SetActiveWorldCanvas(false);
                driver_3d.HideUI();
            });
        }
    }
    #endregion UI Information Coroutine

    #region UI Cards
    public override void ManagedRefresh()
    {
        base.ManagedRefresh();

        // 카드에 나올 스트링이 변경 될경우 대비하여 카드 레벨업 할인 정보 명칭 갱신 
        foreach (UICardBase_N card in m_handCardList)
        {
            card.SetUI();
        }
    }

    /// <summary>
    /// Destroys every hand card and leftover effect card, then rebuilds the hand in
    /// BattleNet.Instance.hand order. A uid that appears twice in hand updates the earlier card
    /// instead of adding a second one.
    /// </summary>
    public void ReloadCards()
    {
        m_handCardList.ClearAndDestroy();
        m_effectCard.ClearAndDestroy();

        foreach (var unit in BattleNet.Instance.hand)
        {
            AddHandCardUI(unit);
        }
    }

    /// <summary>
    /// Keyed by uid. A new uid creates a card in Cards_Grid and returns it, while a known uid only
    /// gets SetData and the method returns null, which callers read as "already shown".
    /// </summary>
    public UICardBase_N AddHandCardUI(Net.CardData _cardData)
    {
        UICardBase_N uiCard = null;

        var findIndex = m_handCardList.FindIndex(item => item.GetCardData().uid == _cardData.uid);
        if (findIndex == -1)
        {
            uiCard = SoulzFactory.Instance.CreateUICard_N(m_cardRoot, _cardData);
            m_handCardList.Add(uiCard);

            // The newest card becomes the first child of Cards_Grid while it is last in
            // m_handCardList, so list order and sibling order are reversed.
            uiCard.transform.SetAsFirstSibling();
        }
        else
        {
            m_handCardList[findIndex].SetData(_cardData);
        }

        return uiCard;
    }
    #endregion UI Cards


    #region UI AtlasFX Unit
    /// <summary>
    /// Flies a card from hand back to a deck icon. On my side it starts from the card with this
    /// uid, and the coroutine stops if that card is not in hand; on the opponent's side it starts
    /// from the last occupied placeholder. The source is hidden at once.
    /// </summary>
    public IEnumerator coPushDeckFromHand(ulong _card_uid, bool _isMine)
    {
        Transform canvas_root = UIManager.Instance.GetUIRootMain();

        GameObject effectCard = null;

        if (_isMine)
        {
            UICardBase_N findCard = m_handCardList.Find(item => item.GetCardData().uid == _card_uid);
            if (findCard == null)
                yield break;

            RectTransform rt_handCardMine = findCard.GetRectTransform();
            RectTransform rt_deckIconMine = m_deckIcon_My;

            Vector2 from = RectTransformUtility.CalculateRelativeRectTransformBounds(canvas_root, rt_handCardMine).center;
            Vector2 to = RectTransformUtility.CalculateRelativeRectTransformBounds(canvas_root, rt_deckIconMine).center;

            effectCard = SoulzFactory.Instance.CreateCard_2D_reload_mine(transform, findCard.GetCardData(), from, to);
            // The effect is moved onto the source card's world position right after it is created,
            // so it starts exactly on the hand card.
            effectCard.transform.position = findCard.transform.position;

            if (findCard != null)
                findCard.gameObject.SetActive(false);
        }
        else
        {
            int index = BattlenetController.Instance.m_opponentUser.HandCount;  //1~7까지 존재
            index = Mathf.Clamp(index, 1, m_handCards_Enemy.Count);

            RectTransform rt_handCardEnemy = m_handCards_Enemy[index - 1].GetRectTransform();
            RectTransform rt_deckIconEnemy = m_deckIcon_Enemy.gameObject.GetRectTransform();

            Vector2 from = RectTransformUtility.CalculateRelativeRectTransformBounds(canvas_root, rt_handCardEnemy).center;
            Vector2 to = RectTransformUtility.CalculateRelativeRectTransformBounds(canvas_root, rt_deckIconEnemy).center;

            effectCard = SoulzFactory.Instance.Createcard_2D_reload_opponents(transform, from, to);
            effectCard.transform.position = rt_handCardEnemy.position;

            // Hides the same clamped slot that the flight started from, for example Card3 when
            // HandCount is 3.
            m_handCards_Enemy[index - 1].gameObject.SetActive(false);
        }

        m_effectCard.Add(effectCard);
        m_effectCard.RemoveAll(x => x == null);

        WhiteCat.TweenInterpolator tween_inter = effectCard.GetComponent<WhiteCat.TweenInterpolator>();

        // The effect destroys itself when its tween ends, independently of the 0.3-second wait
        // below; the two timers are not linked.
        this.WaitCoroutine(tween_inter.delay + tween_inter.duration, () =>
        {
            if (effectCard)
            {
                GameObject.Destroy(effectCard.gameObject);
                m_effectCard.RemoveAll(x => x == null);
            }
        });

        // After 0.3 seconds my card is removed from the hand data, but the opponent side only
        // repaints through UpdateUI.
        yield return new WaitForSeconds(0.3f);

        if (_isMine)
        {
            BattlenetController.Instance.RemoveHand(_card_uid);
        }

        UpdateUI();
    }

    /// <summary>
    /// Returns a board unit to a deck. The pawn on tile (_x, _z) is killed first, and the flight
    /// then starts at that tile's screen position, converted into the main UI root's local space
    /// with the UI camera. That matches the space of the deck icon centre, which is measured
    /// against the same root.
    /// </summary>
    public IEnumerator coPushDeckFromBoard(Net.CardData _cardData, int _x, int _z, bool _isMine)
    {
        Tile_N tile = BoardManager.Instance.FindTile(_x, _z);
        // FindTile must return a tile for these coordinates, since GetPawn is called on it
        // directly.
        Pawn findPawn = tile.GetPawn();

        if (findPawn != null)
            BoardManager.Instance.DeadPawn(findPawn);

        Vector3 screen_point = RectTransformUtility.WorldToScreenPoint(SoulzMain.Instance.GetWorldCamera(), tile.transform.position);
        Vector2 from;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.GetUIRootMain(), screen_point, SoulzMain.Instance.GetUICamera(), out from);

        Transform canvas_root = UIManager.Instance.GetUIRootMain();
        RectTransform rt_to = null;

        if (_isMine)
            rt_to = m_deckIcon_My;
        else
            rt_to = m_deckIcon_Enemy.gameObject.GetRectTransform();

        Vector2 to = RectTransformUtility.CalculateRelativeRectTransformBounds(canvas_root, rt_to).center;

        GameObject effectCard = SoulzFactory.Instance.CreateCard_2D_honorableRetreat(transform, _cardData, from, to, _isMine);
        m_effectCard.Add(effectCard);
        m_effectCard.RemoveAll(x => x == null);

        WhiteCat.TweenInterpolator tween_inter = effectCard.GetComponent<WhiteCat.TweenInterpolator>();
        yield return new WaitForSeconds(tween_inter.delay + tween_inter.duration);

        if (effectCard)
        {
            GameObject.Destroy(effectCard.gameObject);
            m_effectCard.RemoveAll(x => x == null);
        }

        UpdateUI();
    }
    #endregion UI AtlasFX Unit

    #region UI Information
    // 유니온 정보 설정
    private void SetUnion(Transform _unionUI, Transform _unionDesc, UISoulzButton _unionBtn, int _union, int _lv)
    {
        // The description always starts hidden; only a press on the union button shows it.
        _unionDesc.gameObject.SetActive(false);

        eUnion eunion = (eUnion)_union;
        if (eunion == eUnion.None)
        {
            _unionUI.gameObject.SetActive(false);
            _unionBtn.gameObject.SetActive(false);
        }
        else
        {
            _unionUI.gameObject.SetActive(true);
            _unionBtn.gameObject.SetActive(true);

            _unionUI.Find("West").gameObject.SetActive(eunion == eUnion.Western);
            _unionUI.Find("East").gameObject.SetActive(eunion == eUnion.Eastern);
            _unionUI.Find("Olympus").gameObject.SetActive(eunion == eUnion.Olympus);
            _unionUI.Find("Fantasy").gameObject.SetActive(eunion == eUnion.Fantasy);
            _unionUI.Find("Dark").gameObject.SetActive(eunion == eUnion.Dark);

            // If no row exists for this level, the grade icon keeps whatever sprite it had before.
            TBL.UnionTable.UnionLeveling unionLvTable = TBL.UnionTable.UnionLevelingManager.GetData(_lv);
            if (unionLvTable != null)
            {
                _unionUI.FindChild<Image>("Grade/icon").sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, unionLvTable.LV_icon);
            }

            var unionstr = TBL.StringTable.UnionsManager.GetData((int)_union).Union;

            _unionDesc.FindChild<Text>("Title_text").text = string.Format(TableUtil.GetString(1200004004), unionstr);
            TBL.UnionTable.UnionBuff unionBuff = TBL.UnionTable.UnionBuffManager.GetData((int)_union);

            var unitIcon = _unionDesc.FindChild<Image>("BuffGrid/Buff_01/Icon");
            var unitDesc = _unionDesc.FindChild<Text>("BuffGrid/Buff_01");
            var heroIcon = _unionDesc.FindChild<Image>("BuffGrid/Buff_02/Icon");
            var heroDesc = _unionDesc.FindChild<Text>("BuffGrid/Buff_02");
            unitIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Battle_Icon, unionBuff.UnitBuff_Icon);

            // The buff id depends on both the union and the level, so the text changes as the
            // union levels up; a missing buff string leaves the row text empty.
            int unionUnitBuffID = DataTableExtention.GetUnitBuff(unionBuff, _lv);
            TBL.StringTable.Buff buff_Unit = TBL.StringTable.BuffManager.GetData(unionUnitBuffID);
            if (buff_Unit != null)
            {
                unitDesc.text = buff_Unit.AbillityDesc;
            }
            else
            {
                unitDesc.text = string.Empty;
            }

            heroIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Battle_Icon, unionBuff.HeroBuff_Icon);

            int unionHeroBuffID = DataTableExtention.GetHeroBuff(unionBuff, _lv);
            TBL.StringTable.Buff buff_Hero = TBL.StringTable.BuffManager.GetData(unionHeroBuffID);
            if (buff_Hero != null)
            {
                heroDesc.text = buff_Hero.AbillityDesc;
            }
            else
            {
                heroDesc.text = string.Empty;
            }
        }
    }
    /// <summary>
    /// 초기화.
    /// </summary>
    public void UpdateUI()
    {
        // Binds the widgets first if that has not happened yet, so UpdateUI can run before ShowUI;
        // later calls return at once.
        InitOnce();

        m_infoMenu.UpdateUI();

        BattlenetUser myUser = BattlenetController.Instance.m_myUser;	//내 정보
        BattlenetUser opponentUser = BattlenetController.Instance.m_opponentUser; //상대 정보

        // In single mode my name comes from the account nickname instead of the battle user.
        m_name_My.text = BattleNet.Instance.IsSingleMode() ? SoulzData.mainData.t_user.nick : myUser.UserNick;
        m_name_Enemy.text = opponentUser.UserNick;

        SetUnion(m_Union_My, m_UnionDesc_My, m_UnionBtn_My, myUser.SelectedUnionBuff, myUser.Union_Lv);
        SetUnion(m_Union_Enemy, m_UnionDesc_Enemy, m_UnionBtn_Enemy, opponentUser.SelectedUnionBuff, opponentUser.Union_Lv);

        m_point_My.text = myUser.Point.ToString();
        m_point_Enemy.text = opponentUser.Point.ToString();

        // A point change always lights that side's alarm. Below PointAlram_Act it hides again
        // after PointAlram_Duration; at or above the threshold any pending hide is cancelled, so
        // the alarm stays lit. Unchanged points leave the alarm as it is.
        if (m_myPoint != myUser.Point)
        {
            m_myPoint = myUser.Point;
            m_pointAlarm_My.SetActive(true);
            if (myUser.Point < TableUtil.Define.PointAlram_Act)
            {
                BattlenetController.Instance.WaitCoroutineUnique(ref m_pointAlarmCo_My, TableUtil.DefineDuration.PointAlram_Duration, () => { m_pointAlarm_My.SetActive(false); });
            }
            else
            {
                Util.StopSafeCoroutine(BattlenetController.Instance, m_pointAlarmCo_My);
                m_pointAlarmCo_My = null;
            }
        }
        if (m_enemyPoint != opponentUser.Point)
        {
            m_enemyPoint = opponentUser.Point;
            m_pointAlarm_Enemy.SetActive(true);
            if (opponentUser.Point < TableUtil.Define.PointAlram_Act)
            {
                BattlenetController.Instance.WaitCoroutineUnique(ref m_pointAlarmCo_Enemy, TableUtil.DefineDuration.PointAlram_Duration, () => { m_pointAlarm_Enemy.SetActive(false); });
            }
            else
            {
                Util.StopSafeCoroutine(BattlenetController.Instance, m_pointAlarmCo_Enemy);
                m_pointAlarmCo_Enemy = null;
            }
        }
        // The shared glow is on while either side is at or above the alarm threshold.
        m_pointAlert.SetActive(myUser.Point >= TableUtil.Define.PointAlram_Act || opponentUser.Point >= TableUtil.Define.PointAlram_Act);


        m_handNum_Enemy.text = opponentUser.HandCount.ToString();
        // Placeholder i is shown while i < HandCount; HandCount 4 shows Card1..Card4, and any
        // count of 6 or more shows all six.
        for (int index = 0; index < m_handCards_Enemy.Count; ++index)
        {
            m_handCards_Enemy[index].SetActive(index < opponentUser.HandCount);
        }
        m_deckNum_My.text = myUser.DeckCount.ToString();
        m_deckNum_Enemy.text = opponentUser.DeckCount.ToString();
        if (myUser.DeckCount <= 0)
            m_deckCards_My.gameObject.SetActive(false);
        else
        {
            m_deckCards_My.gameObject.SetActive(true);

            // The deck-back sprite shows at most seven cards. 12 cards loads "CardBack_blue07", 3
            // loads "CardBack_blue03", and 0 or fewer hides the stack.
            int deckCount = myUser.DeckCount;
            if (deckCount > 7) deckCount = 7;
            m_deckCards_My.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_BattleCards, "CardBack_blue0" + deckCount);
        }
        if (opponentUser.DeckCount <= 0)
            m_deckCards_Enemy.gameObject.SetActive(false);
        else
        {
            m_deckCards_Enemy.gameObject.SetActive(true);
            // Same rule as my deck but with the red sprite set.
            int deckCount = opponentUser.DeckCount;
            if (deckCount > 7) deckCount = 7;
            m_deckCards_Enemy.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_BattleCards, "CardBack_red0" + deckCount);
        }
        m_resourceNum_My.text = myUser.ResCount.ToString();
        // The gauge starts at 0.04 and adds 0.04 per resource point; 5 points fill 0.24, and 24
        // points reach 1.0, the most an Image fill holds.
        m_resIcon_My.fillAmount = 0.04f + myUser.ResCount * 0.04f;  //0.04초기값
        m_resourceNum_Enemy.text = opponentUser.ResCount.ToString();
        m_resIcon_Enemy.fillAmount = 0.04f + opponentUser.ResCount * 0.04f;

        // The navigator title takes the colour of whichever team's turn is active; TeamColorId 1
        // gives team 1's colour and any other id gives team 2's. With no active turn the colour is
        // left unchanged.
        if (myUser.IsActiveTurn || opponentUser.IsActiveTurn)
        {
            BattlenetUser activeUser = BattlenetController.Instance.GetActiveTurnUser();
            Color pmColor = Util.GetColor(activeUser.TeamColorId == 1 ? TableUtil.Define.Team_1_Base_Color : TableUtil.Define.Team_2_Base_Color);
            m_PointNavigator_Title.color = pmColor;
        }
        // No next card, or tid 0, hides every preview. Otherwise only the preview for that card's
        // category is shown and filled.
        if (BattleNet.Instance.nextCard == null || BattleNet.Instance.nextCard.tid == 0)
        {
            foreach (var card in m_nextCards.Values)
            {
                card.gameObject.SetActive(false);
            }
        }
        else
        {
            var nextCategory = DefineValue.GetCardCategory(BattleNet.Instance.nextCard.tid);
            foreach (var item in m_nextCards)
            {
                if (item.Key == nextCategory)
                {
                    item.Value.gameObject.SetActive(true);
                    item.Value.SetData(BattleNet.Instance.nextCard);
                }
                else
                {
                    item.Value.gameObject.SetActive(false);
                }
            }
        }

        // Usability marks are refreshed last so they match the resource count just drawn.
        UpdateCardCost();
    }
    #endregion UI Information

    #region UI CARD CALLBACK
    /// <summary>
    /// Removes and destroys the first card with this uid; an unknown uid does nothing.
    /// </summary>
    public void RemoveHandCardUI(ulong _cardUid)
    {
        UICardBase_N card = m_handCardList.Find(item => item.GetCardData().uid == _cardUid);
        if (card != null)
        {
            m_handCardList.Remove(card);
            GameObject.Destroy(card.gameObject);
        }
    }

    public void RemoveHandCardUI_Enemy()
    {
        int index = BattlenetController.Instance.m_opponentUser.HandCount;  //1~7까지 존재
        // Hides the placeholder at the clamped HandCount position, for example Card3 when
        // HandCount is 3 and Card6 for any count of 6 or more.
        index = Mathf.Clamp(index, 1, m_handCards_Enemy.Count);

        GameObject card = m_handCards_Enemy[index - 1];
        card.SetActive(false);
    }

    /// <summary>
    /// When false, ShowUI still sets up and refreshes the widgets but never shows the panel itself,
    /// and HideUI leaves the turn timer running.
    /// </summary>
    public bool m_show = true;
    public override void ShowUI(params object[] _params)
    {
        // Nothing is set up until the hand data exists.
        if (BattleNet.Instance.hand == null)
            return;

        if (ContentsManager.Instance.IsLocked(eTitleMenuID.Chat))
            this.m_chatBtnRoot.SetActive(false);
        else
            this.m_chatBtnRoot.SetActive(true);

        bool show = true;
        var challengeTID = BattleNet.Instance.GetChallengeTid();
        if (BattleNet.Instance.IsSingleMode())
        {
            // In single mode the challenge row gates the HUD. Before turn UIOn the panel is not
            // shown (UIOn 3 on turn 2 keeps it hidden), though the setup below still runs, and
            // Basic challenges never show chat.
            var challengData = TBL.ChallengeTable.ChallengeManager.GetData(challengeTID);
            if (challengData.UIOn > BattlenetController.Instance.GetTurnNumber())
            {
                show = false;
            }

            if (DataTableExtention.ModeTypeToEnum(challengData)  == eSingleModeType.Basic)
            {
                this.m_chatBtnRoot.SetActive(false);
            }
        }
        
        if (m_show)
        {
            if (show)
                base.ShowUI(_params);
        }
            

        BattleNetMode battleMode = BattleNet.Instance.GetBattleNetMode();
        // The camera toggle is hidden for challenge replays; otherwise its icon follows the stored
        // quarter-view preference.
        if (battleMode == BattleNetMode.replay_challenge || GameUtil.IsChallengeRelpayType(challengeTID))
        {
            this.m_CameraBtn.SetActive(false);
        }
        else
        {
            this.m_CameraBtn.SetActive(true);

            bool quater = PlayerPrefsManager.Option.GetQuaterView();
            m_Camera_Quater.SetActive(quater);
            m_Camera_Front.SetActive(!quater);
        }

        // In live battles observers get no emotion, auto or gold widgets. Players get emotions,
        // the auto button unless ActivateAuto is 0, and the gold counter except in free battle.
        // Speed controls exist only in replay and single modes, where UpdateSpeed also clamps the
        // current time scale.
        if (battleMode == BattleNetMode.battle || battleMode == BattleNetMode.arena || battleMode == BattleNetMode.free_battle)
        {
            if (BattleNet.Instance.IsObserver())
            {
                m_Emotion.SetActive(false);
                m_AutoBtn.SetActive(false);
                m_gainGoldRoot.SetActive(false);
            }
            else
            {
                //전투
                m_Emotion.SetActive(true);
                if (TableUtil.InitData.ActivateAuto == 0)
                {
                    m_AutoBtn.SetActive(false);
                }
                else
                {
                    m_AutoBtn.SetActive(true);
                }
                m_gainGoldRoot.SetActive(!(battleMode == BattleNetMode.free_battle));     // 자유전투에서는 숨기는 것으로 완료

                var auto = PlayerPrefsManager.Option.GetBattleAuto();
                m_AutoOn.SetActive(auto);
            }

            m_Speed.SetActive(false);
        }
        else if (battleMode == BattleNetMode.replay || battleMode == BattleNetMode.single)
        {
            //HUD Replay 옵션 선택
            m_Emotion.SetActive(false);
            m_AutoBtn.SetActive(false);
            m_gainGoldRoot.SetActive(false);
            m_Speed.SetActive(true);
            UpdateSpeed();
        }
        else
        {
            m_Emotion.SetActive(false);
            m_AutoBtn.SetActive(false);
            m_gainGoldRoot.SetActive(false);
            m_Speed.SetActive(false);
        }


        // Each show starts with the menu and both random tactic overlays closed.
        m_infoMenu.Hide();

        m_randomTacticCard_Mine.gameObject.SetActive(false);
        m_randomTacticCard_Opponent.gameObject.SetActive(false);

        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.BattleHud_EndTurn, this.m_tutEndTurnBtnArea);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.BattleHud_ResourceNum, this.m_tutPlayerA_Resource_num);

        //2차 데이터
        UpdateUI();
        ReloadCards();
        UpdateCardCost();
    }

    public override void HideUI()
    {
        // The countdown runs on BattlenetController, so it is stopped here by hand when the HUD
        // hides, and the emotion picker is closed as well.
        if (m_show)
            Util.StopSafeCoroutine(BattlenetController.Instance, m_turnTimerCoroutine);

        base.HideUI();

        UIManager.Instance.GetUI_N<UIPopUp_EmotionSelect>().Toggle(false);
    }

    /// <summary>
    /// Returns nothing while the HUD is inactive in the hierarchy; otherwise it gives the first
    /// card in list order whose rect contains the point.
    /// </summary>
    public UICardBase_N GetPointOverHandCard(Vector2 _point)
    {
        if (!gameObject.activeInHierarchy)
            return null;

        foreach (var uiCard in m_handCardList)
        {
            if (uiCard.PointInRect(SoulzMain.Instance.GetUICamera(), _point))
                return uiCard;
        }
        return null;
    }

    /// <summary>
    /// Passing null clears the selection. The previous selection is shown again, the new one is
    /// hidden in the hand while its copy is in play, and a select sound plays: the tactic sound for
    /// magic, or one per Spear, Archer or Rider class, with no sound for other classes. The info
    /// panel then shows the card, and costs are recomputed.
    /// </summary>
    public void SelectCard(UICardBase_N _uiCard)
    {
        if (m_selectedCard_Org)
        {
            m_selectedCard_Org.VisibleActive(true);
        }

        m_selectedCard_Org = _uiCard;  
        if (m_selectedCard_Org != null)
        {
            if (m_selectedCard_Org.GetCardCategory() == CardCategory.Magic)
            {
                SoundManager.Instance.playSound(TableUtil.DefineSound.TaticSelect);
            }
            else
            {
                if (m_selectedCard_Org.GetJobClass() == eJobClass.Spear)
                    SoundManager.Instance.playSound(TableUtil.DefineSound.SpearSelect);
                else if (m_selectedCard_Org.GetJobClass() == eJobClass.Archer)
                    SoundManager.Instance.playSound(TableUtil.DefineSound.ArcherSelect);
                else if (m_selectedCard_Org.GetJobClass() == eJobClass.Rider)
                    SoundManager.Instance.playSound(TableUtil.DefineSound.RiderSelect);
            }
        }

        if (m_selectedCard_Org)
        {
            m_selectedCard_Org.VisibleActive(false);
        }

        m_handCardInfo.ShowUI(_uiCard);
        UpdateCardCost();
    }

    /// <summary>
    /// Off my active turn every hand card and the info panel are marked unusable, and magic
    /// enhanced and divined marks are cleared. On my turn, usability follows my resource count and
    /// the board's enhanced and divined state is pushed to every magic card and the info panel.
    /// </summary>
    public void UpdateCardCost()
    {
        if(!BattlenetController.Instance.m_myUser.IsActiveTurn)
        {
            foreach(UICardBase_N handcard in m_handCardList)
            {
                handcard.SetUseActive(false);
                if (handcard is UICardMagic_N)
                {
                    ((UICardMagic_N)handcard).SetEnhancedNDivined(false, false);
                }
            }
            m_handCardInfo.SetUseActive(false);
            m_handCardInfo.SetEnhancedNDivined(false, false);
        }
        else
        {
            //마법 사용 여부 파악.
            bool enhanced = BoardManager.Instance.HasEnhanced_Tactic();
            bool divined = BoardManager.Instance.HasDivined_Tactic();

            int mana = BattlenetController.Instance.m_myUser.ResCount;
            foreach (UICardBase_N handcard in m_handCardList)
            {
                handcard.SetUseActive(mana);
                if (handcard is UICardMagic_N)
                {
                    ((UICardMagic_N)handcard).SetEnhancedNDivined(enhanced, divined);
                }
            }
            m_handCardInfo.SetUseActive(mana);
            m_handCardInfo.SetEnhancedNDivined(enhanced, divined);
        }
    }

    /// <summary>
    /// Hand cards whose IsUseActive passes for my current resource count, the same test
    /// ChceckEnableTurn uses.
    /// </summary>
    public List<UICardBase_N> GetUsableCards()
    {
        return m_handCardList.FindAll(x => x.IsUseActive(BattlenetController.Instance.m_myUser.ResCount));
    }
    public List<UICardBase_N> GetCostActiveHeroOrUnit()
    {
        return m_handCardList.FindAll(x => !DefineValue.IsMagic(x.GetCardData().tid) && x.IsCostActive(BattlenetController.Instance.m_myUser.ResCount));
    }

    /// <summary>
    /// The same test as GetCostActiveHeroOrUnit, returned as a yes or no without building a list.
    /// </summary>
    public bool IsCostActiveHeroOrUnit()
    {
        return m_handCardList.Exists(x => !DefineValue.IsMagic(x.GetCardData().tid) && x.IsCostActive(BattlenetController.Instance.m_myUser.ResCount));
    }
    #endregion UI CARD CALLBACK

    public void SetActiveFoldBtn(bool _active)
    {
        if (m_Fold_button != null)
            m_Fold_button.SetActive(_active);
    }

    /// <summary>
    /// Returns true when the Escape press was used up by closing an open info menu; false leaves
    /// the key to the caller.
    /// </summary>
    public bool OnEscapeKeyProcess()
    {
        if (m_infoMenu != null && m_infoMenu.isActiveAndEnabled)
        {
            m_infoMenu.Hide();
            return true;
        }

        return false;
    }

}

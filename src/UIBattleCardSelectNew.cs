using Edelweiss.Coroutine;
using static Net;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hand-change panel with six card slots. On confirm it sends the selected slots to the server and
/// refills the emptied slots from the reply; outside single mode it also runs a countdown driven by
/// server time that marks selection complete when it runs out.
/// </summary>
public class UIBattleCardSelectNew : UIPanelBase {
    #region Const Variables
    /// <summary>
    /// InitOnce expects children Cards/Card_Root_1 through Card_Root_6, and OnClick_Confirm reads
    /// indices 0 to 5 directly, so changing this means changing both.
    /// </summary>
    private const int DEFAULT_CARD_NUM = 6;
    /// <summary>
    /// The countdown label stays hidden until fewer than this many seconds remain.
    /// </summary>
    private const float AUTO_HIDE_SEC_COUNT = 30;
    #endregion

    #region Private Variables
    /// <summary>
    /// Cleared on each ShowUI and set by OnComplete; callers poll it through IsCompleteSelect.
    /// </summary>
    private bool m_isCompleteSelect = false;

    private Text m_sceneTitle;
    private GameObject m_frontTurn;
    private GameObject m_backTurn;
    private Text m_timer;
    private GameObject m_confirmButton;
    private GameObject m_waitText;
    private GameObject m_selectText;

    private SafeCoroutine m_timerCorutine;
    private bool isInited = false;

    private List<CardData> m_cardDatas = new List<CardData>();
    private List<UICardChangeSlot_N> m_cards = new List<UICardChangeSlot_N>();
    #endregion

    #region Public Functions
    public UIBattleCardSelectNew()
    {
    }
    public override void ResetUI()
    {
        base.ResetUI();

        m_cards.ForEach(it => {
            it.ResetUI();
        });
    }
    #endregion

    #region Protected Functions
    /// <summary>
    /// Guarded by isInited, so ShowUI can call it every time without adding slot components and
    /// click listeners twice.
    /// </summary>
    public override void InitOnce()
    {
        if (isInited)
            return;

        for (int i = 1; i <= DEFAULT_CARD_NUM; i++) {
            UICardChangeSlot_N card = transform.Find("Cards/Card_Root_" + i).gameObject.AddComponent<UICardChangeSlot_N>();
            m_cards.Add(card);
        }

        m_sceneTitle = transform.FindChild<Text>("Details/MapTitle");

        m_frontTurn = transform.Find("FrontTurn_text").gameObject;
        m_backTurn = transform.Find("BackTurn_text").gameObject;
        m_timer = transform.FindChild<Text>("Timer_count");
        m_confirmButton = transform.Find("Confirm_button").gameObject;
        m_waitText = transform.Find("Details/Text").gameObject;
        m_selectText = transform.Find("Details/Select_text").gameObject;

        transform.FindChild<UISoulzButton>("Confirm_button/btn_Area").onClick.AddListener(OnClick_Confirm);

        isInited = true;
    }
    /// <summary>
    /// A uid of 0 means the slot has no selection. Selected slots are emptied so that coChangeHand
    /// can tell which slots to refill. All six uids go out in one request, and the countdown is
    /// stopped.
    /// </summary>
    private void OnClick_Confirm()
    {
        m_confirmButton.SetActive(false);
        m_timer.gameObject.SetActive(false);

        ulong change_card0_uid = m_cards[0].GetSelectedCardUid();
        if (change_card0_uid > 0)
            m_cards[0].SetData(null);

        ulong change_card1_uid = m_cards[1].GetSelectedCardUid();
        if (change_card1_uid > 0)
            m_cards[1].SetData(null);

        ulong change_card2_uid = m_cards[2].GetSelectedCardUid();
        if (change_card2_uid > 0)
            m_cards[2].SetData(null);

        ulong change_card3_uid = m_cards[3].GetSelectedCardUid();
        if (change_card3_uid > 0)
            m_cards[3].SetData(null);

        ulong change_card4_uid = m_cards[4].GetSelectedCardUid();
        if (change_card4_uid > 0)
            m_cards[4].SetData(null);

        ulong change_card5_uid = m_cards[5].GetSelectedCardUid();
        if (change_card5_uid > 0)
            m_cards[5].SetData(null);

        AllCardsLock();

        m_waitText.SetActive(true);
        m_selectText.SetActive(false);

        BattleNet.Instance.ChangeHandReq(change_card0_uid, change_card1_uid, change_card2_uid, change_card3_uid, change_card4_uid, change_card5_uid, OnReply_ChangeHand);

        Util.StopSafeCoroutine(this, m_timerCorutine);
    }

    private void AllCardsLock()
    {
        for (int i = 0; i < m_cards.Count; ++i)
            m_cards[i].SetLock(true);
    }

    private void OnReply_ChangeHand(List<CardData> change_card_list)
    {
        Edelweiss.Coroutine.Util.StartSafeCoroutine(this, coChangeHand(change_card_list));
    }
    /// <summary>
    /// The first wait runs before any slot is refilled. Empty slots take reply cards in order until
    /// the queue runs out or holds a null. Example: slots 1 and 4 emptied and the reply is [A, B],
    /// so slot 1 gets A and slot 4 gets B; with only [A], slot 4 stays empty.
    /// </summary>
    private IEnumerator coChangeHand(List<CardData> change_card_list)
    {
        yield return new WaitForSeconds(2.0f);

        Queue<CardData> change_queue = new Queue<CardData>(change_card_list);

        for (int i = 0; i < m_cards.Count; ++i) {
            if (!m_cards[i].IsCardNull())
                continue;

            if (change_queue.Count <= 0)
                break;

            CardData change_card = change_queue.Dequeue();
            if (change_card == null) {
                break;
            }
            
            m_cards[i].SetData(change_card);
        }
        
        // 변경된 카드를 보여주는 모션 주기 위해서 잠시 기다림.
        yield return new WaitForSeconds(2.0f);

        // Single mode closes the panel. Otherwise the panel stays open and only flags completion.
        if (BattleNet.Instance.IsSingleMode())
        {
            HideUISelf();
        }
        else
        {
            OnComplete();
        }
    }

    public static void ShowUIHelper(List<CardData> _cardData, double _mulligan)
    {
        UIManager.Instance.ShowUI_N<UIBattleCardSelectNew>(_cardData, _mulligan);
    }

    /// <summary>
    /// _params[0] must be a List&lt;CardData&gt; and _params[1] a boxed double deadline in
    /// milliseconds on the SoulzData.ServerTime clock; the casts throw otherwise.
    /// </summary>
    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);

        m_cardDatas = (List<CardData>)_params[0];
        double _mulligan = (double)_params[1];

        m_isCompleteSelect = false;

        // Slots past the end of the given list are cleared, and coChangeHand would later treat
        // them as free slots to refill.
        for(int i = 0; i < m_cards.Count; i++)
        {
            if(i < m_cardDatas.Count)
                m_cards[i].SetData(m_cardDatas[i]);
            else
                m_cards[i].SetData(null);
        }

        if (BattlenetController.Instance.m_myUser.Team == 1)
        {
            m_frontTurn.SetActive(true);
            m_backTurn.SetActive(false);
        }
        else
        {
            m_frontTurn.SetActive(false);
            m_backTurn.SetActive(true);
        }

        m_sceneTitle.text = GameUtil.GetMapTitle();
        m_confirmButton.SetActive(true);

        m_timer.gameObject.SetActive(false);
        m_waitText.SetActive(false);
        m_selectText.SetActive(true);

        // A countdown from an earlier showing is stopped before a new one starts. If the deadline
        // has already passed, selection completes at once while the confirm button is still shown.
        if (!BattleNet.Instance.IsSingleMode())
        {
            Edelweiss.Coroutine.Util.StopSafeCoroutine(this, m_timerCorutine);

            TimeSpan sec = TimeSpan.FromMilliseconds(_mulligan - SoulzData.ServerTime);
            if (sec.TotalSeconds <= 0)
            {
                OnComplete();
            }
            else
            {
                m_timerCorutine = Edelweiss.Coroutine.Util.StartSafeCoroutine(this, coTimer(_mulligan));
            }
        }
    }

    /// <summary>
    /// Remaining time is recomputed from server time after every one-second wait instead of being
    /// counted down locally, and one second is taken off. Example: 45 s left gives 44, which is
    /// hidden; near 29.x the label shows ":29". The loop ends once the floored value reaches 0,
    /// then OnComplete runs.
    /// </summary>
    private IEnumerator coTimer(double _endTime)
    {
        TimeSpan ts = TimeSpan.FromMilliseconds(_endTime - SoulzData.ServerTime);
        float leftTime = (float)ts.TotalSeconds - 1f;

        while (leftTime > 0)
        {
            int leftTimeInt = Mathf.FloorToInt(leftTime);
            if (leftTime < AUTO_HIDE_SEC_COUNT)
            {
                m_timer.gameObject.SetActive(true);
                m_timer.text = ":" + leftTimeInt;
            }

            if (leftTimeInt <= 0)
                break;

            yield return new WaitForSeconds(1f);
            leftTime = (float)TimeSpan.FromMilliseconds(_endTime - SoulzData.ServerTime).TotalSeconds - 1f;
        }

        OnComplete();

        yield return null;
    }

    /// <summary>
    /// Reached from the timeout, from coChangeHand and from HideUI, so it can run more than once;
    /// each call leaves the same state.
    /// </summary>
    private void OnComplete()
    {
        m_waitText.SetActive(true);
        m_selectText.SetActive(false);

        m_isCompleteSelect = true;
    }
    public bool IsCompleteSelect()
    {
        return m_isCompleteSelect;
    }

    /// <summary>
    /// Hiding the panel also counts as a finished selection.
    /// </summary>
    public override void HideUI()
    {
        base.HideUI();
        OnComplete();
    }
    /// <summary>
    /// Left empty so the escape key does nothing while this panel is open.
    /// </summary>
    public override void OnEscapeKeyPress()
    {
    }
    #endregion
}

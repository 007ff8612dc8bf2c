/*
 * Shows the clan message board as a scrolling list that polls the server for new posts while the
 * page is active. ShowUI requests posts newer than top_board_id, and AddData merges each reply
 * with the posts already held. SetData then sorts them newest first, pins the notice at the top,
 * refreshes the tab filter and schedules the next request, so each reply leads to the next poll.
 * The tab buttons narrow m_boardFilter, which the scroller reads through GetPrefabType and
 * SetCellView_Deck. The input field sends either a message or a notice, depending on which button
 * opened it.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;
using System;
using System.Collections;
using System.Collections.Generic;
using Edelweiss.Coroutine;

public class UIClan_ClanBoard : UIClanPageBase
{
    public enum eTabType
    {
        All,
        Message,
        Donation,
        System
    }

    /// <summary>
    /// Clan the board was last loaded for; when the user's clan differs on ShowUI, the held posts
    /// are cleared.
    /// </summary>
    int clan_uid;
    /// <summary>
    /// All posts held, newest first after SetData, with the notice moved to index 0.
    /// </summary>
    List<ClanBoardData> m_boardDatas = new List<ClanBoardData>();
    /// <summary>
    /// Posts shown for the current tab; for the All tab this is the same list object as
    /// m_boardDatas, for the others a filtered copy.
    /// </summary>
    List<ClanBoardData> m_boardFilter = new List<ClanBoardData>();
    /// <summary>
    /// Highest board_id received, sent with each board request and each write; 0 means nothing is
    /// loaded yet.
    /// </summary>
    uint top_board_id = 0;
    /// <summary>
    /// Latest notice post, kept apart so SetData can pin it to the top; only a notice with board_id
    /// above 0 replaces it.
    /// </summary>
    private ClanBoardData noticeData = new ClanBoardData();

    private SoulzScrollerController_Multi m_scroler;

    /// <summary>
    /// Post kind set by OnClick_Message or OnClick_Notice and passed to ClanWrite when the text is
    /// sent.
    /// </summary>
    private CLAN_BOARD_TYPE m_msg_type;

    private Dictionary<eTabType, UISoulzButton> m_buttons = new Dictionary<eTabType, UISoulzButton>();

    private Queue<ClanBoardData> m_queue = new Queue<ClanBoardData>();

    eTabType m_filter = eTabType.All;

    GameObject m_ClanInfo;
    GameObject m_Message;

    UISoulzButton m_MessageButton;
    Transform m_NoticeButton;

    InputField m_input_Message;

    Text m_clanTitle;
    Text m_clanMember;
    Text m_clanPoint;
    Image m_clanFlagImage;

    /// <summary>
    /// Guards InitOnce so the cells, scroller and listeners are created and bound only once.
    /// </summary>
    private bool is_inited = false;

    public override void InitOnce()
    {
        if (is_inited == true)
            return;

        List<GameObject> allPrefab = new List<GameObject>();
        List<float> preferredHeight = new List<float>();
        // Creates one message cell for each board type up to value 5, in enum order, and records
        // each cell's LayoutElement preferred height; a cell's position in these lists is the
        // prefab type that GetPrefabType returns.
        for (eBoardType i = eBoardType.Message_My; (int)i <= 5; ++i)
        {
            UIClanMessage_Base sg = SoulzFactory.Instance.CreateUIClanMessage(this.transform, i);
            allPrefab.Add(sg.gameObject);
            preferredHeight.Add(sg.GetComponent<LayoutElement>().preferredHeight);
        }

        // The scroller gets the cell heights, the cell objects and two callbacks, one choosing a
        // cell type and one filling a cell for a given index of m_boardFilter.
        m_scroler = this.transform.Find("Content").gameObject.AddComponent<SoulzScrollerController_Multi>();
        m_scroler.Set(0, preferredHeight, allPrefab, GetPrefabType, SetCellView_Deck);

        // The cells created above are hidden once handed to the scroller.
        foreach (var prefab in allPrefab)
            prefab.SetActive(false);

        m_buttons.Add(eTabType.All, this.transform.FindChild<UISoulzButton>("SortingTab/SeeAll/btn_Area"));
        m_buttons[eTabType.All].onClick.AddListener(() => { OnClick_Tab(eTabType.All); });

        m_buttons.Add(eTabType.Message, this.transform.FindChild<UISoulzButton>("SortingTab/OnlyConversation/btn_Area"));
        m_buttons[eTabType.Message].onClick.AddListener(() => { OnClick_Tab(eTabType.Message); });

        m_buttons.Add(eTabType.Donation, this.transform.FindChild<UISoulzButton>("SortingTab/OnlyDonation/btn_Area"));
        m_buttons[eTabType.Donation].onClick.AddListener(() => { OnClick_Tab(eTabType.Donation); });

        m_buttons.Add(eTabType.System, this.transform.FindChild<UISoulzButton>("SortingTab/OnlyRecord/btn_Area"));
        m_buttons[eTabType.System].onClick.AddListener(() => { OnClick_Tab(eTabType.System); });


        m_ClanInfo = transform.Find("ClanInfo").gameObject;
        m_Message = transform.Find("Message").gameObject;

        m_input_Message = this.transform.FindChild<InputField>("InputField");
        // Every change is passed through inputString, so the field never holds more than the
        // configured message length.
        m_input_Message.onValueChanged.AddListener(OnInput);
        m_input_Message.onEndEdit.AddListener(OnInputEnd);


        m_clanTitle = this.transform.FindChild<Text>("ClanInfo/Text/ClanTitle_Text");
        m_clanMember = this.transform.FindChild<Text>("ClanInfo/ClanInfo/Members/Member_num");
        m_clanPoint = this.transform.FindChild<Text>("ClanInfo/ClanInfo/ClanPoint/ClanPoint_num");
        m_clanFlagImage = this.transform.FindChild<Image>("ClanInfo/ClanFlag/Image");

        m_MessageButton = this.transform.FindChild<UISoulzButton>("Message/btn_Area");
        m_MessageButton.onClick.AddListener(OnClick_Message);

        m_NoticeButton = this.transform.Find("Notice");
        m_NoticeButton.FindChild<UISoulzButton>("btn_Area").onClick.AddListener(OnClick_Notice);

        transform.FindChild<UISoulzButton>("InputField/Send/btn_Area").onClick.AddListener(OnClick_MessageSend);
        transform.FindChild<UISoulzButton>("InputField/Cancel/btn_Area").onClick.AddListener(OnClick_MessageCancel);

        is_inited = true;
    }

    /// <summary>
    /// Stores the chosen tab and rebuilds the visible list from the posts already held; no request
    /// is sent.
    /// </summary>
    private void OnClick_Tab(eTabType _tab)
    {
        m_filter = _tab;
        UpdateTab();
    }

    private void UpdateTab()
    {
        // The selected tab's button gets SetLayoutActive(false) and every other tab gets true.
        foreach (var sub in m_buttons)
            sub.Value.SetLayoutActive(!(m_filter == sub.Key));
        
        // A post with msg_type 3 passes every filter, so it appears under each tab; msg_type 0 is
        // listed under Message, 2 under Donation and 1 under System.
        if (m_filter == eTabType.All)
            m_boardFilter = m_boardDatas;
        else if (m_filter == eTabType.Message)
            m_boardFilter = m_boardDatas.FindAll(x => x.msg_type == 0 || x.msg_type == 3);
        else if (m_filter == eTabType.Donation)
            m_boardFilter = m_boardDatas.FindAll(x => x.msg_type == 2 || x.msg_type == 3);
        else if (m_filter == eTabType.System)
            m_boardFilter = m_boardDatas.FindAll(x => x.msg_type == 1 || x.msg_type == 3);

        // Only the count is pushed; the scroller fetches each row's type and content back through
        // the callbacks.
        m_scroler.SetCount(m_boardFilter.Count);
    }

    void OnInputEnd(string _inputString)
    {
        // Enter commits the trimmed text and sends it at once, so ending an edit with Enter both
        // posts the message and closes the input.
        m_input_Message.text = inputString(_inputString);
        // A touch keyboard that reports Done also counts as a submit; losing focus any other way
        // only keeps the trimmed text.
        bool submitted = Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) ||
            (m_input_Message.touchScreenKeyboard != null && m_input_Message.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done);
        if (submitted)
            OnClick_MessageSend();
    }

    void OnInput(string _inputString)
    {
        m_input_Message.text = inputString(_inputString);
    }

    /// <summary>
    /// Normalizes the text with GameUtil.ChangeInputString, then cuts it to the UserMessageMax clan
    /// factor; with a limit of 100, a 130-character entry keeps its first 100 characters.
    /// </summary>
    string inputString(string _inputString)
    {
        string filter = GameUtil.ChangeInputString(_inputString);
        int letterMax = (int)TableUtil.GetClanFactorValue(eClanFactorType.UserMessageMax);
        if (filter.Length > letterMax)
            return filter.Substring(0, letterMax);
        return filter;
    }

    /// <summary>
    /// Sends only non-empty text, but in every case closes the input, shows the clan info again and
    /// empties the field.
    /// </summary>
    public void OnClick_MessageSend()
    {
        if (!string.IsNullOrEmpty(m_input_Message.text))
            Util.StartSafeCoroutine(this, coSendWrite());

        m_ClanInfo.SetActive(true);
        m_input_Message.gameObject.SetActive(false);
        m_input_Message.text = string.Empty;
    }

    /// <summary>
    /// Shows the loading panel and waits for the bad-word censor to return the text to send. It
    /// then posts that text with top_board_id and the chosen post kind. The reply goes to AddData
    /// just like a board refresh, so the new post is merged into the list.
    /// </summary>
    IEnumerator coSendWrite()
    {
        UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitNetReq);
        string sendText = string.Empty;
        yield return Util.StartSafeCoroutine(this, GameUtil.coCensorBadWordsSend(m_input_Message.text, (string result) => sendText = result));
        Net.Instance.ClanWrite(top_board_id, sendText, (int)m_msg_type, new Action<List<ClanBoardData>, ClanBoardData>(AddData));
    }

    public void OnClick_MessageCancel()
    {
        m_ClanInfo.SetActive(true);
        m_input_Message.gameObject.SetActive(false);
        m_input_Message.text = string.Empty;
    }

    /// <summary>
    /// Opens the input for an ordinary message, hiding the clan info while typing and focusing the
    /// field.
    /// </summary>
    public void OnClick_Message()
    {
        m_msg_type = CLAN_BOARD_TYPE.MESSAGE;
        m_ClanInfo.SetActive(false);
        m_input_Message.gameObject.SetActive(true);
        m_input_Message.text = string.Empty;
        m_input_Message.ActivateInputField();
    }

    /// <summary>
    /// Same as OnClick_Message but marks the post as a notice; ShowUI shows the Notice button only
    /// when EnableNotice allows it.
    /// </summary>
    public void OnClick_Notice()
    {
        m_msg_type = CLAN_BOARD_TYPE.NOTICE;
        m_ClanInfo.SetActive(false);
        m_input_Message.gameObject.SetActive(true);
        m_input_Message.text = string.Empty;
        m_input_Message.ActivateInputField();
    }

    /// <summary>
    /// Maps a row of m_boardFilter to one of the cell types made in InitOnce. For msg_type 0 it
    /// returns 0 for the current user's own post and 1 for anyone else's; msg_type 2 gives 2 or 3
    /// the same way. msg_type 1 gives 4 and msg_type 3 gives 5.
    /// </summary>
    int GetPrefabType(int _dataIndex)
    {
        if (m_boardFilter != null && m_boardFilter.Count > _dataIndex)
        {
            ClanBoardData boardData = m_boardFilter[_dataIndex];
            if (boardData.msg_type == 0)
            {
                if (boardData.user_uid == SoulzData.mainData.t_user.user_uid)
                    return 0;
                return 1;
            }
            else if (boardData.msg_type == 2)
            {
                if (boardData.user_uid == SoulzData.mainData.t_user.user_uid)
                    return 2;
                return 3;
            }
            else if (boardData.msg_type == 1)
                return 4;
            else if (boardData.msg_type == 3)
                return 5;
		}
        // An index past the filtered list or an unlisted msg_type falls back to type 0.
        return 0; 
    }

    void SetCellView_Deck(GameObject _Go, int _dataIndex)
    {
        if (_Go == null)
            return;

        // A row index beyond the filtered list hides the cell instead of filling it.
        if (m_boardFilter == null || m_boardFilter.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }

        _Go.SetActive(true);
        UIClanMessage_Base Cell = _Go.GetComponent<UIClanMessage_Base>();
        Cell.SetData(m_boardFilter[_dataIndex]);
    }

    /// <summary>
    /// Receives a server reply holding the new posts and the current notice.
    /// </summary>
    void AddData(List<ClanBoardData> _boardDatas, ClanBoardData notice)
    {
        // When the page is no longer active the reply is dropped; because SetData is not reached,
        // no further poll is scheduled, which ends the polling loop.
        if (!this.gameObject.activeInHierarchy)
            return;

        // Only on later refreshes, not on the first load: if any new post has a tid of 2, 3, 6, 7
        // or 10, the clan info is fetched again and the header is redrawn.
        if (m_boardDatas.Count > 0)
        {
            if (_boardDatas.Exists(x => x.tid == 2 ||
                                        x.tid == 3 ||
                                        x.tid == 6 ||
                                        x.tid == 7 ||
                                        x.tid == 10))
            {
                Net.Instance.ClanInfo(SoulzData.mainData.t_user.clan_uid, (ClanInfoData clanData) => { UpdateClanInfo(); });
            }
        }

        if (notice.board_id > 0)
            noticeData = notice;

        // Older posts are appended to the new ones, and SetData sorts the combined list.
        _boardDatas.AddRange(m_boardDatas);
        SetData(_boardDatas);
    }

    public override void UpdateClanInfo()
    {
        if(SoulzData.myClanData != null)
        {
            m_clanTitle.text = SoulzData.myClanData.title;

            int maxMember = (int)TableUtil.GetClanFactorValue(eClanFactorType.MemberLimit);
            m_clanMember.text = SoulzData.myClanData.member + "/" + maxMember;

            m_clanPoint.text = SoulzData.myClanData.point.ToString();
            m_clanFlagImage.sprite = GameUtil.GetFlagImage(SoulzData.myClanData.flag);
        }
    }

    /// <summary>
    /// Replaces the held list only when the combined count differs from the current one, so a reply
    /// with no new posts leaves the list and the view unchanged.
    /// </summary>
    void SetData(List<ClanBoardData> _boardDatas)
    {
        if (m_boardDatas.Count != _boardDatas.Count)
        {
            m_boardDatas = _boardDatas;
            // Sorts by board_id descending; ids 9, 15 and 12 become 15, 12, 9.
            m_boardDatas.Sort((req1, req2) => (int)(req2.board_id - req1.board_id));

            // top_board_id is read before the notice is moved, so it stays the newest id received
            // (15 in the example), not the notice's id.
            if (m_boardDatas.Count > 0)
                top_board_id = m_boardDatas[0].board_id;

            // The notice is removed from wherever it sits and put at index 0; with a notice of id
            // 12 the list becomes 12, 15, 9.
            if (noticeData.board_id > 0)
            {
                m_boardDatas.RemoveAll(x => x.board_id == noticeData.board_id);
                m_boardDatas.Insert(0, noticeData);
            }

            UpdateTab();
        }

        // While the page is active, the next ClanBoard request is scheduled after the
        // MessageLoadFrequency clan factor and tracked in m_coroutine; its reply comes back to
        // AddData, which calls SetData again.
        if (this.gameObject.activeInHierarchy)
        {
            int MessageLoadFrequency = (int)TableUtil.GetClanFactorValue(eClanFactorType.MessageLoadFrequency);
            this.WaitCoroutineUnique(ref m_coroutine, MessageLoadFrequency, () =>
            {
                Net.Instance.ClanBoard(top_board_id, new Action<List<ClanBoardData>, ClanBoardData>(AddData));
            });
        }
    }

    /// <summary>
    /// Notice posting is allowed only for clan_role 1 or 2.
    /// </summary>
    private bool EnableNotice()
    {
        return (SoulzData.mainData.t_user.clan_role == 1 || SoulzData.mainData.t_user.clan_role == 2);
    }

    SafeCoroutine m_coroutine;
    /// <summary>
    /// Builds the page on first use and resets the input to its closed state. It then requests
    /// posts newer than top_board_id when some are held, or from 0 when none are.
    /// </summary>
    public override void ShowUI()
    {
        InitOnce();
        base.ShowUI();

        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIClanPanel_ClanBoard_MessageButton, m_MessageButton);

        m_ClanInfo.SetActive(true);
        m_input_Message.gameObject.SetActive(false);

        m_NoticeButton.gameObject.SetActive(EnableNotice());

        // A change of clan drops the old posts, so the request below starts from 0.
        if (clan_uid != SoulzData.mainData.t_user.clan_uid)
        {
            clan_uid = SoulzData.mainData.t_user.clan_uid;
            ClearBoard();
        }

        if (m_boardDatas.Count > 0)
            Net.Instance.ClanBoard(top_board_id, new Action<List<ClanBoardData>, ClanBoardData>(AddData));
        else
            Net.Instance.ClanBoard(0, new Action<List<ClanBoardData>, ClanBoardData>(AddData));

        // Redraws from the posts held now; the reply arrives later through AddData.
        UpdateTab();


    }

    /// <summary>
    /// Empties both lists and resets top_board_id, so the next request starts from 0.
    /// </summary>
    public void ClearBoard()
    {
        m_boardDatas.Clear();
        m_boardFilter.Clear();
        top_board_id = 0;
    }

    public override void HideUI()
    {
        
        base.HideUI();
    }
}

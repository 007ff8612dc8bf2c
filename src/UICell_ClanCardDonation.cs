/*
 * Drives one clan-card row together with the info panel used to donate resources to that card.
 * InitOnce builds the card visual and wires the buttons. It also creates a UICell_ClanDonation
 * template whose LayoutElement minHeight sets the scroller's row height. SetData computes the tier
 * and exp bar, then rebuilds m_donationItems from the donation list table. Plus, minus, auto-fill
 * and clear change each item's m_donationCount, and each of these edits is totalled by
 * GetAllDonation and shown by UpdateDonationInfo against the user's grade limit. OnClick_Ok sends
 * the nonzero counts, and DonationComplate applies the exp locally and refreshes the views.
 * InitOnce must run before SetData or SetSelect.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICell_ClanCardDonation : MonoBehaviour
{
    private Net.ClanCard m_data;

    private System.Action m_onClickEvent;
    private System.Action m_onClickUnSelect;

    private UICardHero_N m_card;

    private UnityEngine.UI.Text m_title;
    private UnityEngine.UI.Text m_expNum;
    private UnityEngine.UI.Image m_tier;
    private UnityEngine.UI.Image m_expFill;

    private GameObject m_info;
    private SoulzScrollerController m_info_scroller;
    private UnityEngine.UI.Text m_info_Gold;
    private UnityEngine.UI.Text m_info_ClanPoint;
    private UnityEngine.UI.Text m_info_DonationPoint;
    private UnityEngine.UI.Text m_info_Exp;

    private UISoulzButton m_rootButtonArea;
    private bool is_inited;

    /// <summary>
    /// Rebuilt by SetData. The index of each entry is the scroller row index that SetCellView uses.
    /// </summary>
    List<ClanCardDonationData> m_donationItems = new List<ClanCardDonationData>();
    /// <summary>
    /// Effects spawned after a donation completes; OnEnable destroys them.
    /// </summary>
    List<GameObject>          m_effectList = new List<GameObject>();
    public UICell_ClanCardDonation() { }
    public void InitOnce(System.Action _onClickEvent, System.Action _onClickUnSelect, GameObject _info)
    {
        if (is_inited)
            return;
        m_info = _info; 
        m_onClickEvent = _onClickEvent;
        m_onClickUnSelect = _onClickUnSelect;

        // Clicks on the card visual go to OnClickCard, which behaves differently depending on
        // whether the info panel is open.
        m_card = SoulzFactory.Instance.CreateUICardPrefab_Nx2(transform.Find("Card_root"), CardCategory.Hero) as UICardHero_N;
        m_card.m_clickAction = OnClickCard;
        m_title = transform.FindChild<UnityEngine.UI.Text>("Title_Text");
        m_expNum = transform.FindChild<UnityEngine.UI.Text>("EXP_num");
        m_tier = transform.FindChild<UnityEngine.UI.Image>("ExpGuage/TierSlot/Icon/Roman_icon");
        m_expFill = transform.FindChild<UnityEngine.UI.Image>("ExpGuage/FillBar");
        m_rootButtonArea = transform.FindChild<UISoulzButton>("btnArea");
        m_rootButtonArea.onClick.AddListener(OnClick);

        transform.FindChild<UISoulzButton>("InfoButton/btn_Area").onClick.AddListener(OnClickInfo);

        // The template row is used to read the row height and is handed to the scroller with
        // SetCellView as its fill callback. It is then hidden.
        var _obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_ClanDonation");
        _obj.transform.SetParent(m_info.transform, false);

        var _cell = _obj.AddComponent<UICell_ClanDonation>();
        _cell.InitOnce();
        m_info_scroller = m_info.transform.Find("DonationButtons").gameObject.AddComponent<SoulzScrollerController>();
        m_info_scroller.Set(0, (int)_cell.GetComponent<
        UnityEngine.UI.LayoutElement>().minHeight, _cell.gameObject, SetCellView);
        _obj.SetActive(false);

        m_info_Gold = m_info.transform.FindChild<UnityEngine.UI.Text>("GainList/Gold/Count_num");
        m_info_ClanPoint = m_info.transform.FindChild<UnityEngine.UI.Text>("GainList/ClanPoint/Count_num");
        m_info_DonationPoint = m_info.transform.FindChild<UnityEngine.UI.Text>("GainList/DonationPoint/Count_num");
        m_info_Exp = m_info.transform.FindChild<UnityEngine.UI.Text>("GainList/CardEXP/Count_num");
        m_info.transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(OnUnSelect);
        m_info.transform.FindChild<UISoulzButton>("Donate_Button/AutoList/btn_area").onClick.AddListener(OnClick_AutoList);
        m_info.transform.FindChild<UISoulzButton>("Donate_Button/ClearList/btn_area").onClick.AddListener(OnClick_ClearList);
        m_info.transform.FindChild<UISoulzButton>("Donate_Button/UpgradeReady/btn_area").onClick.AddListener(OnClick_Ok);
        
        is_inited = true;
    }
    /// <summary>
    /// Opening the panel resets the scroller row count, so the rows match the current
    /// m_donationItems.
    /// </summary>
    public void SetSelect(bool _select)
    {
        if (m_info != null)
        {
            m_info.SetActive(_select);
            if(_select)
                m_info_scroller.SetCount(m_donationItems.Count);
        }
    }
    private void OnClickCard()
    {
        // While the panel is hidden, a card click acts as a selection. While it is shown, the
        // click opens the card info popup instead.
        if(m_info.activeSelf == false)
        {
            if (m_onClickEvent != null)
                m_onClickEvent();
        }
        else
        {
            Net.CardData _data = SoulzData.ClanCard2CardData(m_data);
            UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.DeckPanel, _data.tid, _data, m_data.exp);
        }
    }
    private void OnClickInfo()
    {
        Net.CardData _data = SoulzData.ClanCard2CardData(m_data);
        UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.DeckPanel, _data.tid, _data, m_data.exp);
    }
    private void OnClick()
    {
        if (m_onClickEvent != null)
            m_onClickEvent();
    }
    private void OnUnSelect()
    {
        if (m_onClickUnSelect != null)
            m_onClickUnSelect();
    }
    public void SetData(Net.ClanCard _data)
    {
        m_data = _data;
        var _cardInfo = SoulzData.ClanCard2CardData(_data);
        m_card.SetData(_cardInfo);

        // The tier row comes from the card's exp and is capped at CurrentMaxTier. For example, exp
        // that maps to ID 7 with a max tier of 5 uses row 5.
        int _tbl_id = TableUtil.ClanCardExp2Table(m_data.exp).ID;
        int _React = Mathf.Min(_tbl_id, TableUtil.InitData.CurrentMaxTier);
        var _tbl = TBL.Container<TBL.ClanTable.ClanCardExpManager, TBL.ClanTable.ClanCardExp, int>.GetData(_React);

        m_title.text = string.Format(TableUtil.GetString(1100004123), m_data.seq_num);
        // A row with no exp threshold shows no number and a full bar.
        if (_tbl.ClanHeroExp <= 0)
        {
            m_expNum.text = string.Empty;
            m_expFill.fillAmount = 1.0f;
        }            
        else
        {
            // At the max tier, exp above the threshold is clamped inside m_data itself. With a
            // threshold of 1000 and exp of 1200, the bar shows 1000/1000, and later local
            // additions start from 1000.
            if(_React >= TBL.Container<TBL.DataTable.InitDataManager, TBL.DataTable.InitData, int>.map[1].CurrentMaxTier && m_data.exp > _tbl.ClanHeroExp)
            {
                m_data.exp = _tbl.ClanHeroExp;
            }
            m_expNum.text = string.Format("{0}/{1}", m_data.exp, _tbl.ClanHeroExp);
            // Bar fraction is exp over threshold; 250 of 1000 fills 0.25.
            m_expFill.fillAmount = (float)m_data.exp / (float)_tbl.ClanHeroExp;
        }
            
        // The roman tier icon uses the capped tier ID, and the icon is left unchanged when
        // HeroGrade has no such row.
        var _gradeTbl = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData(_tbl.ID);
        if (_gradeTbl != null)
        {
            string _romanIcon = _gradeTbl.GradeIcon;
            m_tier.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, _romanIcon);
        }
        // Entries are recreated on every SetData, so pending counts on earlier entries are
        // dropped.
        m_donationItems.Clear();
        foreach (var _iter in TBL.Container<TBL.ClanTable.DonationListManager, TBL.ClanTable.DonationList, int>.list.Iter())
        {
            // Each row ID is cast to eType. A row whose ID matches no case adds nothing, and any
            // null result from Create is skipped.
            ClanCardDonationData.eType _type = (ClanCardDonationData.eType)_iter.ID;
            switch(_type)
            {
                case ClanCardDonationData.eType.TimeDonation:
                    ClanCardDonationData _data_1 = ClanCardDonationData.Create(_iter, 4003);
                    if (_data_1 != null)
                        m_donationItems.Add(_data_1);
                    break;
                case ClanCardDonationData.eType.EssenceDonation:
                    ClanCardDonationData _data_2 = ClanCardDonationData.Create(_iter, 4005);
                    if (_data_2 != null)
                        m_donationItems.Add(_data_2);
                    break;
                case ClanCardDonationData.eType.ItemDonation:
                    // Item donation uses the card's DefaultItem as the donated item.
                    int _enhanceItem = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(_data.tid).DefaultItem;
                    ClanCardDonationData _data_3 = ClanCardDonationData.Create(_iter, _enhanceItem);
                    if (_data_3 != null)
                        m_donationItems.Add(_data_3);
                    break;
                case ClanCardDonationData.eType.SkillDonation:
                    // Skill donation adds up to three entries, one for each of the card's skills.
                    ClanCardDonationData _data_4 = ClanCardDonationData.Create(_iter, _data.skill1_tid);
                    if (_data_4 != null)
                        m_donationItems.Add(_data_4);
                    ClanCardDonationData _data_5 = ClanCardDonationData.Create(_iter, _data.skill2_tid);
                    if (_data_5 != null)
                        m_donationItems.Add(_data_5);
                    ClanCardDonationData _data_6 = ClanCardDonationData.Create(_iter, _data.skill3_tid);
                    if (_data_6 != null)
                        m_donationItems.Add(_data_6);
                    break;
                case ClanCardDonationData.eType.SoulDonation:
                    eUnion _union = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(_data.tid).GetUnionType();
                    // Soul donation lists hero cards of the same union, sorted by piece_cnt from
                    // most to fewest, and skips cards with no pieces.
                    var _candidates = SoulzData.GetCards(CardCategory.Hero).FindAll(x => TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(x.tid).GetUnionType() == _union);
                    _candidates.Sort((l, r) => { return r.piece_cnt.CompareTo(l.piece_cnt); });
                    foreach (var item in _candidates.Iter())
                    {
                        if (item.piece_cnt <= 0)
                            continue;
                        ClanCardDonationData _data_7 = ClanCardDonationData.Create(_iter, item.tid);
                        if (_data_7 != null)
                            m_donationItems.Add(_data_7);
                    }
                    break;
            }
        }

        
        // The remaining capacity is the grade's DonationMax minus what was already donated. With a
        // max of 500 and 200 already donated, this shows "0/300".
        var _li = TBL.Container<TBL.ClanTable.DonationLimitManager, TBL.ClanTable.DonationLimit, int>.GetData(SoulzData.mainData.t_user.user_grade);
        m_info_Exp.text = string.Format("{0}/{1}", 0, _li.DonationMax - SoulzData.mainData.t_user.clan_card_donation);
        UpdateDonationInfo();
    }
    /// <summary>
    /// Rows past the end of the list are hidden. The callbacks are reassigned on every fill because
    /// the scroller reuses row objects.
    /// </summary>
    private void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (_Go == null)
            return;
        if(m_donationItems.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }
        _Go.SetActive(true);
        var _cell = _Go.GetComponent<UICell_ClanDonation>();
        _cell.SetData(m_donationItems[_dataIndex]);
        _cell.m_PlusEvent = OnItem_Plus;
        _cell.m_MinusEvent = OnItem_Minus;
    }
    /// <summary>
    /// Rejects the step if one more unit's ExpValue would push the pending total past the grade
    /// limit. For example, with a max of 500, 200 already donated, 250 pending and an item worth
    /// 60, the total is 510, which is over 500, so a message is shown and the count stays
    /// unchanged.
    /// </summary>
    void OnItem_Plus(ClanCardDonationData _data)
    {
        // The match is by reference, so this returns the same object the row holds.
        var _obj = m_donationItems.Find(x => x == _data);

        int _clanPoint = 0;
        int _donationPoint = 0;
        int _rewardGold = 0;
        int _expValue = 0;

        var _li = TBL.Container<TBL.ClanTable.DonationLimitManager, TBL.ClanTable.DonationLimit, int>.GetData(SoulzData.mainData.t_user.user_grade);
        GetAllDonation(out _clanPoint, out _donationPoint, out _rewardGold, out _expValue);
        _expValue += _obj.m_tbl.ExpValue;

        if (_expValue + SoulzData.mainData.t_user.clan_card_donation > _li.DonationMax)
        {
            UIManager.Instance.LogSystemMsg(1100004124);
        }
        else
        {
            _obj.m_donationCount++;
            m_info_scroller.RefreshActiveCellViews();
        }
        UpdateDonationInfo();
    }
    void OnItem_Minus(ClanCardDonationData _data)
    {
        var _obj = m_donationItems.Find(x => x == _data);
        // No lower bound is checked here; UICell_ClanDonation.OnClick_Minus refuses to go below
        // zero before raising this.
        _obj.m_donationCount--;
        m_info_scroller.RefreshActiveCellViews();
        UpdateDonationInfo();
    }
    void UpdateDonationInfo()
    {
        int _clanPoint = 0;
        int _donationPoint = 0;
        int _rewardGold = 0;
        int _expValue = 0;

        var _li = TBL.Container<TBL.ClanTable.DonationLimitManager, TBL.ClanTable.DonationLimit, int>.GetData(SoulzData.mainData.t_user.user_grade);

        GetAllDonation(out _clanPoint, out _donationPoint, out _rewardGold, out _expValue);

        m_info_Gold.text = UIUtil.ToPriceString(_rewardGold);
        m_info_ClanPoint.text = UIUtil.ToPriceString(_clanPoint);
        m_info_DonationPoint.text = UIUtil.ToPriceString(_donationPoint);
        m_info_Exp.text = string.Format("{0}/{1}", _expValue, _li.DonationMax - SoulzData.mainData.t_user.clan_card_donation);
    }
    /// <summary>
    /// Each total is the table value multiplied by the pending count, summed over every entry.
    /// </summary>
    void GetAllDonation(out int ClanPoint, out int DonationPoint, out int RewardGold, out int ExpValue)
    {
        ClanPoint = 0;
        DonationPoint = 0;
        RewardGold = 0;
        ExpValue = 0;
        foreach (var _iter in m_donationItems.Iter())
        {
            ClanPoint += _iter.m_tbl.ClanPoint * _iter.m_donationCount;
            DonationPoint += _iter.m_tbl.DonationPoint * _iter.m_donationCount;
            RewardGold += _iter.m_tbl.RewardGold * _iter.m_donationCount;
            ExpValue += _iter.m_tbl.ExpValue * _iter.m_donationCount;
        }
    }
    /// <summary>
    /// Fills entries greedily in list order, giving each item as many units as fit in the remaining
    /// capacity and under its m_maxCount.
    /// </summary>
    void OnClick_AutoList()
    {
        int _clanPoint = 0;
        int _donationPoint = 0;
        int _rewardGold = 0;
        int _expValue = 0;
        var _li = TBL.Container<TBL.ClanTable.DonationLimitManager, TBL.ClanTable.DonationLimit, int>.GetData(SoulzData.mainData.t_user.user_grade);
        GetAllDonation(out _clanPoint, out _donationPoint, out _rewardGold, out _expValue);
        // The already-donated amount is added so that the checks below compare directly with
        // DonationMax.
        _expValue += SoulzData.mainData.t_user.clan_card_donation;
        if (_li.DonationMax <= _expValue)
            return;

        foreach (var _iter in m_donationItems.Iter())
        {
            if(_li.DonationMax <= _expValue)
                break;
            int _remain = _li.DonationMax - _expValue;

            // This is the item's headroom; items already at their maximum are skipped.
            int _maxCnt = _iter.m_maxCount - _iter.m_donationCount;
            if (_maxCnt <= 0)
                continue;
            // Items worth more than the remaining capacity are skipped, while later, cheaper items
            // can still fit.
            if(_remain >= _iter.m_tbl.ExpValue)
            {
                // For example, with 130 remaining, an ExpValue of 50 and a headroom of 5, this
                // computes 130/50=2 and min(2,5)=2. Two units are added, leaving 30.
                int _wannaCount = _remain / _iter.m_tbl.ExpValue;
                int _realcount = Mathf.Min(_wannaCount, _maxCnt);
                _iter.m_donationCount += _realcount;
                _expValue += _iter.m_tbl.ExpValue * _realcount;
            }            
        }
        
        m_info_scroller.RefreshActiveCellViews();
        UpdateDonationInfo();
    }
    private void OnClick_ClearList()
    {
        foreach (var _iter in m_donationItems.Iter())
        {
            _iter.m_donationCount = 0;
        }
        m_info_scroller.RefreshActiveCellViews();
        UpdateDonationInfo();
    }
    /// <summary>
    /// Builds one request per entry with a positive count, using m_subTid as the tid and the table
    /// row ID as donation_id. Nothing is sent if every count is zero.
    /// </summary>
    void OnClick_Ok()
    {
        List<Net.CardDonationData> _sendData = new List<Net.CardDonationData>();
        foreach (var _iter in m_donationItems.Iter())
        {
            if (_iter.m_donationCount <= 0)
                continue;
            Net.CardDonationData _sendCell = new Net.CardDonationData();
            _sendCell.cnt = _iter.m_donationCount;
            _sendCell.tid = _iter.m_subTid;
            _sendCell.donation_id = _iter.m_tbl.ID;
            _sendData.Add(_sendCell);
        }
        if(_sendData.Count > 0)
            Net.Instance.ClanCardDonation(_sendData, m_data.serial, DonationComplate);
    }
    /// <summary>
    /// Runs as the server callback. It adds count times ExpValue to the local card exp, lets each
    /// donated entry update itself, refreshes the clan card list and plays an effect on the tier
    /// icon.
    /// </summary>
    void DonationComplate()
    {
        foreach (var _iter in m_donationItems.Iter())
        {
            if (_iter.m_donationCount <= 0)
                continue;
            m_data.exp += _iter.m_donationCount * _iter.m_tbl.ExpValue;
            _iter.DonationComplate();
        }
        UIManager.Instance.GetUI_N<UIClanPanel>().ClanCardsRefash();
        m_info_scroller.RefreshActiveCellViews();

        var _fireFx = SingletonDestroy<EffectInstance>.Instance.FireLocal(938, m_tier.transform, Vector3.zero, false);
        // The effect is kept here so that OnEnable can destroy it later.
        m_effectList.Add(_fireFx);
    }
    /// <summary>
    /// Each re-enable clears the effects left from earlier donations.
    /// </summary>
    void OnEnable()
    {
        foreach (var _iter in m_effectList)
        {
            if (_iter != null)
                Destroy(_iter);
        }
        m_effectList.Clear();
    }

    public UISoulzButton GetRootButtonArea()
    {
        return m_rootButtonArea;
    }
}

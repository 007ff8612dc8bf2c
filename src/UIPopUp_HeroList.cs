/*
 * Shows the player's hero cards in a scrolling grid, in one of two modes: a training list or a
 * collection list. ShowUI reads its seven positional parameters into fields. ShowUI_PostProcess
 * then applies the default sort and calls UpdateUI. UpdateUI rebuilds m_scrollDataList from player
 * data, filtered by the faction tab and sorted, reloads the scroller and rebuilds the m_naviQueue
 * ring. Cell clicks open detail popups whose left/right buttons walk that ring and update
 * m_lastSelectTid, which also drives cell highlighting. Tab and sort state is kept per mode in
 * separate fields chosen by m_GridType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using TBL;
using TBL.DataTable;
using UnityEngine;
using UnityEngine.UI;
using static Net;

// 캐릭터 수집 UI
public class UIPopUp_HeroList : UIPopupBase
{
    /// <summary>
    /// Selects the cell template, the list merge and the navigation rules; every mode-dependent
    /// branch in this class tests only these two values.
    /// </summary>
    public enum eGridType : int
    {
        HeroTrainList = 0,
        HeroCollectionList,
    }

    /// <summary>
    /// Hides the base class's eResult. Close comes from the close button and from the
    /// Train/TrainAll results; Exit comes from the escape key and both title-bar buttons.
    /// </summary>
    public new enum eResult : int
    {
        Close = 0,
        Exit,
    }

    /// <summary>
    /// Receives the result after the popup has already hidden itself, see HideProcess.
    /// </summary>
    public delegate void OnResult_Delegate(eResult _result);

    /// <summary>
    /// Set from the first ShowUI parameter. Until the first ShowUI it holds the enum's zero value,
    /// HeroTrainList.
    /// </summary>
    private eGridType m_GridType;
    /// <summary>
    /// Read only by ShowUI_PostProcess, which turns it into the stored sort for the current mode.
    /// </summary>
    private eHeroSortType m_defaultSortType;
    private bool m_isActiveTitleTopExitButton;
    private bool m_isActiveTitleTopBackButton = false;

    /// <summary>
    /// Faction tab remembered separately per mode. None means nothing chosen yet, and GetUnionTab
    /// reads it as All.
    /// </summary>
    private eUnion m_unionTab_Train = eUnion.None;
    private eUnion m_unionTab_Collection = eUnion.None;

    /// <summary>
    /// Sort type per mode. Each keeps the enum's default until SetSortUI writes it.
    /// </summary>
    private eHeroSortType m_sortType_Train;
    private eHeroSortType m_sortType_Collection;

    private SoulzScrollerController m_scroller = null;

    /// <summary>
    /// tid of the selected card, reset to 0 on every ShowUI. It highlights the matching cell and
    /// sets where the navigation ring starts after each rebuild.
    /// </summary>
    private int m_lastSelectTid = 0;

    /// <summary>
    /// Replaced with a new instance on every list rebuild, so its cursor is restored from
    /// m_lastSelectTid each time.
    /// </summary>
    private CircularQueue<HeroCardDataWrapper> m_naviQueue = new CircularQueue<HeroCardDataWrapper>(); //좌우로 이동을 위한 것... NextData(), PrevData()가 여기서 나옵니다.
    private bool m_isActiveCloseButton = true;

    /// <summary>
    /// Indexed directly by the scroller's data index in both cell-view callbacks, so its order is
    /// the on-screen order.
    /// </summary>
    [SerializeField]
    private List<HeroCardDataWrapper> m_scrollDataList = new List<HeroCardDataWrapper>(); //이놈들이 뿌려질때 사용되는 것들

    // cell size definition
    private const int CELL_SIZE = 120;

    // cell classes
    private UICell_HeroTrain mCellOrigin_Train = null;
    /// <summary>
    /// Both templates are created hidden in InitOnce and handed to the scroller by ResetScroller
    /// according to the current mode.
    /// </summary>
    private UICell_HeroCollection mCellOrigin_Collection = null;

    // Layout members
    private UISoulzButton m_closeButton = null;

    /// <summary>
    /// May be null; HideProcess checks it before calling.
    /// </summary>
    private OnResult_Delegate m_OnResult_Event = null;
    private UIPart_HeroUnionSelector m_unionSelector = null;
    private UIPart_HeroSorting m_heroSorting = null;

    // Menu Buttons
    private GameObject m_MenuTemple;

    /// <summary>
    /// Makes InitOnce a no-op after the first run, because ShowUI calls it on every opening.
    /// </summary>
    private bool m_inited = false;
    
    /// <summary>
    /// Builds the widgets and listeners once. The scroller is first bound during this method while
    /// m_GridType still has its default, so the train template is used until a later UpdateUI
    /// rebinds it.
    /// </summary>
    public override void InitOnce()
    {
        if (m_inited)
            return;

        // cell classes
        EnhancedScroller scroller = transform.FindChild<EnhancedScroller>("MidSection/HeroSelect/HeroList");
        // The template itself is kept inactive so it never shows as a cell; SetCellView_* activate
        // each cell they fill.
        mCellOrigin_Train = SoulzFactory.Instance.CreateUI<UICell_HeroTrain>(transform);
        mCellOrigin_Train.InitOnce();
        mCellOrigin_Train.gameObject.SetActive(false);

        mCellOrigin_Collection = SoulzFactory.Instance.CreateUI<UICell_HeroCollection>(transform);
        mCellOrigin_Collection.InitOnce();
        mCellOrigin_Collection.gameObject.SetActive(false);

        // scroller
        m_scroller = scroller.gameObject.AddComponent<SoulzScrollerController>();

        // On the first call this binds the train template, since ShowUI has not yet read the grid
        // type.
        ResetScroller();

        // title
        var titleTop = CreateTitleTop();
        // Both EXIT and BACK go to OnClick_Exit, so either one reports eResult.Exit.
        titleTop.InitOnce(
            new System.Action(OnClick_Exit), // EXIT
            new System.Action(OnClick_Exit), // BACK
            base.PopUp_SoulCashPanel, // CASH SHOP
            PopUp_HelpPanel, // HELP
            null); // HOWTO

        // union tab
        m_unionSelector = SoulzFactory.Instance.Create_UIPart_HeroUnionSelector(
            transform.FindChild<Transform>("MidSection/HeroSelect/UIPart_HeroUnionSelector"));
        // Tab clicks store the tab for the current mode and rebuild the list.
        m_unionSelector.InitOnce(OnClick_UnionTab);

        // sort buttons
        m_heroSorting = SoulzFactory.Instance.Create_UIPart_HeroSorting(
            transform.FindChild<Transform>("MidSection/UIPart_HeroSorting"));
        m_heroSorting.InitOnce(OnClick_HeroSortButton);

        // close button
        m_closeButton = transform.FindChild<UISoulzButton>("MidSection/Close_button/btn_Area");
        // Same button object as m_closeButton; UpdateUI shows or hides it according to
        // m_isActiveCloseButton.
        transform.FindChild<UISoulzButton>("MidSection/Close_button/btn_Area").onClick.AddListener(OnClick_Close);

        // Temple button
        m_MenuTemple = transform.Find("Temple_button").gameObject;
        transform.FindChild<UISoulzButton>("Temple_button/btnArea").onClick.AddListener(OnClick_Menu_Temple);

        // Registers the temple button's marker with the lobby arrow system under the temple ID.
        LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.temple, transform.FindChild<Transform>("Temple_button/ArrowMarker").gameObject));

        m_inited = true;
    }

    void OnClick_Menu_Temple()
    {
        // The temple button is visible only in train mode, see ShowUI.
        LobbyController.Instance.Shortcut(LobbyMenu.Temple);
    }

    /// <summary>
    /// Returns the current mode's tab. For example, a first collection opening with
    /// m_unionTab_Collection still None yields All, so every faction is listed.
    /// </summary>
    private eUnion GetUnionTab()
    {
        eUnion retVal = eUnion.None;

        if (m_GridType == eGridType.HeroTrainList)
            retVal = m_unionTab_Train;
        else if (m_GridType == eGridType.HeroCollectionList)
            retVal = m_unionTab_Collection;

        if (retVal == eUnion.None)
            retVal = eUnion.All;

        return retVal;
    }

    /// <summary>
    /// Writes only the current mode's field, so it must run after m_GridType has been set.
    /// </summary>
    private void SetUnionTab(eUnion _union)
    {
        if (m_GridType == eGridType.HeroTrainList)
            m_unionTab_Train = _union;
        else if (m_GridType == eGridType.HeroCollectionList)
            m_unionTab_Collection = _union;
    }

    /// <summary>
    /// The argument order here must match the order ShowUI unboxes them.
    /// </summary>
    public static void ShowUIHelper(eGridType _gridType, eHeroSortType _defaultSortType, eUnion _selectUnion,
        bool _isActiveCloseBtn, bool _isActiveTitleTopExitBtn, bool _isActiveTitleTopBackBtn,
        OnResult_Delegate _OnClose_Event)
    {
        UIManager.Instance.ShowUI<UIPopUp_HeroList>(_gridType, _defaultSortType, _selectUnion,
            _isActiveCloseBtn, _isActiveTitleTopExitBtn, _isActiveTitleTopBackBtn, _OnClose_Event);
    }

    /// <summary>
    /// Rebinds the template and cell callback for the current mode with a count of 0; UpdateUI sets
    /// the real count once the list is built.
    /// </summary>
    private void ResetScroller()
    {
        if (m_GridType == eGridType.HeroTrainList)
        {
            m_scroller.Set(0, CELL_SIZE, mCellOrigin_Train.gameObject, SetCellView_Train);
        }
        else if (m_GridType == eGridType.HeroCollectionList)
        {
            m_scroller.Set(0, CELL_SIZE, mCellOrigin_Collection.gameObject, SetCellView_Collection);
        }

        m_scroller.SetCount(0);
    }

    /// <summary>
    /// Parameters are read by position with unboxing casts, so a missing argument throws
    /// IndexOutOfRangeException and a wrong type throws InvalidCastException. The base ShowUI runs
    /// before they are read.
    /// </summary>
    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);

        int index = 0;
        m_GridType = (eGridType)_params[index++];
        m_defaultSortType = (eHeroSortType)_params[index++];
        eUnion union = (eUnion)_params[index++];
        m_isActiveCloseButton = (bool)_params[index++];
        m_isActiveTitleTopExitButton = (bool)_params[index++];
        m_isActiveTitleTopBackButton = (bool)_params[index++];
        m_OnResult_Event = (OnResult_Delegate)_params[index++];
        // A fresh opening starts with no selection, so the ring cursor falls back to index 0.
        m_lastSelectTid = 0;

        // Passing None keeps whatever tab this mode had on its previous opening.
        if (union != eUnion.None)
            SetUnionTab(union);

        // The temple shortcut appears only in train mode.
        m_MenuTemple.SetActive(m_GridType == eGridType.HeroTrainList);
        m_unionSelector.ResetTutorialButton();
    }

    public override void ShowUI_PostProcess()
    {
        LobbyController.Instance.HideLobbyDefaultPanel();

        eUnion cur_union = GetUnionTab();
        eHeroSortType def_sort = m_defaultSortType;
        // Each case passes a neighbouring type, not the requested one, because SetSortUI runs its
        // argument through UIPart_HeroSorting.ToggleSortType before storing it. A value not listed
        // leaves the stored sort unchanged.
        switch (def_sort)
        {
            case eHeroSortType.HeroPieces_Ascending:
                SetSortUI(eHeroSortType.HeroPieces_Descending, eHeroSortButton.HeroPieces);
                break;
            case eHeroSortType.HeroPieces_Descending:
                SetSortUI(eHeroSortType.HeroPieces_Ascending, eHeroSortButton.HeroPieces);
                break;
            case eHeroSortType.HeroTier_Ascending:
                SetSortUI(eHeroSortType.HeroTier_Descending, eHeroSortButton.HeroTier);
                break;
            case eHeroSortType.HeroTier_Descending:
                SetSortUI(eHeroSortType.HeroTier_Ascending, eHeroSortButton.HeroTier);
                break;
            case eHeroSortType.JobClass_Archer:
                SetSortUI(eHeroSortType.JobClass_Spear, eHeroSortButton.JobClass);
                break;
            case eHeroSortType.JobClass_Rider:
                SetSortUI(eHeroSortType.JobClass_Archer, eHeroSortButton.JobClass);
                break;
            case eHeroSortType.JobClass_Spear:
                SetSortUI(eHeroSortType.JobClass_Rider, eHeroSortButton.JobClass);
                break;
        }

        // The list must exist before the shortcut lookup below, because that lookup searches
        // m_scrollDataList.
        UpdateUI();

        bool need_stop_refresh = false;
        if (m_GridType == eGridType.HeroCollectionList)
        {
            // If a collection tutorial starts, managed refreshes are turned off and the train
            // shortcut below is skipped.
            need_stop_refresh = TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyHeroCollection);
            if (need_stop_refresh)
                TutorialManager.Instance.m_managedRefresh_Enable = false;
        }

        // 훈련소 바로가기 처리
        if (!need_stop_refresh && LobbyController.Instance.shortcutProcesserTrain.IsPlaying())
        {
            // tid of the card that the pending train shortcut wants shown.
            int shortcutCardTid = LobbyController.Instance.shortcutProcesserTrain.GetPopupCardTid();
            Card cardData = CardManager.GetData(shortcutCardTid);

            // union 정하기
            if (cardData != null)
            {
                // Switches to the card's faction tab and rebuilds, so the card is in
                // m_scrollDataList before it is searched for.
                cur_union = (eUnion)cardData.HeroCategory;
                SetUnionTab(cur_union);
                UpdateUI();

                // 해당 tid 포커스
                HeroCardDataWrapper wrapper = m_scrollDataList.Find(it => (it.tid == shortcutCardTid));
                // Null when the card is not in the rebuilt list; in that case nothing is focused.
                if (wrapper != null)
                {
                    // 포커스
                    OnClick_Cell_TrainInfo(wrapper.m_data);
                }
            }
        }

        // Runs even when the tutorial blocked the shortcut, so a pending shortcut does not carry
        // over to the next opening.
        if (LobbyController.Instance.shortcutProcesserTrain.IsPlaying())
        {
            LobbyController.Instance.shortcutProcesserTrain.Stop();
        }
    }

    /// <summary>
    /// While a tutorial is playing with managed refresh disabled, the list is left untouched.
    /// </summary>
    public override void ManagedRefresh()
    {
        if (TutorialManager.Instance.IsPlaying() && TutorialManager.Instance.m_managedRefresh_Enable == false)
            return;

        UpdateUI();
    }

    /// <summary>
    /// Full rebuild: rebind the scroller with a count of 0, set close-button visibility, then
    /// rebuild the data for the current tab.
    /// </summary>
    public void UpdateUI()
    {
        ResetScroller();

        if (m_isActiveCloseButton)
        {
            m_closeButton.gameObject.SetActive(true);
        }
        else
        {
            m_closeButton.gameObject.SetActive(false);
        }

        eUnion cur_union = GetUnionTab();
        ChangeUnionTab(cur_union);
    }

    /// <summary>
    /// Builds up to three groups: cards that can be activated, cards already activated, and
    /// (collection mode only) every other hero in the card table. Each group is sorted on its own
    /// and then appended in that order.
    /// </summary>
    public void ChangeUnionTab(eUnion _currentUnionTab)
    {
        m_unionSelector.SetLayout(_currentUnionTab);

        // Fallback used only if m_GridType matches neither mode.
        eHeroSortType sorting = eHeroSortType.HeroTier_Ascending;
        if (m_GridType == eGridType.HeroTrainList)
        {
            sorting = m_sortType_Train;
        }
        else if (m_GridType == eGridType.HeroCollectionList)
        {
            sorting = m_sortType_Collection;
        }

        /////////////////
        // Total List
        var canActLis = SoulzData.CanActivateHeroList();
        // Table lookups that return null are skipped; the remaining cards are filtered by tab,
        // where All passes every faction.
        List<HeroCardDataWrapper> canActList = new List<HeroCardDataWrapper>();
        foreach (var canAct in canActLis)
        {
            var cardData = CardManager.GetData(canAct.tid);
            if (cardData == null)
                continue;
            if (_currentUnionTab == eUnion.All || cardData.HeroCategory == (int)_currentUnionTab)
            {
                HeroCardDataWrapper wrapper = new HeroCardDataWrapper();
                wrapper.tid = canAct.tid;
                wrapper.m_data = SoulzData.FindCardFromMyCollection(canAct.tid);
                canActList.Add(wrapper);
            }
        }
        /////////////////

        // Activated List
        var activatedList = SoulzData.GetActivatedUnionCards(_currentUnionTab);
        // The tab is passed to GetActivatedUnionCards, so no tab filter is applied here.
        List<HeroCardDataWrapper> activatedDataList = new List<HeroCardDataWrapper>();
        foreach (var act in activatedList.Iter())
        {
            HeroCardDataWrapper wrapper = new HeroCardDataWrapper();
            wrapper.tid = act.tid;
            wrapper.m_data = act;

            activatedDataList.Add(wrapper);
        }

        /////////////////
        // Diff List
        List<HeroCardDataWrapper> diffList = new List<HeroCardDataWrapper>();

        if (m_GridType == eGridType.HeroCollectionList)
        {
            // ToDictionary throws ArgumentException if two activated cards share a tid.
            var activatedListToMap = activatedList.ToDictionary(item => { return item.tid; });
            // 보유한 캐릭터와 보유 가능한 캐릭터 리스트를 해쉬셋으로 만든다.
            HashSet<int> canActivateListToSet = new HashSet<int>();
            canActLis.ForEach(it =>
            {
                canActivateListToSet.Add(it.tid);
            });

            // Every hero in the card table; the checks below drop those already shown in the first
            // two groups.
            var cardList = CardManager.list.FindAll(item => { return DefineValue.IsHero(item.ID); });
            foreach (var card in cardList)
            {
                if (activatedListToMap.ContainsKey(card.ID))
                    continue;

                // Same faction filter as the activatable list above: the All tab takes every faction.
                if (_currentUnionTab != eUnion.All && card.HeroCategory != (int)_currentUnionTab)
                    continue;

                // 콜렉션에서 보유 가능한 캐릭터가 한번 더 나오지 않도록 제외.
                if (canActivateListToSet.Contains(card.ID))
                    continue;

                HeroCardDataWrapper wrapper = new HeroCardDataWrapper();
                wrapper.tid = card.ID;
                wrapper.m_data = SoulzData.FindCardFromMyCollection(card.ID);
                diffList.Add(wrapper);
            }
        }
        /////////////////

        // merge
        m_scrollDataList.Clear();
        // Because each group is sorted separately, groups never mix. For example, an activatable
        // hero always comes before an activated one, whatever the sort key.
        if (m_GridType == eGridType.HeroTrainList)
        {
            m_TitleTopPanel.SetData(eTitleMenuID.TrainHeroList, m_isActiveTitleTopExitButton, m_isActiveTitleTopBackButton);
            
            m_scrollDataList.AddRange(GameUtil.SortHeroCardData(sorting, canActList));
            m_scrollDataList.AddRange(GameUtil.SortHeroCardData(sorting, activatedDataList));
        }
        else if (m_GridType == eGridType.HeroCollectionList)
        {
            m_TitleTopPanel.SetData(eTitleMenuID.HeroCollection, m_isActiveTitleTopExitButton, m_isActiveTitleTopBackButton);
            m_scrollDataList.AddRange(GameUtil.SortHeroCardData(sorting, canActList));
            m_scrollDataList.AddRange(GameUtil.SortHeroCardData(sorting, activatedDataList));
            m_scrollDataList.AddRange(GameUtil.SortHeroCardData(sorting, diffList));
        }

        // 리스트 리로드
        m_scroller.SetCount(m_scrollDataList.Count);

        // Setup Navigation Data
        if (m_GridType == eGridType.HeroCollectionList)
        {
            // Collection navigation covers every listed entry.
            m_naviQueue = new CircularQueue<HeroCardDataWrapper>(m_scrollDataList);
        }
        else if (m_GridType == eGridType.HeroTrainList)
        {
            // Train navigation skips entries for which GameUtil.CanActivateHero is true. Entries
            // with null m_data are kept.
            var trainList = new List<HeroCardDataWrapper>();
            foreach (var item in m_scrollDataList)
            {
                var cardData = item.m_data;
                if (cardData != null && GameUtil.CanActivateHero(cardData.uid, cardData.tid))
                {
                    continue;
                }

                trainList.Add(item);
            }
            m_naviQueue = new CircularQueue<HeroCardDataWrapper>(trainList);
        }

        // Restores the cursor to the last selected card, or to the first entry if that card is
        // gone.
        int idx = m_naviQueue.FindIndex(it => it.tid == m_lastSelectTid);
        if (idx < 0)
            idx = 0;
        m_naviQueue.SetCurrentIndex(idx);
    }

    /// <summary>
    /// Moves the entry with the given tid to a target index. It does nothing if the index is past
    /// the end or the tid is absent. For example, with Count 5, index 4 proceeds and index 5
    /// returns. Here the ring is built from the whole list in both modes.
    /// </summary>
    public void RelocationHeroList(int _card_tid, int _array_index)
    {
        if (m_scrollDataList.Count < _array_index + 1)
            return;
        
        int buyAllIdx = m_scrollDataList.FindIndex((item) => item.tid == _card_tid);
        if (buyAllIdx < 0)
            return;

        HeroCardDataWrapper cardWrraper = m_scrollDataList[buyAllIdx];

        // The index counts positions after removal. For example, moving A to 2 in [A,B,C] gives
        // [B,C] and then [B,C,A].
        m_scrollDataList.RemoveAt(buyAllIdx);
        m_scrollDataList.Insert(_array_index, cardWrraper);

        // Dropping to 0 before setting the full count forces the scroller to reload every cell.
        m_scroller.SetCount(0);
        m_scroller.SetCount(m_scrollDataList.Count);

        m_naviQueue = new CircularQueue<HeroCardDataWrapper>(m_scrollDataList);

        int idx = m_naviQueue.FindIndex(it => it.tid == m_lastSelectTid);
        if (idx < 0)
            idx = 0;
        m_naviQueue.SetCurrentIndex(idx);
    }

    /// <summary>
    /// Stores the tab for the current mode, then rebuilds everything.
    /// </summary>
    private void OnClick_UnionTab(eUnion _union_tab)
    {
        if (m_GridType == eGridType.HeroTrainList)
            m_unionTab_Train = _union_tab;
        else if (m_GridType == eGridType.HeroCollectionList)
            m_unionTab_Collection = _union_tab;

        UpdateUI();
    }

    /// <summary>
    /// Toggles from the current mode's stored sort, then rebuilds the list with the result.
    /// </summary>
    private void OnClick_HeroSortButton(eHeroSortButton _sort_btn)
    {
        if (m_GridType == eGridType.HeroTrainList)
            SetSortUI(m_sortType_Train, _sort_btn);
        else if (m_GridType == eGridType.HeroCollectionList)
            SetSortUI(m_sortType_Collection, _sort_btn);

        UpdateUI();
    }

    /// <summary>
    /// Stores the toggled sort for the current mode and updates the sort buttons to match.
    /// </summary>
    private void SetSortUI(eHeroSortType _sort_type, eHeroSortButton _sort_btn)
    {
        eHeroSortType after_sort_type = UIPart_HeroSorting.ToggleSortType(_sort_type, _sort_btn);
        if (m_GridType == eGridType.HeroTrainList)
            m_sortType_Train = after_sort_type;
        else if (m_GridType == eGridType.HeroCollectionList)
            m_sortType_Collection = after_sort_type;

        m_heroSorting.SetLayout(after_sort_type, _sort_btn);
    }

    /// <summary>
    /// Clears the hero collection notification before the base hide runs.
    /// </summary>
    public override void HideUI()
    {
        NotifyManager.Instance.RemoveNotify(eNotifyType.HeroCollection);
        base.HideUI();
    }

    // Cell View
    private void SetCellView_Train(GameObject _Go, int _dataIndex)
    {
        // The cell is activated and renamed even if the index is past the list; in that case its
        // old content stays.
        if (_Go == null)
            return;

        _Go.SetActive(true);

        // Each cell is named after its data index.
        _Go.name = _dataIndex.ToString();

        if (m_scrollDataList.Count > _dataIndex)
        {
            CardData card_data = m_scrollDataList[_dataIndex].m_data;

            var cellUI_Com = _Go.GetComponent<UICell_HeroTrain>();
            cellUI_Com.SetData(card_data, OnClick_Cell_Train, OnClick_Cell_TierUp, OnClick_Cell_TrainInfo, OnClick_Cell_Activate);
            cellUI_Com.SetSelect(m_lastSelectTid == card_data.tid);
        }
    }

    private void SetCellView_Collection(GameObject _Go, int _dataIndex)
    {
        if (_Go == null)
            return;

        _Go.SetActive(true);

        _Go.name = _dataIndex.ToString();
        if (m_scrollDataList.Count > _dataIndex)
        {
            CardData card_data = m_scrollDataList[_dataIndex].m_data;

            // Stays 0 when the player owns no copy of this card.
            ulong card_uid = 0L;
            if (card_data != null)
                card_uid = card_data.uid;
            int card_tid = m_scrollDataList[_dataIndex].tid;

            var cellUI_Com = _Go.GetComponent<UICell_HeroCollection>();

            // Activated cards get no activate callback, so their activate action is left without a
            // handler.
            if (GameUtil.IsActivateCard(card_uid, card_tid))
            {
                cellUI_Com.SetData(card_tid, card_data, OnClick_Cell_Collection_Info, null);
            }
            else
            {
                cellUI_Com.SetData(card_tid, card_data, OnClick_Cell_Collection_Info, OnClick_Cell_Activate);
            }

            cellUI_Com.SetSelect(m_lastSelectTid == card_tid);
        }
    }

    /// <summary>
    /// Selects and highlights the card, then starts training it if the train panel can be found.
    /// </summary>
    private void OnClick_Cell_Train(CardData _card_data)
    {
        m_lastSelectTid = _card_data.tid;
        m_scroller.RefreshActiveCellViews();

        UITrainPanel_new train_panel = UIManager.Instance.GetUI_N<UITrainPanel_new>();
        if (train_panel != null)
            train_panel.ReqTrainStart(_card_data);
    }

    /// <summary>
    /// The list is hidden while the tier-up result popup is open, and shown again when that popup's
    /// close callback runs.
    /// </summary>
    private void OnClick_Cell_TierUp(CardData _card_data)
    {
        Net.Instance.ReqTierUp(_card_data, 
            (_success, _cardData) =>
            {
                if (_success == true)
                {
                    this.gameObject.SetActive(false);
                    UIPopUp_TierUpResult.ShowUIHelper(_cardData,
                        () =>
                        {
                            this.gameObject.SetActive(true);
                        });
                }
            });
    }

    /// <summary>
    /// The info popup opens only for cards with tier above 0; for any card the click still selects
    /// it and moves the ring cursor. The left/right lambdas read the m_naviQueue field on each
    /// press, so they use whichever ring is current at that moment.
    /// </summary>
    private void OnClick_Cell_TrainInfo(CardData _card_data)
    {
        //naviQueue는 이미 세팅된 값을 이용하기에 조사는 따로 하지 않습니다.
        UIPopUp_TrainInfo.NaviCallback callbackSet = new UIPopUp_TrainInfo.NaviCallback();
        callbackSet.onClickLeft = __panel =>
        {
            // Prev/Next move the ring's cursor; the new card becomes the selection and is loaded
            // into the same popup.
            var wrap = m_naviQueue.Prev();
            if (wrap != null)
            {
                m_lastSelectTid = wrap.tid;
                __panel.ReloadUI(wrap.tid, wrap.m_data);
            }
        };
        callbackSet.onClickRight = __panel =>
        {
            var wrap = m_naviQueue.Next();
            if (wrap != null)
            {
                m_lastSelectTid = wrap.tid;
                __panel.ReloadUI(wrap.tid, wrap.m_data);
            }
        };

        if (_card_data.tier > 0)
        {
            UIPopUp_TrainInfo.ShowUIHelper(_card_data.tid, _card_data, OnResult_UIPopUp_TrainInfo, callbackSet);
        }

        //현재 인덱스 맞추기.
        m_lastSelectTid = _card_data.tid;

        // The cursor is aligned with the clicked card so that the first left/right press moves
        // away from it.
        int idx = m_naviQueue.FindIndex(it => it.tid == m_lastSelectTid);
        if (idx < 0)
            idx = 0;
        m_naviQueue.SetCurrentIndex(idx);
        m_scroller.RefreshActiveCellViews();
    }

    /// <summary>
    /// Handles the train info popup's result using the card it reports.
    /// </summary>
    private void OnResult_UIPopUp_TrainInfo(UIPopUp_TrainInfo.eResult _ret, int _card_tid, CardData _card_data)
    {
        UITrainPanel_new train_panel = UIManager.Instance.GetUI_N<UITrainPanel_new>();

        if (_ret == UIPopUp_TrainInfo.eResult.Train)
        {
            // Train hides the list even when the train panel is missing; TrainAll hides it only
            // when the panel exists.
            HideProcess(eResult.Close);
            if (train_panel != null)
                train_panel.ReqTrainStart(_card_data);
        }
        else if (_ret == UIPopUp_TrainInfo.eResult.TrainAll)
        {
            if (train_panel != null)
            {
                HideProcess(eResult.Close);
                train_panel.ReqTierUpBuyAllTrain(_card_data);
            }
        }
        else if (_ret == UIPopUp_TrainInfo.eResult.TierUp)
        {
            Net.Instance.ReqTierUp(_card_data,
                (__success, __cardData) =>
                {
                    // Unlike the cell tier-up path, this one also requires a non-null card before
                    // showing the result popup.
                    if (__success == true && __cardData != null)
                    {
                        this.gameObject.SetActive(false);
                        UIPopUp_TierUpResult.ShowUIHelper(__cardData,
                            () =>
                            {
                                this.gameObject.SetActive(true);
                            });
                    }
                });
        }
        else if (_ret == UIPopUp_TrainInfo.eResult.ActivateHero)
        {
            // Activation sends the same ReqTierUp request as a tier-up, but shows the new-hero
            // popup, which can lead on to card info.
            Net.Instance.ReqTierUp(_card_data,
                (__success, __card_data) =>
                {
                    if (__success == true)
                    {
                        UIPopUp_NewHero.ShowUIHelper(__card_data.uid,
                            (__ret) =>
                            {
                                if (__ret == UIPopUp_NewHero.eResult.ShowMoreInfo)
                                {
                                    UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.UIPopUp_NewHero, __card_data.tid, __card_data);
                                }
                            });
                    }
                });
        }
    }

    /// <summary>
    /// Always opens card info; unowned heroes are passed with a null card. Selection and the ring
    /// cursor update exactly as in the train info path.
    /// </summary>
    private void OnClick_Cell_Collection_Info(int _card_tid, CardData _card_data)
    {
        //naviQueue는 이미 세팅된 값을 이용하기에 조사는 따로 하지 않습니다.
        UIPopUp_CardInfo.NaviCallback callbackSet = new UIPopUp_CardInfo.NaviCallback();
        callbackSet.onClickLeft = __panel =>
        {
            var wrap = m_naviQueue.Prev();
            if (wrap != null)
            {
                m_lastSelectTid = wrap.tid;
                __panel.ReloadUI(wrap.tid, wrap.m_data);
            }
        };
        callbackSet.onClickRight = __panel =>
        {
            var wrap = m_naviQueue.Next();
            if (wrap != null)
            {
                m_lastSelectTid = wrap.tid;
                __panel.ReloadUI(wrap.tid, wrap.m_data);
            }
        };

        if (_card_data != null)
        {
            UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.HeroCollection, _card_tid, _card_data, callbackSet);
        }
        else
        {
            UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.HeroCollection, _card_tid, null, callbackSet);
        }

        //현재 인덱스 맞추기.
        m_lastSelectTid = _card_tid;

        int idx = m_naviQueue.FindIndex(it => it.tid == m_lastSelectTid);
        if (idx < 0)
            idx = 0;
        m_naviQueue.SetCurrentIndex(idx);
        m_scroller.RefreshActiveCellViews();
    }

    /// <summary>
    /// Refuses cards with tier above 0. A null card counts as 0 pieces. For example, 3 pieces
    /// against a cost of 10 logs the not-enough-pieces message with 3 and 10 and sends no request.
    /// </summary>
    private void OnClick_Cell_Activate(CardData _cardData)
    {
        if (_cardData != null && _cardData.tier > 0)
        {
            //이미 활성화된 캐릭터는 Activate버튼이 없어야 합니다.
            return;
        }

        int pieceCount = 0;
        if (_cardData != null)
            pieceCount = _cardData.piece_cnt;
        int activateCost = TableUtil.GetActivateHeroCost();

        if (pieceCount < activateCost)
        {
            string failStr = Util.Format(TableUtil.GetString(eStringID.NOT_ENOUGH_PIECES), pieceCount, activateCost);
            UIManager.Instance.LogSystemMsg(failStr);
            return;
        }

        Net.Instance.ReqTierUp(_cardData,
            (__success, __card_data) =>
            {
                if (__success == true)
                {
                    UIPopUp_NewHero.ShowUIHelper(__card_data.uid,
                        (__ret) =>
                        {
                            if (__ret == UIPopUp_NewHero.eResult.ShowMoreInfo)
                            {
                                UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.UIPopUp_NewHero, __card_data.tid, __card_data);
                            }
                        });
                }
            });
    }

    /// <summary>
    /// Hides first, then reports the result, so the caller's handler runs after the popup is
    /// already gone.
    /// </summary>
    private void HideProcess(eResult _result)
    {
        HideUISelf();

        if (m_OnResult_Event != null)
            m_OnResult_Event(_result);
    }

    private void OnClick_Close()
    {
        HideProcess(eResult.Close);
    }

    /// <summary>
    /// The escape key is treated like the title exit button and reports Exit.
    /// </summary>
    public override void OnEscapeKeyPress()
    {
        HideProcess(eResult.Exit);
    }

    private void OnClick_Exit()
    {
        HideProcess(eResult.Exit);
    }
}

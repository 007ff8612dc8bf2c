/*
 * Lets the player edit one deck. ShowUI looks the deck up by uid and DataReload turns its card
 * string into a working list; it also builds the collection lists, keyed by card category and by
 * faction. ReflashScroll and ReflashUI push counts and row counts into two scrollers, which call
 * back SetCellView_Deck and SetCellView_Card to draw cells. Every edit (add, remove, clear,
 * restore, auto-fill) first copies the working list into m_deckCardDatas_Prev, so Undo can swap
 * the two lists. Saving needs a full deck. Exiting compares the working list with the stored card
 * string and then saves, hides or asks the player.
 */
using System.Collections.Generic;
using TBL;
using TBL.ClientTable;
using TBL.DataTable;
using TBL.StringTable;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 덱 구성
/// </summary>
public partial class UIDeckEditorN : UIPanelBase
{
    /// <summary>
    /// Callback type stored by ShowUI and invoked from HideUI after the panel hides.
    /// </summary>
    public delegate void OnHide_Delegate();

    /// <summary>
    /// Deck record looked up in SoulzData.mainData.t_deck; its cards string is the saved state that
    /// Exit and Default compare against or reload from.
    /// </summary>
    Net.DeckData m_deckData;                        // 화면에 표현될 덱 정보

    /// <summary>
    /// Working deck being edited, kept sorted with Net.CardData.Sorter after most edits; replaced
    /// as a whole by DataReload, DefaultDeckData and SwapPrevDeckData.
    /// </summary>
    List<Net.CardData> m_deckCardDatas;             // 선택된 카드들
    /// <summary>
    /// One-level undo snapshot, refilled from the working list just before each edit;
    /// SwapPrevDeckData exchanges it with the working list.
    /// </summary>
    List<Net.CardData> m_deckCardDatas_Prev = new List<Net.CardData>();             // 선택된 카드들_이전 버전

    /// <summary>
    /// Collection lists per category; when the user has a clan, the Hero list also holds clan
    /// cards.
    /// </summary>
    Dictionary<CardCategory, List<Net.CardData>> m_collectCardDatas_Cat = new Dictionary<CardCategory, List<Net.CardData>>();   // 선택가능한 카드들 dic라인별
    /// <summary>
    /// Hero cards per faction; the Clan entry exists only when the user belongs to a clan.
    /// </summary>
    Dictionary<eUnion, List<Net.CardData>> m_collectCardDatas_Union = new Dictionary<eUnion, List<Net.CardData>>();                             // 선택가능한 카드들 dic세력별

    /// <summary>
    /// Deck scroller, created with a fixed count of DeckMaxCards slots.
    /// </summary>
    SoulzScrollerController m_scroler_Deck;                             // 우측 상단 스크롤 관리자
    /// <summary>
    /// Collection scroller; each row holds five cards, and its row count is reset in ReflashUI.
    /// </summary>
    SoulzScrollerController_Multi m_scroler_Card;                       // 하단 카드 스크롤 관리자

    #region 타이틀 바
    UISoulzButton m_tabHero;                       // 영웅 탭
    UISoulzButton m_tabMagic;                       // 주문 탭
    UISoulzButton m_tabUnit;                        // 병사 탭
    #endregion

    #region 카드 리스트 탑
    Text m_deckName;                                // 덱 이름
    Text m_deckCount;                               // 카드 수
    GameObject m_saveBtn;                           // 덱 저장 버튼
    GameObject m_autoBtn;                           // 덱 자동완성 버튼
    UISoulzButton m_saveBtnArea;                    // 덱 저장 버튼
    #endregion

    #region 덱 정보
    UIDeck_ExchangeSelected m_ExchangeSelected;     // 선택 카드
    Text m_heroCount;                               // 영웅 카드 수
    Text m_magicCount;                              // 주문 카드 수
    Text m_unitCount;                               // 병사 카드 수
    Text m_costAve;                                 // 코스트
    #endregion

    #region 덱 수집품 바
    Text m_collectCount_Hero;                       // 영웅 카드 수
    Text m_collectCount_Magic;                      // 주문 카드 수
    Text m_collectCount_Unit;                       // 병사 카드 수

    /// <summary>
    /// Category used when no faction is selected; faction tabs force it to Hero so hero row prefabs
    /// are used.
    /// </summary>
    CardCategory m_cardFilter;             // 최상위 필터
    /// <summary>
    /// Faction filter; eUnion.None means the category list is shown instead of a faction list.
    /// </summary>
    eUnion m_unionFilter;                           // 최상위 필터
    /// <summary>
    /// Faction tab buttons, filled once in InitOnce and read by ReflashUI for their on/off state.
    /// </summary>
    Dictionary<eUnion, UISoulzButton> m_tabUnions = new Dictionary<eUnion, UISoulzButton>();    // 상단 필터들
    #endregion

    UIDeckPanel_New.eDeckOpenType m_openType;                             // 정보창 타입
    /// <summary>
    /// Cleared by ClearHideEvent, so the panel can then close without notifying the caller.
    /// </summary>
    OnHide_Delegate m_OnHide_Event;                 // 닫힐때 콜백
}

/// <summary>
/// 초기화
/// </summary>
public partial class UIDeckEditorN : UIPanelBase
{
    bool isInited = false;

    /// <summary>
    /// Builds the scrollers and wires buttons once; the isInited flag makes later calls do nothing.
    /// ShowUI calls it before touching any field set here.
    /// </summary>
    public override void InitOnce()
    {
        if (isInited) return;

        #region object 가져오기
        m_ExchangeSelected = SoulzFactory.Instance.CreateUIDeck_ExchangeSelected(this.transform);
        m_ExchangeSelected.gameObject.SetActive(false);
        #endregion

        #region object 적용
        // 덱 카드
        var instanceDeck = SoulzFactory.Instance.CreateUICell_EditorCardSlot(transform);
        // The deck scroller always has DeckMaxCards slots; indices past the current deck length
        // are drawn as empty slots by SetCellView_Deck.
        int deckMax = TableUtil.InitData.DeckMaxCards;
        m_scroler_Deck = transform.Find("CurrentDeck/SelectCard_grid").gameObject.AddComponent<SoulzScrollerController>();
        m_scroler_Deck.Set(deckMax, instanceDeck.GetComponent<LayoutElement>().minHeight, instanceDeck.gameObject, SetCellView_Deck);
        // The factory instance only serves as the scroller's template, so it is hidden after being
        // handed over.
        instanceDeck.gameObject.SetActive(false);

        // 수집품 카드
        List<GameObject> prefabs = new List<GameObject>();
        List<float> cellHeights = new List<float>();
        // -> 영웅
        var instanceCollectHero = SoulzFactory.Instance.CreateUICell_CardDeckmanager(transform, CardCategory.Hero);
        prefabs.Add(instanceCollectHero.gameObject);
        cellHeights.Add(instanceCollectHero.GetComponent<LayoutElement>().minHeight);
        // -> 주문
        var instanceCollectMagic = SoulzFactory.Instance.CreateUICell_CardDeckmanager(transform, CardCategory.Magic);
        prefabs.Add(instanceCollectMagic.gameObject);
        cellHeights.Add(instanceCollectMagic.GetComponent<LayoutElement>().minHeight);
        // -> 병사
        var instanceCollectUnit = SoulzFactory.Instance.CreateUICell_CardDeckmanager(transform, CardCategory.Unit);
        prefabs.Add(instanceCollectUnit.gameObject);
        cellHeights.Add(instanceCollectUnit.GetComponent<LayoutElement>().minHeight);

        m_scroler_Card = transform.Find("CollectionCards/Cards/SelectCard_grid").gameObject.AddComponent<SoulzScrollerController_Multi>();
        // The collection scroller starts with zero rows. Prefabs are listed in Hero, Magic, Unit
        // order, and GetCardPrefabType returns the category's index in this list.
        m_scroler_Card.Set(0, cellHeights, prefabs, GetCardPrefabType, SetCellView_Card);

        // Templates are hidden for the same reason as the deck slot template above.
        foreach (var item in prefabs)
            item.SetActive(false);

        // 타이틀 바
        m_deckName = transform.FindChild<Text>("CurrentDeck/Info/DeckTitle_text");
        m_deckCount = transform.FindChild<Text>("SortingTab/CardsInDeck/Cards_num");

        // 카드 카운터
        m_heroCount = transform.FindChild<Text>("SortingTab/Hero/Text");
        m_magicCount = transform.FindChild<Text>("SortingTab/Spell/Text");
        m_unitCount = transform.FindChild<Text>("SortingTab/Unit/Text");
        m_costAve = transform.FindChild<Text>("MidBar/CostAve/Text");
        m_collectCount_Hero = transform.FindChild<Text>("CollectionCards/CardButtonGroup/Hero/Card_num");
        m_collectCount_Magic = transform.FindChild<Text>("CollectionCards/CardButtonGroup/Tactic/Card_num");
        m_collectCount_Unit = transform.FindChild<Text>("CollectionCards/CardButtonGroup/Unit/Card_num");

        m_tabHero = transform.FindChild<UISoulzButton>("CollectionCards/CardButtonGroup/Hero/btn_area");
        m_tabHero.onClick.AddListener(() =>
        {
            this.OnClick_Tab(CardCategory.Hero);
        });
        m_tabMagic = transform.FindChild<UISoulzButton>("CollectionCards/CardButtonGroup/Tactic/btn_area");
        m_tabMagic.onClick.AddListener(() =>
        {
            this.OnClick_Tab(CardCategory.Magic);
        });
        m_tabUnit = transform.FindChild<UISoulzButton>("CollectionCards/CardButtonGroup/Unit/btn_area");
        m_tabUnit.onClick.AddListener(() =>
        {
            this.OnClick_Tab(CardCategory.Unit);
        });

        // The Clan tab is always registered here; DataReload shows or hides its parent depending
        // on clan membership.
        m_tabUnions.Add(eUnion.Clan, transform.FindChild<UISoulzButton>("CollectionCards/CardButtonGroup/ClanTab/btn_area"));
        m_tabUnions[eUnion.Clan].onClick.AddListener(() => { this.OnClick_TabUnion(eUnion.Clan); });
        m_tabUnions.Add(eUnion.Olympus, transform.FindChild<UISoulzButton>("CollectionCards/CardButtonGroup/UnionTab01/btn_area"));
        m_tabUnions[eUnion.Olympus].onClick.AddListener(() => { this.OnClick_TabUnion(eUnion.Olympus); });
        m_tabUnions.Add(eUnion.Western, transform.FindChild<UISoulzButton>("CollectionCards/CardButtonGroup/UnionTab02/btn_area"));
        m_tabUnions[eUnion.Western].onClick.AddListener(() => { this.OnClick_TabUnion(eUnion.Western); });
        m_tabUnions.Add(eUnion.Eastern, transform.FindChild<UISoulzButton>("CollectionCards/CardButtonGroup/UnionTab03/btn_area"));
        m_tabUnions[eUnion.Eastern].onClick.AddListener(() => { this.OnClick_TabUnion(eUnion.Eastern); });
        m_tabUnions.Add(eUnion.Fantasy, transform.FindChild<UISoulzButton>("CollectionCards/CardButtonGroup/UnionTab04/btn_area"));
        m_tabUnions[eUnion.Fantasy].onClick.AddListener(() => { this.OnClick_TabUnion(eUnion.Fantasy); });
        m_tabUnions.Add(eUnion.Dark, transform.FindChild<UISoulzButton>("CollectionCards/CardButtonGroup/UnionTab05/btn_area"));
        m_tabUnions[eUnion.Dark].onClick.AddListener(() => { this.OnClick_TabUnion(eUnion.Dark); });

        m_saveBtn = transform.Find("MidBar/SaveButton").gameObject;
        m_autoBtn = transform.Find("MidBar/AutoButton").gameObject;
        m_saveBtnArea = transform.FindChild<UISoulzButton>("MidBar/SaveButton/btn_Area");
        m_saveBtnArea.onClick.AddListener(this.OnClick_Save);
        transform.FindChild<UISoulzButton>("MidBar/AutoButton/btn_Area").onClick.AddListener(this.OnClick_Auto);
        transform.FindChild<UISoulzButton>("MidBar/ClearDeck/btn_Area").onClick.AddListener(this.OnClick_ClearDeck);
        transform.FindChild<UISoulzButton>("MidBar/UndoAllDeck/btn_Area").onClick.AddListener(this.OnClick_DefaultDeck);
        transform.FindChild<UISoulzButton>("MidBar/UndoDeck/btn_Area").onClick.AddListener(this.OnClick_UndoDeck);
        transform.FindChild<UISoulzButton>("Exit_button/btn_Area").onClick.AddListener(this.OnClick_Exit);

        var titleTop = this.CreateTitleTop();
        // Both of the first two title callbacks close this panel with HideUISelf, and the last one
        // opens the help popup.
        titleTop.InitOnce(HideUISelf, HideUISelf, null, PopUp_HelpPanel);
        #endregion

        isInited = true;
    }

    /// <summary>
    /// Choosing a category clears the faction filter, so SetCellView_Card and ReflashUI read
    /// m_collectCardDatas_Cat.
    /// </summary>
    private void OnClick_Tab(CardCategory _cat)
    {
        m_cardFilter = _cat;
        m_unionFilter = eUnion.None;
        this.ReflashUI();
    }

    /// <summary>
    /// Faction lists contain only hero cards, so the category is forced to Hero to keep the row
    /// prefab type in step.
    /// </summary>
    private void OnClick_TabUnion(eUnion _union)
    {
        m_cardFilter = CardCategory.Hero;
        m_unionFilter = _union;
        this.ReflashUI();
    }

    /// <summary>
    /// 자동 덱 구성
    /// </summary>
    void OnClick_Auto()
    {
        // Nothing happens on a full deck, and the undo snapshot is left untouched.
        if (m_deckCardDatas.Count >= TableUtil.InitData.DeckMaxCards)
            return;

        // Snapshot before filling so a single Undo removes every auto-added card.
        m_deckCardDatas_Prev.Clear();
        m_deckCardDatas_Prev.AddRange(m_deckCardDatas);

        // Counts from the current deck decide how many more heroes and spells are wanted.
        int heroCount = m_deckCardDatas.FindAll(x => DefineValue.IsHero(x.tid)).Count;
        int magicCount = m_deckCardDatas.FindAll(x => DefineValue.IsMagic(x.tid)).Count;

        // 영웅 미달시 처리
        if (heroCount < TableUtil.DefineAutoDeck.IdealHeroCardCount)
        {
            // 수집품중 미선택품 구함
            var remainHeros = m_collectCardDatas_Cat[CardCategory.Hero].FindAll(x => m_deckCardDatas.Contains(x) == false && x.gid == 0);
            // Hero candidates are collection heroes not in the deck whose gid is 0, ordered by
            // training_cnt from high to low, so the most trained are taken first.
            remainHeros.Sort((l, r) => r.training_cnt.CompareTo(l.training_cnt));

            // 추가
            for (; heroCount < TableUtil.DefineAutoDeck.IdealHeroCardCount && m_deckCardDatas.Count < TableUtil.InitData.DeckMaxCards && remainHeros.Count > 0; ++heroCount)
            {
                // The loop stops at the ideal hero count, at a full deck or when candidates run
                // out; with 2 heroes, an ideal of 5 and 10 candidates, it adds the top 3.
                m_deckCardDatas.Add(remainHeros[0]);
                remainHeros.RemoveAt(0);
            }
        }

        // 주문 미달시 처리
        if (magicCount < TableUtil.DefineAutoDeck.IdealTacticCardCount && m_deckCardDatas.Count < TableUtil.InitData.DeckMaxCards)
        {
            // 수집품중 미선택품 구함
            var remainTactics = m_collectCardDatas_Cat[CardCategory.Magic].FindAll(x => m_deckCardDatas.Contains(x) == false);

            // 추가
            for (; magicCount < TableUtil.DefineAutoDeck.IdealTacticCardCount && m_deckCardDatas.Count < TableUtil.InitData.DeckMaxCards && remainTactics.Count > 0; ++magicCount)
            {
                // Spells are picked at random, and each pick is removed from the candidate list so
                // no spell is added twice.
                var random = Random.Range(0, remainTactics.Count);
                m_deckCardDatas.Add(remainTactics[random]);
                remainTactics.RemoveAt(random);
            }
        }

        // 전체 미달시
        if (m_deckCardDatas.Count < TableUtil.InitData.DeckMaxCards)
        {
            // 수집품중 미선택품 구함
            var remainCards = m_collectCardDatas_Cat[CardCategory.Unit].FindAll(x => m_deckCardDatas.Contains(x) == false);
            // Units fill every remaining slot up to DeckMaxCards, taken from the front of the
            // sorted candidates, with no ideal count applied.
            remainCards.Sort(Net.CardData.Sorter);

            // 추가
            while (m_deckCardDatas.Count < TableUtil.InitData.DeckMaxCards && remainCards.Count > 0)
            {
                m_deckCardDatas.Add(remainCards[0]);
                remainCards.RemoveAt(0);
            }
        }

        // 정렬
        m_deckCardDatas.Sort(Net.CardData.Sorter);

        // 리프레시
        this.ReflashScroll();
        // Collection rows are redrawn so their in-deck covers match the new deck.
        m_scroler_Card.RefreshActiveCellViews();
    }

    /// <summary>
    /// 덱 저장
    /// </summary>
    void OnClick_Save()
    {
        // Only a full deck can be saved; otherwise a system message is shown and nothing is sent.
        if (m_deckCardDatas.Count < TableUtil.InitData.DeckMaxCards)
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1100000856));
            return;
        }

        // The panel hides only when the server callback reports true; on false the panel stays
        // open with the edits intact.
        Net.Instance.UpdateDeck(m_deckData.uid, m_deckData.name, SoulzData.CardsToString(m_deckCardDatas), (_value) =>
        {
            if (_value)
            {
                this.HideUISelf();
                UIManager.Instance.LogSystemMsg(TableUtil.GetString(eStringID.SUCCESS_UPDATE_DECK));
            }
        });
    }

    /// <summary>
    /// 종료 버튼 클릭
    /// </summary>
    private void OnClick_Exit()
    {
        // The stored card string is the baseline for deciding whether the deck was edited.
        var org = SoulzData.StringToCards(m_deckData.cards);

        // 변경된 정보가 없고
        if (org.Count == m_deckCardDatas.Count && m_deckCardDatas.TrueForAll(z => org.Exists(x => x.uid == z.uid)))
        {
            // The deck counts as unchanged when the lengths match and every working uid appears in
            // the stored deck. An unchanged but incomplete stored deck is auto-filled and saved;
            // if it still is not full, Save only shows its message and the panel stays open.
            if (org.Count < TableUtil.InitData.DeckMaxCards)
            {
                OnClick_Auto();
                OnClick_Save();
            }
            else
            {
                // An unchanged full deck closes without a server call.
                this.HideUISelf();
            }
        }
        // 변경된 정보가 있을 경우
        else
        {
            // Edits would be lost, so the player is asked first, and the panel hides only on Yes.
            UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, TableUtil.GetString(1100000857), __ask_result =>
            {
                if (__ask_result == ePopUpAskResult.Yes)
                {
                    HideUISelf();
                }
            });
        }
    }

    /// <summary>
    /// esc 클릭
    /// </summary>
    public override void OnEscapeKeyPress()
    {
        // Escape follows the same path as the exit button, including the confirm popup.
        this.OnClick_Exit();
    }
}

/// <summary>
/// 덱 관리
/// </summary>
public partial class UIDeckEditorN : UIPanelBase
{
    void OnClick_ClearDeck()
    {
        // Clearing an empty deck is skipped, so the undo snapshot keeps the last real state.
        if (m_deckCardDatas.Count <= 0)
            return;

        ClearDeckData();
        ReflashScroll();
        m_scroler_Card.RefreshActiveCellViews();
    }

    void ClearDeckData()
    {
        // Snapshot first so Undo restores the cleared cards.
        this.m_deckCardDatas_Prev.Clear();
        this.m_deckCardDatas_Prev.AddRange(m_deckCardDatas);

        this.m_deckCardDatas.Clear();
    }

    void OnClick_DefaultDeck()
    {
        DefaultDeckData();
        ReflashScroll();
        m_scroler_Card.RefreshActiveCellViews();
    }

    void DefaultDeckData()
    {
        this.m_deckCardDatas_Prev.Clear();
        this.m_deckCardDatas_Prev.AddRange(m_deckCardDatas);

        // Restores the saved deck from the record's card string; the snapshot taken just before
        // lets Undo return to the edited version.
        this.m_deckCardDatas = SoulzData.StringToCards(m_deckData.cards);
        this.m_deckCardDatas.Sort(Net.CardData.Sorter);
    }

    void OnClick_UndoDeck()
    {
        SwapPrevDeckData();
        ReflashScroll();
        m_scroler_Card.RefreshActiveCellViews();
    }

    void SwapPrevDeckData()
    {
        // Exchanges the two list references rather than copying them. A second Undo therefore
        // redoes the change, and only one level of history exists.
        List<Net.CardData> dummy = new List<Net.CardData>();
        dummy = m_deckCardDatas;
        m_deckCardDatas = m_deckCardDatas_Prev;
        m_deckCardDatas_Prev = dummy;
    }


    #region 덱 정보 영역

    /// <summary>
    /// 탑의 카드 슬롯 UI 처리
    /// </summary>
    /// <param name="_Go"></param>
    /// <param name="_dataIndex"></param>
    void SetCellView_Deck(GameObject _Go, int _dataIndex)
    {
        // The scroller may pass a null object; such calls are ignored.
        if (_Go == null)
            return;

        _Go.SetActive(true);

        UICell_EditorCardSlot sc = _Go.GetComponent<UICell_EditorCardSlot>();

        // Slot indices past the deck length get empty data, which is how the fixed DeckMaxCards
        // slots show free space.
        if (m_deckCardDatas == null || m_deckCardDatas.Count <= _dataIndex)
        {
            sc.SetData(null, null);
            return;
        }

        // Clicking a filled slot removes that card through OnClick_Deck.
        sc.SetData(m_deckCardDatas[_dataIndex], OnClick_Deck);

        int cardTid = m_deckCardDatas[_dataIndex].tid;
        UISoulzButton selectBtn = sc.GetSelectButton();
        // Tutorial targets are rebound on every draw because the scroller reuses slot objects for
        // other cards.
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIDeckEditor_CellViewDeck, cardTid, selectBtn);
    }

    void OnClick_Deck(Net.CardData _cardData)
    {
        RemoveDeckData(_cardData);
    }

    void RemoveDeckData(Net.CardData _cardData)
    {
        // Snapshot before removal so Undo brings the card back.
        this.m_deckCardDatas_Prev.Clear();
        this.m_deckCardDatas_Prev.AddRange(m_deckCardDatas);

        // Removes the first entry equal to _cardData, then redraws the deck and the collection
        // covers.
        m_deckCardDatas.Remove(_cardData);
        ReflashScroll();
        m_scroler_Card.RefreshActiveCellViews();
    }

    /// <summary>
    /// 덱에 추가
    /// </summary>
    /// <returns></returns>
    bool AddDeck(Net.CardData _cardData)
    {
        // 영웅 카드

        // 예외처리 ... 지우지 마세요
        if (_cardData.gid != 10 || m_deckCardDatas.Exists(x => x.gid == 10) == false)
        {
            // 덱이 가득 찼으면 실패
            if (m_deckCardDatas.Count >= TableUtil.InitData.DeckMaxCards)
            {
                // The full-deck check is skipped only for a gid 10 card when the deck already
                // holds a gid 10 card, since AddDeckData then replaces that card and the count
                // does not grow.
                UIManager.Instance.LogSystemMsg(TableUtil.GetString(1100000855));
                return false;
            }
        }
        // 이미 들어 있는건지 체크 ... 지우지 마세요
        if (m_deckCardDatas.Contains(_cardData) == true)
        {
            // A card already in the deck is rejected with no message.
            return false;
        }        

        // Once AddDeck returns true, the caller shows the success message and refreshes the views.
        this.AddDeckData(_cardData);
        return true;
    }

    void AddDeckData(Net.CardData _cardData)
    {
        // Snapshot before adding so Undo removes the new card, or restores the replaced gid 10
        // card.
        this.m_deckCardDatas_Prev.Clear();
        this.m_deckCardDatas_Prev.AddRange(m_deckCardDatas);

        // UID를 지닌 영웅 카드일때 이미 달려있는 동일 카드는 삭제한다
        if (_cardData.gid == 10)
            m_deckCardDatas.RemoveAll(x => x.gid == 10);

        // Every gid 10 card was removed just above, so at most one stays in the deck. The list is
        // then re-sorted so slot order stays stable.
        m_deckCardDatas.Add(_cardData);
        m_deckCardDatas.Sort(Net.CardData.Sorter);
    }

    #endregion

    #region 수집품 영역

    /// <summary>
    /// 카드 리스트 Prefab 종류 구분
    /// </summary>
    /// <param name="_dataIndex"></param>
    /// <returns></returns>
    int GetCardPrefabType(int _dataIndex)
    {
        // Every row uses the prefab of the current category (Hero, Magic, Unit at 0..2). Faction
        // filters set the category to Hero, so they always use hero rows.
        return (int)m_cardFilter - 1;
    }

    /// <summary>
    /// 카드 리스트 처리
    /// </summary>
    /// <param name="_Go"></param>
    /// <param name="_bundleIndex"></param>
    void SetCellView_Card(GameObject _Go, int _bundleIndex)
    {
        // Null objects from the scroller are ignored.
        if (_Go == null)
            return;

        var editorCell = _Go.GetComponent<UICell_CardDeckmanager>();

        _Go.SetActive(true);

        // Each row shows five consecutive cards; row 3 covers list indices 15 to 19.
        int startIndex = _bundleIndex * 5;

        for (int i = 0; i < 5; ++i)
        {
            var index = startIndex + i;
            var card = editorCell.m_Cards[i];

            Net.CardData cardData = null;
            // The source list follows the filters: the category list when no faction is chosen,
            // else the faction list.
            if (m_unionFilter == eUnion.None)
            {
                if (index < m_collectCardDatas_Cat[m_cardFilter].Count)
                    cardData = m_collectCardDatas_Cat[m_cardFilter][index];
            }
            else
            {
                if (index < m_collectCardDatas_Union[m_unionFilter].Count)
                    cardData = m_collectCardDatas_Union[m_unionFilter][index];
            }

            // Slots past the list end are hidden; with 12 cards, row 2 shows indices 10 and 11 and
            // hides the other three.
            if (cardData == null)
            {
                card.gameObject.SetActive(false);
                continue;
            }

            card.gameObject.SetActive(true);
            card.SetData(cardData);
            card.SetUI();
            // Click handlers are reassigned on every draw because recycled rows may now hold
            // different cards and rows.
            card.m_clickThis = OnClick_Card;
            card.m_clickAction = () => { OnClick_CardFocus(_bundleIndex); };

            // The in-deck cover matches by uid rather than by reference.
            if (m_deckCardDatas.Exists(x => x.uid == cardData.uid))
                card.m_inDeckCover.SetActive(true);
            else
                card.m_inDeckCover.SetActive(false);

            int cardTid = cardData.tid;
            UISoulzButton selectBtn = card.GetSelectButton();
            TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIDeckEditor_CellViewCard, cardTid, selectBtn);
        }
    }

    /// <summary>
    /// 카드 리스트 포커싱 인덱스
    /// </summary>
    /// <param name="_bundleIndex"></param>
    void OnClick_CardFocus(int _bundleIndex)
    {
        // Scrolls so the clicked row sits one row below the top, clamped at row 0.
        m_scroler_Card.JumpToIndex(Mathf.Max(0, _bundleIndex - 1), 0);
    }

    /// <summary>
    /// 카드 선택 인터렉션
    /// </summary>
    /// <param name="_card"></param>
    void OnClick_Card(UICardBase_N _card)
    {
        // A clicked card object that is no longer active in the hierarchy is replaced by an active
        // card with the same data, so the popup is placed over a visible object; if none is found,
        // the original is kept.
        if (_card.gameObject.activeInHierarchy == false)
        {
            var cellList = m_scroler_Card.transform.GetComponentsInChildren<UICell_CardDeckmanager>();

            foreach (var item in cellList)
            {
                if (item != null && item.gameObject.activeInHierarchy == true)
                {
                    var temp = item.m_Cards.Find(x => x.GetCardData() == _card.GetCardData());

                    if (temp != null)
                    {
                        _card = temp;
                        break;
                    }
                }
            }
        }

        // The popup is moved onto the card's world position before it is shown.
        m_ExchangeSelected.transform.position = _card.transform.position;

        // The popup offers Remove for cards already in the deck and Insert otherwise, and reports
        // the choice back through OnClick_Selected.
        UIDeck_ExchangeSelected.eButtonType type = m_deckCardDatas.Contains(_card.GetCardData()) == false ? UIDeck_ExchangeSelected.eButtonType.Insert : UIDeck_ExchangeSelected.eButtonType.Remove;
        m_ExchangeSelected.ShowUI(_card.gameObject, _card.GetCardData(), type, OnClick_Selected);
    }


    /// <summary>
    /// 카드 선택
    /// </summary>
    /// <param name="_cardData"></param>
    void OnClick_Selected(Net.CardData _cardData)
    {
        // 카드가 추가 되어 있을 경우
        if (m_deckCardDatas.Contains(_cardData))
        {
            // The card's display name comes from the string table, keyed by tid, and fills the
            // removal message.
            var data = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(_cardData.tid);
            string str = string.Format(TableUtil.GetString(1100000867), data.Name);
            UIManager.Instance.LogSystemMsg(str);

            // The popup is hidden before the deck changes so it does not stay over a card whose
            // state has changed.
            m_ExchangeSelected.gameObject.SetActive(false);
            RemoveDeckData(_cardData);
            ReflashScroll();
            m_scroler_Card.RefreshActiveCellViews();
        }
        else if (AddDeck(_cardData))
        {
            // This branch runs only if AddDeck accepted the card; on rejection the popup stays
            // open and the deck is unchanged.
            var data = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(_cardData.tid);
            string str = string.Format(TableUtil.GetString(1100000868), data.Name);
            UIManager.Instance.LogSystemMsg(str);
            m_ExchangeSelected.gameObject.SetActive(false);
            ReflashScroll();
            m_scroler_Card.RefreshActiveCellViews();
        }
    }
    #endregion
}

/// <summary>
/// 상시 갱신
/// </summary>
public partial class UIDeckEditorN : UIPanelBase
{
    /// <summary>
    ///
    /// </summary>
    /// <param name="_deck_uid"></param>
    public static void ShowUIHelper(ulong _deck_uid, UIDeckPanel_New.eDeckOpenType _open_type, OnHide_Delegate _OnHide_Event)
    {
        // Parameters are passed as deck uid, open type and hide callback; ShowUI unpacks them in
        // that same order and by direct cast.
        UIManager.Instance.ShowUI<UIDeckEditorN>(_deck_uid, _open_type, _OnHide_Event);
    }

    /// <summary>
    /// 덱 선택
    /// </summary>
    public override void ShowUI(params object[] _params)
    {
        // InitOnce must run first, because the tutorial bindings below use the buttons it looks
        // up.
        this.InitOnce();
        base.ShowUI(_params);

        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIDeckEditor_DeckTab_Hero, m_tabHero);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIDeckEditor_DeckTab_Magic, m_tabMagic);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIDeckEditor_DeckTab_Unit, m_tabUnit);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIDeckEditor_SaveButton, m_saveBtnArea);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIDeckEditor_UIDeck_ExchangeSelected_InsertButton, m_ExchangeSelected.GetInsertButton());

        m_TitleTopPanel.SetData(eTitleMenuID.DeckEditorN);

        // Unboxing requires the exact types; a uid not held in t_deck makes the dictionary lookup
        // throw.
        m_deckData = SoulzData.mainData.t_deck[(ulong)_params[0]];
        m_openType = (UIDeckPanel_New.eDeckOpenType)_params[1];
        m_OnHide_Event = (OnHide_Delegate)_params[2];
        // The lists must be loaded before the tutorial hook below reads the deck and the spell
        // collection.
        DataReload();
        
		#region 튜토리얼 처리
		// 튜토리얼 처리 (첫 입장, 카드 뽑기 후 입장, 덱에서 입장하기)
		int deckOrgCenter = 0;
        TutorialManager.Instance.OnEnter_DeckEditor(m_deckCardDatas, m_collectCardDatas_Cat[CardCategory.Magic], out deckOrgCenter);
        // A positive center index from the tutorial hook scrolls the deck slots to it; zero or
        // less leaves the scroll position unchanged.
        if (deckOrgCenter > 0)
        {
            m_scroler_Deck.JumpToCenterIndex(deckOrgCenter);
        }
        #endregion

        // Each opening starts on the Hero category with no faction selected and the popup hidden.
        m_cardFilter = CardCategory.Hero;
        m_unionFilter = eUnion.None;
        m_ExchangeSelected.gameObject.SetActive(false);
        this.ReflashUI();
    }

    /// <summary>
    /// 덱 정보 불러오기
    /// </summary>
    void DataReload()
    {
        // convert
        this.m_deckCardDatas = SoulzData.StringToCards(m_deckData.cards);
        // The working list is sorted the same way that edits keep it.
        this.m_deckCardDatas.Sort(Net.CardData.Sorter);

        // The snapshot starts equal to the loaded deck, so Undo right after opening changes
        // nothing.
        this.m_deckCardDatas_Prev.Clear();
        this.m_deckCardDatas_Prev.AddRange(m_deckCardDatas);

        // 덱 정보 류
        this.m_deckName.text = m_deckData.name;


        // 수집품 정보 류

        this.m_collectCardDatas_Cat.Clear();
        // Both dictionaries are rebuilt from scratch; Add would throw on keys that were still
        // present.
        this.m_collectCardDatas_Union.Clear();

        var userHeroCards = SoulzData.GetCardsNot0Tier(CardCategory.Hero);

        // A positive clan_uid shows the Clan tab and adds clan cards to the Hero list.
        if (SoulzData.mainData.t_user.clan_uid > 0) // 길드 들어간 상황이면 탭을 하나 추가 시켜줌
        {
            this.m_tabUnions[eUnion.Clan].transform.parent.gameObject.SetActive(true);
            var clanCards = SoulzData.GetClanCards();
            this.m_collectCardDatas_Union.Add(eUnion.Clan, clanCards);

            // A new list is built so the combined Hero list is sorted without changing
            // userHeroCards, which the faction lists below still read.
            List<Net.CardData> totalCards = new List<Net.CardData>(clanCards);
            totalCards.AddRange(userHeroCards);
            totalCards.Sort(Net.CardData.Sorter);

            this.m_collectCardDatas_Cat.Add(CardCategory.Hero, totalCards);
        }
        else
        {
            this.m_tabUnions[eUnion.Clan].transform.parent.gameObject.SetActive(false);
            userHeroCards.Sort(Net.CardData.Sorter);

            this.m_collectCardDatas_Cat.Add(CardCategory.Hero, userHeroCards);
        }

        var userMagicCards = SoulzData.GetCards(CardCategory.Magic);
        userMagicCards.Sort(Net.CardData.Sorter);
        this.m_collectCardDatas_Cat.Add(CardCategory.Magic, userMagicCards);

        var userUnitCards = SoulzData.GetCards(CardCategory.Unit);
        userUnitCards.Sort(Net.CardData.Sorter);
        this.m_collectCardDatas_Cat.Add(CardCategory.Unit, userUnitCards);

        // Faction lists come only from the user's own heroes, so clan cards appear only under
        // Clan. Each keeps the order of userHeroCards, which was sorted only on the no-clan path.
        var union = userHeroCards.FindAll(x => TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(x.tid).GetUnionType() == eUnion.Olympus);
        this.m_collectCardDatas_Union.Add(eUnion.Olympus, union);

        union = userHeroCards.FindAll(x => TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(x.tid).GetUnionType() == eUnion.Western);
        this.m_collectCardDatas_Union.Add(eUnion.Western, union);

        union = userHeroCards.FindAll(x => TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(x.tid).GetUnionType() == eUnion.Eastern);
        this.m_collectCardDatas_Union.Add(eUnion.Eastern, union);

        union = userHeroCards.FindAll(x => TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(x.tid).GetUnionType() == eUnion.Fantasy);
        this.m_collectCardDatas_Union.Add(eUnion.Fantasy, union);

        union = userHeroCards.FindAll(x => TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(x.tid).GetUnionType() == eUnion.Dark);
        this.m_collectCardDatas_Union.Add(eUnion.Dark, union);

        // The tab counters show the size of each category list, including clan cards in the Hero
        // count.
        this.m_collectCount_Hero.text = "X " + this.m_collectCardDatas_Cat[CardCategory.Hero].Count;
        this.m_collectCount_Magic.text = "X " + this.m_collectCardDatas_Cat[CardCategory.Magic].Count;
        this.m_collectCount_Unit.text = "X " + this.m_collectCardDatas_Cat[CardCategory.Unit].Count;
    }

    /// <summary>
    /// 덱 스크롤 리프레시
    /// </summary>
    void ReflashScroll()
    {
        // 스크롤 갱신
        m_scroler_Deck.RefreshActiveCellViews();

        // The deck length drives the button swap, the counter colour and the average cost.
        int curDeckCount = m_deckCardDatas.Count;

        string tempColorCode = string.Empty;
        // Below the maximum, Auto replaces Save and the count uses the low colour; at the maximum,
        // Save shows and the high colour is used.
        if (curDeckCount < TableUtil.InitData.DeckMaxCards)
        {
            m_saveBtn.SetActive(false);
            m_autoBtn.SetActive(true);
            tempColorCode = TBL.Container<TBL.ClientTable.DefineManager, TBL.ClientTable.Define, string>.list[0].TextColor_Low;
        }
        else
        {
            m_saveBtn.SetActive(true);
            m_autoBtn.SetActive(false);
            tempColorCode = TBL.Container<TBL.ClientTable.DefineManager, TBL.ClientTable.Define, string>.list[0].TextColor_High;
        }

        // 덱 카드 개수
        this.m_deckCount.text = string.Format("<color=#{0}>{1}</color>/{2}", tempColorCode, curDeckCount, TableUtil.InitData.DeckMaxCards);

        int heroCount = 0;
        int magicCount = 0;
        int unitCount = 0;
        int costAll = 0;            // 카드에 실제로 적용되는 cost 합      

        // Cost totals per card type: hero cost comes from GameUtil.CalCost, while spell and unit
        // cost come from the data table's Cost.
        foreach (var item in m_deckCardDatas.Iter())
        {
            var cardType = DefineValue.GetCardCategory(item.tid);
            if (cardType == CardCategory.Hero)
            {
                costAll += GameUtil.CalCost(item);      
                ++heroCount;
            }
            else if (cardType == CardCategory.Magic)
            {
                costAll += TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(item.tid).Cost;
                ++magicCount;
            }
            else if (cardType == CardCategory.Unit)
            {
                costAll += TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(item.tid).Cost;
                ++unitCount;
            }
        }

        m_heroCount.text = heroCount.ToString();
        m_magicCount.text = magicCount.ToString();
        m_unitCount.text = unitCount.ToString();
        // An empty deck shows 0 instead of dividing by zero; a total of 95 over 30 cards gives
        // 3.17, shown as 3.2 by the 0.# format.
        if (m_deckCardDatas.Count > 0)
        {
            m_costAve.text = ((float)costAll / (float)m_deckCardDatas.Count).ToString("0.#");
        }
        else
        {
            m_costAve.text = "0";
        }
    }

    /// <summary>
    /// 상시 갱신
    /// </summary>
    public override void ManagedRefresh()
    {
        // Reloads from m_deckData, which replaces the working list, resets the undo snapshot and
        // drops unsaved edits. The current filters are kept.
        base.ManagedRefresh();
        
        DataReload();
        this.ReflashUI();

        m_ExchangeSelected.gameObject.SetActive(false);
    }

    /// <summary>
    /// Redraws the deck info, sets the tab states and resizes the collection scroller to match the
    /// current filters.
    /// </summary>
    void ReflashUI()
    {
        this.ReflashScroll();

        // Only the tab matching the current faction receives false; with no faction selected,
        // every faction tab receives true.
        foreach (var item in m_tabUnions)
        {
            // 들어온 필터가 None이 아닐때 탭중 하나라도 같은 필터가 있으면 탭 on
            // 들어온 필터가 None이면 탭을 다 off
            item.Value.SetLayoutActive(item.Key != m_unionFilter);
        }

        // m_tabHero 버튼 상태 처리
        m_tabHero.SetLayoutActive(!(m_cardFilter == CardCategory.Hero && m_unionFilter == eUnion.None));

        // m_tabMagic 버튼 상태 처리
        m_tabMagic.SetLayoutActive(!(m_cardFilter == CardCategory.Magic));

        // m_tabUnit 버튼 상태 처리
        m_tabUnit.SetLayoutActive(!(m_cardFilter == CardCategory.Unit));

        // 카드 리스트 갱신
        int cardCount = 0;
        // The row count is the list size divided by five, rounded up; 12 cards give 3 rows.
        if (m_unionFilter == eUnion.None)
            cardCount = Mathf.CeilToInt(m_collectCardDatas_Cat[m_cardFilter].Count / 5f);
        else
            cardCount = Mathf.CeilToInt(m_collectCardDatas_Union[m_unionFilter].Count / 5f);
        m_scroler_Card.SetCount(cardCount);
    }

    /// <summary>
    /// 숨기기
    /// </summary>
    public override void HideUI()
    {
        // The stored callback runs after the base hide, and only when one is set.
        base.HideUI();

        if (m_OnHide_Event != null)
            m_OnHide_Event();
    }

    /// <summary>
    /// 닫기 이벤트 없이 원래대로
    /// </summary>
    public void ClearHideEvent()
    {
        // After this call, hiding the panel invokes no callback until ShowUI stores a new one.
        m_OnHide_Event = null;
    }
}

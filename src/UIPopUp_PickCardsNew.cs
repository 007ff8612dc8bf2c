/*
 * Runs the arena pick screen: the player's arena deck of up to seven cards fills a row of slots,
 * and up to four offered cards are revealed one by one beside it, with a pointing hand suggesting
 * one of them after a delay. ShowUI calls InitOnce, restores the stored suggestion slot and calls
 * RefreshUI, which rebuilds both card rows from SoulzData and updates the title and counters.
 * Clicking an offered card opens the exchange panel. Confirming there sends the pick to the
 * server, and the reply calls RefreshUI again; once the deck is ready, the deck start popup
 * replaces this one. HideUI destroys all card widgets, so each showing rebuilds them.
 */
using Edelweiss.Coroutine;
using static Net;
using System;
using System.Collections;
using System.Collections.Generic;
using TBL;
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_PickCardsNew : UIPopupBase
{
    /// <summary>
    /// Set at the end of InitOnce so the slot lookups and effect objects are created only once,
    /// even though ShowUI calls InitOnce every time.
    /// </summary>
    private bool m_Inited;
    private UIDeck_ExchangeSelected m_ExchangeSelected;

    /// <summary>
    /// Pointing-hand guide created on the first suggestion, moved onto the suggested slot, hidden
    /// after a pick and destroyed in HideUI.
    /// </summary>
    private GameObject hand;

    /// <summary>
    /// Seven slot transforms, index 0 to 6, that the deck card widgets are created under.
    /// </summary>
    private List<Transform> m_DeckCardRootList = new List<Transform>();
    private List<UICardBase_N> m_DeckCardList = new List<UICardBase_N>();
    [SerializeField]
    private List<CardData> m_DeckDataList = new List<CardData>();

    /// <summary>
    /// Four slot transforms for offered cards; m_SourceCardEffectList holds one effect object per
    /// slot at the same index, and recommandIndex selects one of these slots.
    /// </summary>
    private List<Transform> m_SourceCardRootList = new List<Transform>();
    private List<GameObject> m_SourceCardEffectList = new List<GameObject>();
    private List<UICardBase_N> m_SourceCardList = new List<UICardBase_N>();
    [SerializeField]
    private List<CardData> m_SourceDataList = new List<CardData>();

    /// <summary>
    /// Slot index 0 to 3 of the suggested offered card, or -1 while none is chosen; it is stored in
    /// PlayerPrefs under the user uid so reopening the popup points at the same slot, and it is
    /// reset to -1 on each pick.
    /// </summary>
    private int recommandIndex = -1;

	private Text m_SouceTitle;
	private Text m_pickCount;
    private Text m_heroCount;

    private Text m_magicCount;

    private Text m_unitCount;

    private Text m_allCount;

    public override void InitOnce()
    {
        if (m_Inited)
            return;

        // 선택된 덱에서 카드를 골랐을때, 선택 패널 카드.
        m_ExchangeSelected = SoulzFactory.Instance.CreateUIArena_ExchangeSelected(transform);
        m_ExchangeSelected.gameObject.SetActive(false);

        transform.FindChild<UISoulzButton>("Exit_button/btn_Area").onClick.AddListener(OnClick_Close);
        transform.FindChild<UISoulzButton>("DeckGrid/MidBar/SaveButton/btn_Area").onClick.AddListener(OnClick_Close);

        //select card
        m_DeckCardRootList.Clear();
        // Builds the paths Card01Root to Card07Root; the "0{0}" format only yields these names
        // while the count stays below 10.
        for (int i = 1; i <= 7; ++i)
        {
            string s = string.Format("DeckGrid/DeckCards/Cards/SelectedCards_grid/Card0{0}Root", i);
            m_DeckCardRootList.Add(transform.Find(s));
        }

        //pick card
        m_SourceCardRootList.Clear();
        for (int i = 1; i <= 4; ++i)
        {
            string s = string.Format("DeckGrid/CollectionCards/Cards/SelectCard_grid/Card0{0}Root", i);
            Transform TF_CardRoot = transform.Find(s);
            m_SourceCardRootList.Add(TF_CardRoot);

            // Each source slot gets its own effect object, which stays hidden until
            // coCreate_SourceCardEffect reveals that slot.
            GameObject card_effect = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UIPart_AreaCardFX");
            card_effect.transform.SetParent(TF_CardRoot, false);
            card_effect.SetActive(false);
            m_SourceCardEffectList.Add(card_effect);
        }

        m_SouceTitle = transform.FindChild<Text>("DeckGrid/CollectionCards/Title/Title");
        m_SouceTitle.text = string.Empty;
        GameUtil.SetDisableUITextLocalize(m_SouceTitle.gameObject);
        //count info
		m_pickCount = transform.FindChild<Text>("DeckGrid/MidBar/Title/HeroUnion_text_2");
        m_heroCount = transform.FindChild<Text>("DeckGrid/DeckCards/SortingTab/Hero/Text");
        m_magicCount = transform.FindChild<Text>("DeckGrid/DeckCards/SortingTab/Spell/Text");
        m_unitCount = transform.FindChild<Text>("DeckGrid/DeckCards/SortingTab/Unit/Text");
        m_allCount = transform.FindChild<Text>("DeckGrid/DeckCards/SortingTab/All/Text");

        // Init 완료.
        m_Inited = true;
    }

    public static void ShowUIHelper()
    {
        UIManager.Instance.ShowUI_N<UIPopUp_PickCardsNew>();
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);

        // 화면에 처음 보일때 재활성화 할 필요가 없는 Object 들은 이곳에서 활성화 및 리셋
        recommandIndex = PlayerPrefs.GetInt(SoulzData.mainData.t_user.user_uid+"recommandIndex", -1);

        //덱 생성, 갱신
        RefreshUI();
    }

    /// <summary>
    /// Updates the existing card widgets in place with fresh SoulzData, without destroying or
    /// recreating them. Slots beyond either the data count or the widget count are left untouched,
    /// so a change in the number of cards needs RefreshUI instead.
    /// </summary>
    public override void ManagedRefresh()
    {
        base.ManagedRefresh();

        m_DeckDataList = SoulzData.GetArenaDeckCardList();
        for (int i = 0; i < 7; ++i)
        {
            if (i >= m_DeckDataList.Count)
                break;
            if (i >= m_DeckCardList.Count)
                break;

            var _card_data = m_DeckDataList[i];
            m_DeckCardList[i].SetData(_card_data);
        }

        m_SourceDataList = SoulzData.GetArenaCard_Source();
        for (int j = 0; j < 4; ++j)
        {
            m_SourceCardEffectList[j].SetActive(false);

            if (j >= m_SourceDataList.Count)
            {
                break;
            }
            if (j >= m_SourceCardList.Count)
            {
                break;
            }

            CardData _card_data = m_SourceDataList[j];
            // An offered entry with a non-zero origin_uid is shown as the card it refers to,
            // looked up by that uid; Create_SourceCardList and the suggestion helpers resolve it
            // the same way, so they all agree on what a slot holds.
            if (_card_data.origin_uid != 0)
            {
                _card_data = SoulzData.FindCard(_card_data.origin_uid);
            }

            m_SourceCardList[j].SetData(_card_data);
        }

        // If the exchange panel is open, it is rebound to the offered widget with the same seq_num
        // so it shows the refreshed data; if no widget matches, the panel keeps its old data.
        if (m_ExchangeSelected != null)
        {
            if (m_ExchangeSelected.gameObject.activeSelf)
            {
                int _seq = m_ExchangeSelected.GetData().seq_num;
                UICardBase_N _cardUI = m_SourceCardList.Find(x => (x.GetCardData().seq_num == _seq));
                if (_cardUI != null)
                    m_ExchangeSelected.ShowUI(_cardUI.gameObject, _cardUI.GetCardData(), UIDeck_ExchangeSelected.eButtonType.Arena, OnClick_UICard_Source);
            }
        }
    }

    /// <summary>
    /// Rebuilds both card rows first, then derives every text from the new m_DeckCardList and
    /// m_DeckDataList, so the two Create calls must run before the rest.
    /// </summary>
    public void RefreshUI()
    {
        Create_DeckCardList();
        Create_SourceCardList();

        //title update.
        if (m_DeckCardList.Count < TableUtil.DefineArena.PickText.Count)
        {                    
			// The title string id is chosen by how many deck cards are placed: with 3 cards it is
			// PickText[3]. Once the count reaches the table length, the title is cleared.
			int string_id = TableUtil.DefineArena.PickText[m_DeckCardList.Count];
			m_SouceTitle.text = TableUtil.GetString(string_id);            
		}
        else
        {
			m_SouceTitle.text = string.Empty;
		}
        //stage count
		int stage = Mathf.Min(m_DeckCardList.Count+1, 7);
		// The pick number is the deck count plus one, capped at 7: with 2 cards it shows the
		// ordinal of 3, and a full deck of 7 still shows 7.
		m_pickCount.text = Util.ToOrdinalString(stage);

        // count info
        int hero_count = m_DeckDataList.FindAll(item => DefineValue.IsHero(item.tid)).Count;
        int magic_count = m_DeckDataList.FindAll(item => DefineValue.IsMagic(item.tid)).Count;
        int unit_count = m_DeckDataList.FindAll(item => DefineValue.IsUnit(item.tid)).Count;

        m_heroCount.text = hero_count.ToString();
        m_magicCount.text = magic_count.ToString();
        m_unitCount.text = unit_count.ToString();
        
        // The total is the raw deck size, so it need not equal the sum of the three type counters.
        int all_count = m_DeckDataList.Count;
        string AllText_color = string.Empty;
        // Below seven cards the count uses the first Define row's low text color; at seven or more
        // it uses the high color.
        if( all_count < 7 )
        {
            AllText_color = TBL.Container<TBL.ClientTable.DefineManager, TBL.ClientTable.Define, string>.list[0].TextColor_Low;
        }
        else
        {
            AllText_color = TBL.Container<TBL.ClientTable.DefineManager, TBL.ClientTable.Define, string>.list[0].TextColor_High;
        }

        // Rich text such as "<color=#...>5</color>/7": only the current count is colored, shown
        // against the fixed maximum of 7.
        m_allCount.text = string.Format("<color=#{0}>{1}</color>/{2}", AllText_color, all_count, 7);
    }

    /// <summary>
    /// Hides this popup first, then lets LobbyController restore the lobby; the close button and
    /// the escape key pass the same arguments.
    /// </summary>
    private void HideProcess(bool _activeLobbyDefault, eArenaPanelCloseOption _close_option)
    {
        HideUISelf();        
        LobbyController.Instance.OnHide_UIArenaPanel(_activeLobbyDefault, _close_option);
    }
    
    public void OnClick_Close()
    {
        HideProcess(true, eArenaPanelCloseOption.None);
    }
    
    public override void OnEscapeKeyPress()
    {
        HideProcess(true, eArenaPanelCloseOption.None);
    }

    /// <summary>
    /// Tears down everything created while shown: the exchange panel is hidden, a pending hint is
    /// cancelled, and the hand and all card widgets are destroyed, so the next ShowUI starts from
    /// empty lists.
    /// </summary>
    public override void HideUI()
    {
        // Hide 처리해야할 오브젝트는 여기서 Hide 처리.
        if (m_ExchangeSelected != null)
        {
            m_ExchangeSelected.gameObject.SetActive(false);
        }

        CancelInvoke("RecommandCard");

        if (hand != null)
        {
            Destroy(hand);
        }

        DestroyDeckCards();        
        DestroySourceCards();
        
        base.HideUI();
    }
                  
    #region Deck Card
    /// <summary>
    /// Destroys the old deck widgets first so m_DeckCardList does not grow across refreshes, then
    /// creates one widget per deck card in slot order; cards past the seventh get no slot.
    /// </summary>
    private void Create_DeckCardList()
    {
        DestroyDeckCards();

        m_DeckDataList = SoulzData.GetArenaDeckCardList();
        for (int i = 0; i < 7; ++i)
        {
            if (i >= m_DeckDataList.Count)
                break;

            var _card_data = m_DeckDataList[i];

            Transform TF_CardRoot = m_DeckCardRootList[i];
            UICardBase_N _card_0 = SoulzFactory.Instance.CreateUICard_Nx2(TF_CardRoot, _card_data);
            // Deck cards use m_clickData and open the card info popup, while offered cards use
            // m_clickThis and open the exchange panel.
            _card_0.m_clickData = OnClick_UICard_Deck;
            _card_0.gameObject.SetActive(true);
            m_DeckCardList.Add(_card_0);
        }
    }

    private void OnClick_UICard_Deck(int _tid, CardData _data)
    {
        UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.DeckPanel, _tid, _data);
    }


    /// <summary>
    /// Clears m_DeckDataList as well, so RecommandCard and the counters see an empty deck until
    /// Create_DeckCardList reloads it.
    /// </summary>
    private void DestroyDeckCards()
    {
        foreach (var item in m_DeckCardList)
        {
            Destroy(item.gameObject);
        }
        m_DeckCardList.Clear();
        m_DeckDataList.Clear();
    }


    /// <summary>
    /// When the popup is enabled again after initialization, every slot effect is turned off and
    /// each offered widget with data is made visible, so the cards are not left hidden waiting for
    /// the staggered reveal.
    /// </summary>
    private void OnEnable()
    {
        if (m_Inited)
        {
            for (int i = 0; i < 4; ++i)
            {
                m_SourceCardEffectList[i].SetActive(false);
                if (i < m_SourceDataList.Count)
				{
                    m_SourceCardList[i].gameObject.SetActive(true);
                }
            }	
        }
    }
    #endregion

    #region Source Card

    /// <summary>
    /// Destroys the old offered widgets, then, unless arena_select_group is above 7, creates one
    /// hidden widget per offered card, at most four, in slot order. When the group is above 7 it
    /// returns with both lists empty, so no cards, reveal or hint appear.
    /// </summary>
    private void Create_SourceCardList()
    {
        DestroySourceCards();
        if (SoulzData.mainData.t_user.arena_select_group > 7)
        {
            return;
        }

        m_SourceDataList = SoulzData.GetArenaCard_Source();
        for (int i = 0; i < 4; ++i)
        {
            m_SourceCardEffectList[i].SetActive(false);   
            if (i >= m_SourceDataList.Count)
                break;

            CardData _card_data = m_SourceDataList[i];
            if (_card_data.origin_uid != 0)
            {
                _card_data = SoulzData.FindCard(_card_data.origin_uid);
            }

            Transform TF_CardRoot = m_SourceCardRootList[i];

            UICardBase_N _card = SoulzFactory.Instance.CreateUICard_Nx2(TF_CardRoot, _card_data);
            _card.m_clickThis = OnClick_Card;
            // Created inactive; coCreate_SourceCardEffect switches each one on together with its
            // effect.
            _card.gameObject.SetActive(false);

            m_SourceCardList.Add(_card);
        }

        // Stopping the previous reveal first keeps two reveal sequences from running after a quick
        // refresh.
        Util.StopSafeCoroutine(this, coCreateEffect);
        coCreateEffect = Util.StartSafeCoroutine(this, coCreate_SourceCardEffect());

        // The suggestion is scheduled 3.5 seconds later, after the staggered reveals at 0, 0.5, 1
        // and 1.5 seconds. No hint is scheduled during a tutorial, and CancelInvoke keeps only one
        // call pending.
        if (TutorialManager.Instance.IsPlaying() == false)
        {
            CancelInvoke("RecommandCard");
            Invoke("RecommandCard", 3.5f);
        }
    }

    /// <summary>
    /// Places the hand over one offered slot. A stored index is reused as is; otherwise a slot is
    /// chosen from the deck's class balance, with random fallbacks, and the result is saved to
    /// PlayerPrefs.
    /// </summary>
    private void RecommandCard()
    {
        if (hand == null)
        {
            hand = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UIPart_HandGuide_Arena");
        }

        // Stage is the number of the pick being made: with 0 deck cards it is 1, and with 6 cards
        // it is 7.
        int stage = m_DeckDataList.Count + 1;

        if (recommandIndex == -1)
        {
            if (stage == 1 || stage == 7)//첫번째, 예비들이 나뉨. 생각해봤으나 공용으로 해도 무방함.
            {
                recommandIndex = UnityEngine.Random.Range(0, 4);
            }
            else
            {
                // Classes 1 to 3 are tried in order, and the first class whose balance is not zero
                // is used: a negative balance asks for a hero of that class, a positive one for a
                // unit. Example: one hero and one unit of class 2 give 1 - 2 = -1, so a class 2
                // hero is sought.
                int[] unbalancedList = GetUnbalanedClassList();

                for (int i = 1; i < 4; ++i) // 균형이 맞지 않는 직업이 우선순위.
                {
                    if (unbalancedList[i] == 0)
                        continue;

                    // Once an index is found, the remaining classes are skipped. A class with no
                    // matching offered card returns -1, so the next class is tried.
                    if (recommandIndex >= 0)
                        continue;

                    recommandIndex = GetClassIndex((eJobClass)i, unbalancedList[i] < 0);                    
                }

                // Next, a class that has exactly one hero in the deck asks for a second hero of
                // that class, checked in the order Spear, Rider, Archer.
                if (recommandIndex == -1 && isOneHeroClass(eJobClass.Spear))
                    recommandIndex = GetClassIndex(eJobClass.Spear, true);

                if (recommandIndex == -1 && isOneHeroClass(eJobClass.Rider))
                    recommandIndex = GetClassIndex(eJobClass.Rider, true);

                if (recommandIndex == -1 && isOneHeroClass(eJobClass.Archer))
                    recommandIndex = GetClassIndex(eJobClass.Archer, true);

                if (recommandIndex == -1)
                {
                    // Then any class from 1 to 3 with no heroes or units in the deck asks for a
                    // hero of that class.
                    unbalancedList = GetOwnClassList();
                    bool need_loop = true;
                    if (stage == 6)//6장째 남은 직업의 영웅을 보유중인지?
                    {
                        need_loop = false;
                    }
                    for (int i = 1; i < 4; ++i)
                    {
                        if (unbalancedList[i] != 0)
                            continue;

                        if (recommandIndex >= 0)
                            continue;

                        recommandIndex = GetClassIndex((eJobClass)i, true);
                    }
                }

                if (recommandIndex == -1)
                {
                    if (stage == 6)
                    {
                        // If there is still no slot, stage 6 picks slot 2 or 3 at random, since
                        // Range excludes the upper bound; other stages take the best offered hero
                        // of any class.
                        recommandIndex = UnityEngine.Random.Range(2, 4);
                    }
                    else
                    {
                        recommandIndex = GetIndexHero();
                    }
                }

            }                      

            // When no rule produced a slot, any of the slots 0 to 3 is picked at random.
            if (recommandIndex == -1)//갖고있는 카드도 없는 경우
            {
                recommandIndex = UnityEngine.Random.Range(0, 4);
            }
        }

        // recommandIndex must be 0 to 3 here; SetAsLastSibling draws the hand above the card in
        // that slot.
        hand.transform.SetParent(m_SourceCardRootList[recommandIndex], false);
        hand.transform.SetAsLastSibling();
        hand.SetActive(true);

        PlayerPrefs.SetInt(SoulzData.mainData.t_user.user_uid+"recommandIndex", recommandIndex);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// True only when exactly one deck card is a hero of the given job class; zero heroes, or two
    /// or more, give false.
    /// </summary>
    private bool isOneHeroClass(eJobClass find_jc)
	{
		int hero_count = 0;
		for (int i = 0; i < m_DeckDataList.Count; i++)
		{
			if(DefineValue.IsHero(m_DeckDataList[i].tid) && SoulzData.GetJobClass(m_DeckDataList[i]) == find_jc)
			{
				hero_count++;
			}
		}

		return hero_count == 1;
	}

    /// <summary>
    /// Per job class, each hero adds 1 and each non-hero, non-magic card subtracts 2, so a class
    /// with two heroes and one unit sums to 0. Job class values index four slots directly, so they
    /// must lie in 0 to 3; RecommandCard never reads slot 0.
    /// </summary>
    private int[] GetUnbalanedClassList()
    {
        int[] jobClassList = new int[4];

        for (int i = 0; i < m_DeckDataList.Count; ++i)
        {
            if (DefineValue.IsMagic(m_DeckDataList[i].tid))//unit, hero만.
                continue;
            
            eJobClass jobclass = SoulzData.GetJobClass(m_DeckDataList[i]);
            if (DefineValue.IsHero(m_DeckDataList[i].tid))
            {
                jobClassList[(int)jobclass]++;
            }
            else
            {
                jobClassList[(int)jobclass] -= 2;
            }
        }

        return jobClassList;
    }

    /// <summary>
    /// Counts heroes and units per job class without weighting; a zero entry means the deck holds
    /// no such card of that class.
    /// </summary>
    private int[] GetOwnClassList()
    {
        int[] jobClassList = new int[4];

        for (int i = 0; i < m_DeckDataList.Count; ++i)
        {
            if (DefineValue.IsMagic(m_DeckDataList[i].tid))//unit, hero만.
                continue;

            eJobClass jobclass = SoulzData.GetJobClass(m_DeckDataList[i]);
            jobClassList[(int)jobclass]++;
        }

        return jobClassList;
    }

    /// <summary>
    /// Returns the slot index in m_SourceDataList of the best offered card of the given class, or
    /// -1 if there is none. With findHero true, only heroes qualify, ranked by training_cnt and
    /// then by higher CalCost; with false, only non-magic non-heroes qualify, ranked by CalCost. On
    /// an equal rank, the earlier slot stays.
    /// </summary>
    private int GetClassIndex(eJobClass find_jc, bool findHero)
    {
        int find_index = -1;
        int hero_training_count = 0;
        CardData card_data = null;

        for (int i = 0; i < m_SourceDataList.Count; ++i)
        {
            CardData _data = m_SourceDataList[i];

            if (_data.origin_uid != 0)
            {
                _data = SoulzData.FindCard(_data.origin_uid);
            }

            if (DefineValue.IsMagic(_data.tid))
                continue;

            if (!DefineValue.IsHero(_data.tid) && findHero != false )
                continue;

            if (DefineValue.IsHero(_data.tid) && !findHero)
                continue;

            eJobClass _jc = SoulzData.GetJobClass(_data);
            if (_jc == find_jc)
            {
                if (findHero)
                {
                    // hero_training_count starts at 0, so a first hero with training_cnt 0 enters
                    // through the equal branch while card_data is still null.
                    if (hero_training_count < _data.training_cnt)
                    {
                        hero_training_count = _data.training_cnt;
                        find_index = i;
                        card_data = _data;
                    }
                    else if (hero_training_count == _data.training_cnt)
                    {
                        if (card_data != null)
                        {
                            if (GameUtil.CalCost(_data) > GameUtil.CalCost(card_data))
                            {
                                find_index = i;
                                card_data = _data;
                            }
                        }
                        else
                        {
                            find_index = i;
                            card_data = _data;
                        }
                    }
                }
                else
                {
                    if (card_data != null)
                    {
                        if (GameUtil.CalCost(_data) > GameUtil.CalCost(card_data))
                        {
                            find_index = i;
                            card_data = _data;
                        }
                    }
                    else
                    {
                        find_index = i;
                        card_data = _data;
                    }
                }
               
            }
        }

        return find_index;
    }

    /// <summary>
    /// Uses the same hero ranking as GetClassIndex, without a class filter. Example: slot 1 with
    /// training 2 and cost 3, and slot 3 with training 2 and cost 5, give 3.
    /// </summary>
    private int GetIndexHero()
    {
        int find_index = -1;
        int hero_training_count = 0;
        CardData card_data = null;

        for (int i = 0; i < m_SourceDataList.Count; ++i)
        {
            CardData _data = m_SourceDataList[i];

            if (_data.origin_uid != 0)
            {
                _data = SoulzData.FindCard(_data.origin_uid);
            }

            if (!DefineValue.IsHero(_data.tid))
                continue;

            if (hero_training_count < _data.training_cnt)
            {
                hero_training_count = _data.training_cnt;
                find_index = i;
                card_data = _data;
            }
            else if (hero_training_count == _data.training_cnt)
            {
                if (card_data != null)
                {
                    if (GameUtil.CalCost(_data) > GameUtil.CalCost(card_data))
                    {
                        find_index = i;
                        card_data = _data;
                    }
                }
                else
                {
                    find_index = i;
                    card_data = _data;
                }
            }           
        }

        return find_index;
    }

    SafeCoroutine coCreateEffect;
    /// <summary>
    /// Shows one offered slot's effect and card every 0.5 seconds, stopping at the number of
    /// offered cards.
    /// </summary>
    private IEnumerator coCreate_SourceCardEffect()
    {
        for (int i = 0; i < 4; ++i)
        {
            if (i >= m_SourceDataList.Count)
            {
                break;
            }
            
            m_SourceCardEffectList[i].SetActive(true);
            m_SourceCardList[i].gameObject.SetActive(true);

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Clears m_SourceDataList too, so GetClassIndex and GetIndexHero find nothing until
    /// Create_SourceCardList reloads it.
    /// </summary>
    private void DestroySourceCards()
    {
        foreach (var item in m_SourceCardList)
        {
            Destroy(item.gameObject);
        }

        m_SourceCardList.Clear();
        m_SourceDataList.Clear();
    }

    private void OnClick_Card(UICardBase_N _card)
    {
        // The exchange panel is moved to the clicked card's position before it is shown with that
        // card's data.
        m_ExchangeSelected.transform.position = _card.transform.position;
        m_ExchangeSelected.ShowUI(_card.gameObject, _card.GetCardData(), UIDeck_ExchangeSelected.eButtonType.Arena, OnClick_UICard_Source);
    }


    /// <summary>
    /// Confirm handler of the exchange panel: it clears the suggestion and its pending hint even
    /// when _data is null, then sends the pick.
    /// </summary>
    private void OnClick_UICard_Source(CardData _data)
    {
        recommandIndex = -1;
        CancelInvoke("RecommandCard");

        if (hand != null)
            hand.SetActive(false);

        if (_data == null)
            return;
        
        // The panel may hold the resolved original card rather than the offered entry; in that
        // case the offered entry whose origin_uid equals its uid is sent instead.
        if (!m_SourceDataList.Contains(_data))
        {
            _data = m_SourceDataList.Find(item=>item.origin_uid == _data.uid);
        }

        m_ExchangeSelected.gameObject.SetActive(false);
        // The callback rebuilds both rows from the updated data. If the deck is then complete, a
        // loading indicator shows for 1 second, and then this popup and the lobby panels are
        // hidden and the deck start popup opens.
        Net.Instance.SelectArenaCardReq(_data, () =>
        {
            RefreshUI();

            if (SoulzData.IsReadyArenaDeck())
            {
                UILoadingPanel.ShowUIHelper(eLoadingWaitType.ShowIndicator_WithoutErrorPopup_5sec);

                this.WaitCoroutine(1.0f, () =>
                {
                    UILoadingPanel.HideUIHelper();

                    HideUISelf();
                    UIManager.Instance.HideUI_N<UIQMenuPanel>();
                    UIManager.Instance.HideUI_N<UILobbyBottomPanel>();
                    UIManager.Instance.HideUI_N<UILobbyZoneMenu>();

                    UIManager.Instance.ShowUI_N<UIPopUp_DeckStartNew>();
                });
            }
        });
    }
    #endregion
}

/*
 * Shows the result popup after a single battle. ShowUI unpacks an EndSingleBattleData and three
 * flags, hides every button, note and award slot, then chooses a fail, already-cleared or
 * first-clear layout. Only a first clear builds award cells for soul gold, soul stone, experience
 * and up to three cards. InitOnce must run before any of this; it finds the child objects by path,
 * wires the buttons and fills m_layout, and ShowUI calls it first. Button handlers route through
 * the static MenuSelectProcess, which returns to the lobby, replays the same challenge or starts
 * the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TBL;
using TBL.DataTable;
using System.Text;


/// <summary>
/// Opened through ShowUIHelper, whose four arguments reach ShowUI as a params array that is
/// unpacked by position.
/// </summary>
public class UIPopUp_ChallengeAward : UIPopupBase {
    private UnityEngine.GameObject m_alreadyClearText;
    private UnityEngine.GameObject m_failText;


    private UnityEngine.UI.Text m_clearedText;
    private Transform m_AwardsGrid;
    /// <summary>
    /// Keys for the buttons that ShowUI switches as a group. Every key must be present in m_layout
    /// after InitOnce, because ShowUI indexes the entries directly and would throw on a missing
    /// key.
    /// </summary>
    private enum eLayout
    {
        RetryBtn,
        NextStageBtn,
        QuickBattleBtn,
        BattleTutorialBtn,
        GotoHomeBtn_HandGuide,
    };
    private Dictionary<eLayout, UnityEngine.GameObject> m_layout = new Dictionary<eLayout, UnityEngine.GameObject>();
    /// <summary>
    /// The three card slots in display order. Index i here matches index i of the cards list built
    /// in ShowUI, so the Add order in InitOnce must stay Card01, Card02, Card03.
    /// </summary>
    private List<Transform> m_cardRoots = new List<Transform>();
    public enum MenuType
    {
        GotoLobby,      //로비이동
        OneMoreStage,   //다시하기
        PlayNextStage,  //다음스테이지하기
    };
    /// <summary>
    /// Guards InitOnce so listeners are added only once even though ShowUI calls it on every open.
    /// </summary>
    private bool isInited = false;
    /// <summary>
    /// Result passed to the latest ShowUI call.
    /// </summary>
    EndSingleBattleData m_data = null;

    public override void InitOnce()
    {
        if (isInited == true)
            return;
        // The lobby button is not stored in m_layout, so ShowUI's reset never hides it and it
        // stays available in every layout.
        UISoulzButton BtnLobby = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Buttons/Lobby_button/btn_Area");
        BtnLobby.gameObject.SetActive(true);
        BtnLobby.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClick_ConfirmButton));

        // Dictionary.Add throws on a duplicate key, so the map is emptied before the five entries
        // are added.
        m_layout.Clear();
        m_layout.Add(eLayout.NextStageBtn, transform.Find("Buttons/Battle_button").gameObject);
        var BtnNextStage = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Buttons/Battle_button/btn_Area");
        BtnNextStage.gameObject.SetActive(true);
        BtnNextStage.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClick_NextStageButton));

        m_layout.Add(eLayout.RetryBtn, transform.Find("Buttons/Retry_button").gameObject);
        var BtnRetry = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Buttons/Retry_button/btn_Area");
        BtnRetry.gameObject.SetActive(true);
        BtnRetry.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClick_RetryButton));

        //이전화면으로 이동.
        var goToHomeBtn = this.transform.Find("Buttons/Lobby_button").gameObject;

        m_layout.Add(eLayout.QuickBattleBtn, transform.Find("Buttons/QuickBattle_button").gameObject);
        var BtnQuickBattle = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Buttons/QuickBattle_button/btn_Area");
        BtnQuickBattle.gameObject.SetActive(true);
        BtnQuickBattle.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClick_QuickBattleButton));

        m_layout.Add(eLayout.BattleTutorialBtn, transform.Find("Buttons/Tutorial_button").gameObject);
        var BtnBattleTutorial = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Buttons/Tutorial_button/btn_Area");
        BtnBattleTutorial.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClick_BattleTutorialButton));

        m_AwardsGrid = this.transform.Find("Awards");
        // The NoAwards container stays active from here on; ShowUI toggles only its two child
        // notes.
        this.transform.Find("NoAwards").gameObject.SetActive(true);
        m_alreadyClearText = transform.Find("NoAwards/Already_text").gameObject;
        m_failText = transform.Find("NoAwards/Fail_text").gameObject;
        UnityEngine.Transform cardRoot1 = this.transform.Find("Awards/Card/Cards/Card01/Card_root");
        UnityEngine.Transform cardRoot2 = this.transform.Find("Awards/Card/Cards/Card02/Card_root");
        UnityEngine.Transform cardRoot3 = this.transform.Find("Awards/Card/Cards/Card03/Card_root");
        m_cardRoots.Add(cardRoot1);
        m_cardRoots.Add(cardRoot2);
        m_cardRoots.Add(cardRoot3);
        m_clearedText = SoulzUnityExtention.FindChild<UnityEngine.UI.Text>(this.transform, "Title/Cleared_text");
        
        // Registering the hand guide as a layout entry means ShowUI hides it by default, and only
        // the stage-1 check at the end of ShowUI turns it on.
        m_layout.Add(eLayout.GotoHomeBtn_HandGuide, SoulzFactory.Instance.CreateUIPartHandGuide(goToHomeBtn.transform));
        // Both title-bar callbacks go to the lobby.
        CreateTitleTop().InitOnce(
            () => {
                MenuSelectProcess(MenuType.GotoLobby);
            }
            , () => {
                MenuSelectProcess(MenuType.GotoLobby);
            }
            , null
            , null
            , null
        );
		
		GameUtil.CheckAssignAll<eLayout>( m_layout );
		
        isInited = true;
    }
    /// <summary>
    /// Clicks are ignored while the popup is inactive or while a delay is pending; each accepted
    /// click sets a 1-second delay, so a double tap starts the next stage only once.
    /// </summary>
    private void OnClick_NextStageButton()
    {
        if (gameObject.activeSelf == false)
            return;
        if(InputDelayManager.Instance.HasDelay() == true)
        {
            return;
        }
        InputDelayManager.Instance.SetDelay(1f);
        MenuSelectProcess(MenuType.PlayNextStage);
    }
    /// <summary>
    /// Uses the same 1-second click throttle. Before replaying, it pings the server with a loading
    /// indicator shown; the indicator is hidden in the callback, and only a successful ping replays
    /// the stage, otherwise an unstable-network popup opens.
    /// </summary>
    private void OnClick_RetryButton()
    {
        if (gameObject.activeSelf == false)
            return;
        if( InputDelayManager.Instance.HasDelay() == true )
        {
            return;
        }
        InputDelayManager.Instance.SetDelay(1f);

        UILoadingPanel.ShowUIHelper(eLoadingWaitType.ShowIndicator_WithoutErrorPopup_10sec);
        Util.StartSafeCoroutine(SoulzMain.Instance, Net.Instance.coSendPing((bool __enableNetwork) =>
        {
            UILoadingPanel.HideUIHelper();
            if (__enableNetwork)
            {
                MenuSelectProcess(MenuType.OneMoreStage);
            }
            else
            {
                UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00010");
            }
        }));
    }

    /// <summary>
    /// Skips null slots, which occur when a card-root path is not found in InitOnce.
    /// </summary>
    public void ShowCardRoot()
    {
        m_cardRoots.ForEach((it) =>
        {
            if (it != null)
            {
                it.gameObject.SetActive(true);
            }
        });
    }

    public void HideCardRoot()
    {
        m_cardRoots.ForEach((it) =>
        {
            if (it != null)
            {
                it.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Chooses by tutorial progress. If deck selection is not yet done, the start-deck popup opens
    /// first. If the first battle is not yet done, the deck panel opens. Otherwise a matchmade
    /// battle starts. While another panel covers this one, the card roots are hidden and are shown
    /// again from that panel's close callback.
    /// </summary>
    private void OnClick_QuickBattleButton()
    {
        if(TutorialManager.Instance.IsClearTutorial_FirstDeckSelect() == false)
        {
            HideCardRoot();

            UIPopUp_StartDeckSelect.ShowUIHelper(__ret => {
                // Shown again whatever the result, then hidden once more only when a deck was
                // chosen and the deck panel is about to cover the popup.
                ShowCardRoot();

                if (__ret == UIPopUp_StartDeckSelect.eResult.SelectedDeck)
                {
                    HideCardRoot();

                    UIDeckPanel_New.ShowUIHelper_Battle(() =>
                    {
                        ShowCardRoot();
                    });
                }
            });
        }
        else if (TutorialManager.Instance.IsClearTutorial_FirstBattle() == false)
        {
            HideCardRoot();

            UIDeckPanel_New.ShowUIHelper_Battle(() =>
            {
                ShowCardRoot();
            });
        }
        else 
        {
            StartBattle_Process(this);
        }
    }
    /// <summary>
    /// Static so it can run without this popup; a null panel just skips the card-root toggling.
    /// </summary>
    public static void StartBattle_Process(UIPopUp_ChallengeAward _challAwardPanel)
    {
        // The wait panel appears before the deck check; cancelling it disconnects and returns to
        // the lobby.
        UIBattleWaitPanel.ShowUIHelper(BattleNetMode.battle, delegate ()
        {
            BattlenetController.Instance.Disconnect_And_GoToLobby();
        });
        ulong deck_uid = 0;
        Net.DeckData selected_set = SoulzData.GetSavedLastDeck();
        if (selected_set != null)
            deck_uid = selected_set.uid;
        // With no saved deck, no battle is requested: the wait panel closes and the deck panel
        // opens instead.
        if (null == selected_set)
        {
            UIManager.Instance.HideUI_N<UIBattleWaitPanel>();
            if (_challAwardPanel != null)
                _challAwardPanel.HideCardRoot();
            UIDeckPanel_New.ShowUIHelper_Battle(() =>
            {
                if (_challAwardPanel != null)
                    _challAwardPanel.ShowCardRoot();
            });
            return;
        }
        // Connects with the deck uid handed back in the callback. The wait panel is hidden when
        // ConnectBattle reports back, or right away if the request fails.
        Net.Instance.ReqBattle(deck_uid, BattleNetMode.battle, 0, delegate (bool _result, ulong _deck_uid, Net.AckBase _ack)
        {
            if (_result == true)
            {
                BattleNet.Instance.ConnectBattle(_deck_uid, 0, false, delegate (int _server_error_code)
                {
                    UIManager.Instance.HideUI_N<UIBattleWaitPanel>();
                });
            }
            else
            {
                UIManager.Instance.HideUI_N<UIBattleWaitPanel>();
            }
        });

    }

    /// <summary>
    /// Central exit for every button. GotoLobby sets the lobby start option to ShowChallengePanel
    /// before disconnecting. OneMoreStage replays the current challenge as a regame, and
    /// PlayNextStage moves on to the next table.
    /// </summary>
    static void MenuSelectProcess(MenuType _menu_type)
    {
        switch(_menu_type)
        {
            case MenuType.GotoLobby:
                SoulzMain.Instance.m_LobbyStartOption = eLobbyStartOption.ShowChallengePanel;
                BattlenetController.Instance.Disconnect_And_GoToLobby();
                break;
            case MenuType.OneMoreStage:
                Connect_Single_Process(BattleNet.Instance.GetChallengeTid(), true);
                break;
            case MenuType.PlayNextStage:
                PlayNextStage();
                break;
        }
    }

    public override void ManagedRefresh()
    {
        base.ManagedRefresh();
    }

    /// <summary>
    /// Looks up the challenge after the current one. If it is a Challenge-mode stage that is still
    /// locked, the stage's locked message is shown and nothing starts.
    /// </summary>
    public static void PlayNextStage()
    {
        int challenge_tid = BattleNet.Instance.GetChallengeTid();
        TBL.ChallengeTable.Challenge __next_challenge = GameUtil.GetNextChallengeTable(challenge_tid);
		ContentsInfo_Challenge __nextCI = ContentsManager.Instance.GetSingleChallengeInfo(__next_challenge.DisplayNum);

        if (DataTableExtention.ModeTypeToEnum(__next_challenge) == eSingleModeType.Challenge && __nextCI.isLocked)
        {
            UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, __nextCI.lockedMessage, null);
            return;
        }

        if (__next_challenge != null)
        {
            Connect_Single_Process(__next_challenge.ID, false);
        }
    }
    /// <summary>
    /// An unknown tid returns silently. Tables flagged as replay-from-file run locally through
    /// ExcuteReplayChallenge with no server request. Any other table requests a single-mode battle
    /// with deck uid 0, and a failed request sends the player back to the lobby.
    /// </summary>
    private static void Connect_Single_Process(int _challenge_tid, bool _is_regame)
    {
        var challengeTable = TBL.ChallengeTable.ChallengeManager.GetData(_challenge_tid);
        if (challengeTable == null)
            return;
        if (DataTableExtention.IsReplayFromFile(challengeTable) == true)
        {
            SoulzMain.Instance.ExcuteReplayChallenge(_challenge_tid);
            return;
        }
        Net.Instance.ReqBattle(0, BattleNetMode.single, 0, delegate (bool __result, ulong __deck_uid, Net.AckBase __ack)
        {
            if (__result == true)
            {
                // Shown only after the request succeeds; cancelling it also hides any loading
                // panel before leaving.
                UIBattleWaitPanel.ShowUIHelper(BattleNetMode.single, delegate ()
                {
                    UILoadingPanel.HideUIHelper();
                    BattlenetController.Instance.Disconnect_And_GoToLobby();
                });

                // A retry reconnects as a regame of the same tid, while the next stage connects as
                // a new single battle using the deck uid from the request.
                if (_is_regame == true)
                {
                    BattleNet.Instance.ConnectRegame(_challenge_tid, false, delegate (int _server_error_code)
                    {
                        UIBattleWaitPanel.HideUIHelper();
                        UILoadingPanel.HideUIHelper();
                    }
                    );
                }
                else
                {
                    BattleNet.Instance.ConnectSingle(__deck_uid, _challenge_tid, delegate (int _server_error_code)
                    {
                        UILoadingPanel.HideUIHelper();
                        UIBattleWaitPanel.HideUIHelper();
                    }
                    );
                }
            }
            else
            {
                BattlenetController.Instance.Disconnect_And_GoToLobby();
            }
        });
    }
    /// <summary>
    /// Argument order must match the casts in ShowUI: data, already-cleared flag, cleared flag,
    /// then tid.
    /// </summary>
    public static void ShowUIHelper(EndSingleBattleData endSingleData, bool is_already_clear, bool is_clear, int last_cleared_challenge_tid)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_ChallengeAward>(endSingleData, is_already_clear, is_clear, last_cleared_challenge_tid);
    }
    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);

        // Parameters are cast by position; passing fewer than four, or the wrong types, throws
        // here. last_cleared_challenge_tid is read but not used further.
        var index = 0;
        m_data = (EndSingleBattleData)_params[index++];
        var is_already_clear = (bool)_params[index++];
        var is_clear = (bool)_params[index++];
        var last_cleared_challenge_tid = (int)_params[index++];

        // The stage title and button rules come from the challenge BattleNet reports, not from
        // m_data.
        int challenge_tid = BattleNet.Instance.GetChallengeTid();
        var battle_challenge_table = TBL.ChallengeTable.ChallengeManager.GetData(challenge_tid);

        // Resets all buttons, notes, the awards grid and the award slots so nothing from a
        // previous opening remains before one layout is chosen.
        m_layout.Values.ToList().ForEach(it => { it.SetActive(false); });
        m_failText.gameObject.SetActive(false);
		m_AwardsGrid.gameObject.SetActive(false);
        m_alreadyClearText.gameObject.SetActive(false);
        for (int i = 0; i < m_cardRoots.Count; ++i)
        {
            RemoveChildren(m_cardRoots[i]);
        }
        var soul_gold_root = this.transform.Find("Awards/General/AwardsGrid/UICellSoulGold_root");
        var soul_stone_root = this.transform.Find("Awards/General/AwardsGrid/UICellSoulStone_root");
        var soul_exp_root = this.transform.Find("Awards/General/AwardsGrid/UICellSoulExp_root");
        RemoveChildren(soul_gold_root);
        RemoveChildren(soul_stone_root);
        RemoveChildren(soul_exp_root);
        var soul_gold = m_data.soul_gold;
        var soul_stone = m_data.soul_stone;
        var soul_exp = m_data.add_exp;
        // Always holds three entries, with null for an empty slot, so each index lines up with
        // m_cardRoots. For example, if card0 is set and award0_count is 3, slot one later shows
        // "3".
        List<Net.CardData> cards = new List<Net.CardData>();

        Net.CardData cardData = null;
        if (m_data.card0 != null)
        {
            cardData = m_data.card0.ShallowCopy();
            cardData.piece_cnt = m_data.award0_count;
        }
        cards.Add(cardData);

        Net.CardData cardData1 = null;
        if (m_data.card1 != null)
        {
            cardData1 = m_data.card1.ShallowCopy();
            cardData1.piece_cnt = m_data.award1_count;
        }
        cards.Add(cardData1);

        Net.CardData cardData2 = null;
        if (m_data.card2 != null)
        {
            cardData2 = m_data.card2.ShallowCopy();
            cardData2.piece_cnt = m_data.award2_count;
        }
        cards.Add(cardData2);

        var next_challenge = GameUtil.GetNextChallengeTable(challenge_tid);
        bool is_locked_next_challenge = false;
        bool clear_all_stage = false;
        bool can_go_challenge = false;
        // No next table means every stage is cleared, which rules out the next-stage button.
        clear_all_stage = (next_challenge == null);
        is_locked_next_challenge = GameUtil.IsLockedNextChallengeStage(battle_challenge_table, next_challenge);
        bool is_singleMode_challenge = false;
        if (DataTableExtention.ModeTypeToEnum(battle_challenge_table) == eSingleModeType.Challenge)
        {
            // Compares the cleared tid with the current DisplayNum. For example, with a cleared
            // value of 4 and DisplayNum 6, this is true and the next-stage button stays hidden.
            // Basic mode always leaves it false.
            is_singleMode_challenge = (SoulzData.GetClearedChallengeTid() < battle_challenge_table.DisplayNum);
        }
        else if (DataTableExtention.ModeTypeToEnum(battle_challenge_table) == eSingleModeType.Basic)
        {
            is_singleMode_challenge = false;
        }
        // The next-stage button is allowed only when a next table exists, it is unlocked and the
        // check above is false.
        if (clear_all_stage == true || is_singleMode_challenge == true || is_locked_next_challenge == true)
            can_go_challenge = false;
        else
            can_go_challenge = true;
        // Challenge-mode stages from DisplayNum 5 upward whose next stage is locked show the
        // tutorial button in every layout.
        bool is_HideNextButton_inCampagin = false;
        if (DataTableExtention.ModeTypeToEnum(battle_challenge_table) == eSingleModeType.Challenge && battle_challenge_table.DisplayNum >= 5)
        {
            if (is_locked_next_challenge == true)
            {
                is_HideNextButton_inCampagin = true;
            }
        }
        // True for Challenge-mode stages with DisplayNum 5 or more, including 5; with Basic mode,
        // this decides whether the quick-battle button appears.
        bool is_big_than_5 = false;
        if (DataTableExtention.ModeTypeToEnum(battle_challenge_table) == eSingleModeType.Challenge && battle_challenge_table.DisplayNum >= 5)
        {
            is_big_than_5 = true;
        }

        SoulzUnityExtention.FindChild<UnityEngine.UI.Text>(this.transform, "Title/Title_text").text = TableLocalize.Text_StageName(battle_challenge_table);
        // The stage number is the table's DisplayNum placed into the localized STR_CHAPTER format.
        SoulzUnityExtention.FindChild<UnityEngine.UI.Text>(this.transform, "Title/Stage_num").text = Util.Format(TableUtil.GetString((int)eStringID.STR_CHAPTER), battle_challenge_table.DisplayNum);

        // Exactly one of three layouts is used. Retry appears only after a failure, and the
        // next-stage button never does. An already-cleared stage gets the note without rewards,
        // and only a first clear opens the awards grid.
        if (is_clear == false)
        {
            m_clearedText.text = TableUtil.GetString(eStringID.CONGRATULATIONS2);
            m_failText.gameObject.SetActive(true);
            m_layout[eLayout.RetryBtn].SetActive(true);
            if (DataTableExtention.ModeTypeToEnum(battle_challenge_table) == eSingleModeType.Basic || is_big_than_5)
            {
                m_layout[eLayout.QuickBattleBtn].SetActive(true);
            }
            if (is_HideNextButton_inCampagin == true)
            {
                m_layout[eLayout.BattleTutorialBtn].SetActive(true);
            }
        }
        else if (is_already_clear == true)
        {
            m_clearedText.text = TableUtil.GetString(eStringID.GOOD_PLAY);
            m_alreadyClearText.gameObject.SetActive(true);
            if (DataTableExtention.ModeTypeToEnum(battle_challenge_table) == eSingleModeType.Basic || is_big_than_5)
            {
                m_layout[eLayout.QuickBattleBtn].SetActive(true);
            }
            if (can_go_challenge == true)
            {
                m_layout[eLayout.NextStageBtn].SetActive(true);
            }
            if (is_HideNextButton_inCampagin == true)
            {
                m_layout[eLayout.BattleTutorialBtn].SetActive(true);
            }
        }
        else
        {
            m_clearedText.text = TableUtil.GetString(eStringID.GOOD_PLAY);
            m_AwardsGrid.gameObject.SetActive(true);
            if (DataTableExtention.ModeTypeToEnum(battle_challenge_table) == eSingleModeType.Basic || is_big_than_5)
            {
                m_layout[eLayout.QuickBattleBtn].SetActive(true);
            }
            if (can_go_challenge == true)
            {
                m_layout[eLayout.NextStageBtn].SetActive(true);
            }
            if (is_HideNextButton_inCampagin == true)
            {
                m_layout[eLayout.BattleTutorialBtn].SetActive(true);
            }
            {
                Net.ItemData itemData = null;
                // Each currency slot appears only for a positive amount; 0 or a negative value
                // hides it. The Add1 and Add2 objects beside the stone and experience slots follow
                // the same flag.
                if( soul_gold > 0 )
                {
                    soul_gold_root.gameObject.SetActive(true);
                    itemData = new Net.ItemData();
                    itemData.tid = 4001;
                    itemData.cnt = soul_gold;
                    // The fixed tid set just above selects which award cell the factory builds,
                    // and SetData then fills in the count.
                    UIAwardItem_N item = SoulzFactory.Instance.CreateUIAwardItem_N(soul_gold_root, itemData.tid);
                    item.SetData(itemData);
                    item.gameObject.SetActive(true);
                }
                else
                {
                    soul_gold_root.gameObject.SetActive(false);
                }

				GameObject soul_stone_add = this.transform.Find ("Awards/General/AwardsGrid/Add1").gameObject;
                if ( soul_stone > 0 )
                {
					soul_stone_add.SetActive(true);
					soul_stone_root.gameObject.SetActive(true);
                    itemData = new Net.ItemData();
                    itemData.tid = 4002;
                    itemData.cnt = soul_stone;
                    UIAwardItem_N item = SoulzFactory.Instance.CreateUIAwardItem_N(soul_stone_root, itemData.tid);
                    item.SetData(itemData);
                    item.gameObject.SetActive(true);
                }
                else
                {
					soul_stone_add.SetActive(false);
                    soul_stone_root.gameObject.SetActive(false);
                }
				GameObject soul_exp_add = this.transform.Find ("Awards/General/AwardsGrid/Add2").gameObject;
				if ( soul_exp > 0 )
                {
					soul_exp_add.SetActive(true);
					soul_exp_root.gameObject.SetActive(true);
                    itemData = new Net.ItemData();
                    itemData.tid = 4006;
                    itemData.cnt = soul_exp;
                    UIAwardItem_N item = SoulzFactory.Instance.CreateUIAwardItem_N(soul_exp_root, itemData.tid);
                    item.SetData(itemData);
                    item.gameObject.SetActive(true);
                }
                else
                {
					soul_exp_add.SetActive(false);
                    soul_exp_root.gameObject.SetActive(false);
                }
            }
            // Counts the cards actually shown; when it stays 0, the whole card section is hidden.
            int cached_cnt = 0;
            for (int i=0;i< cards.Count; ++i)
            {
                if(cards[i] == null)
                {
                    // An empty slot hides the slot's parent object rather than the root itself.
                    m_cardRoots[i].parent.gameObject.SetActive(false);
                    continue;
                }

                var tbl = TBL.DataTable.CardManager.GetData(cards[i].tid);
                // Every awarded card is displayed with its table's default skill at level 1 and
                // item level 1, and hero cards also take their base_id from the table's CardType.
                cards[i].skill1_tid = tbl.DefaultSkill;
                cards[i].skill1_level = 1;
                cards[i].item_level = 1;

				if (DefineValue.IsHero(tbl.ID) == true) { 
					cards[i].base_id = tbl.CardType;
				}

                cached_cnt++;
                m_cardRoots[i].parent.gameObject.SetActive(true);
                SoulzUnityExtention.FindChild<UnityEngine.UI.Text>(m_cardRoots[i].parent, "Mutiple/Mutiple_num").text = (cards[i].piece_cnt).ToString();
                CardCategory cardType = DefineValue.GetCardCategory(cards[i].tid);
                // Hero-category cards use the hero-soul cell, and all others use the card cell.
                if (cardType == CardCategory.HERO)
                {
                    SoulzFactory.Instance.CreateUICellHeroSoul(m_cardRoots[i], cards[i]);
                }
                else
                {
                    SoulzFactory.Instance.CreateUICard_Nx2(m_cardRoots[i], cards[i]);
                }
            }
			m_AwardsGrid.Find ("Card").gameObject.SetActive (cached_cnt > 0);
        }

        m_TitleTopPanel.SetData(eTitleMenuID.BattleAward);

        // Runs last so it overrides the layout above. On Challenge stage 1 before the nickname
        // tutorial is cleared, the next-stage button is hidden and the hand guide on the lobby
        // button is shown.
        if (DataTableExtention.ModeTypeToEnum(battle_challenge_table) == eSingleModeType.Challenge && battle_challenge_table.DisplayNum == 1 && !TutorialManager.Instance.IsClearTutorial_NickName())
        {
            m_layout[eLayout.NextStageBtn].SetActive(false);
            m_layout[eLayout.GotoHomeBtn_HandGuide].SetActive(true);
        }
        
    }
    public override void HideUI()
    {
        base.HideUI();
    }
    /// <summary>
    /// Empty override, so the escape key does nothing while this popup is shown.
    /// </summary>
    public override void OnEscapeKeyPress()
    {
    }

    /// <summary>
    /// Hides the popup before leaving for the lobby.
    /// </summary>
    void OnClick_ConfirmButton()
    {
        HideUISelf();
        MenuSelectProcess(MenuType.GotoLobby);
    }

    /// <summary>
    /// Opens the challenge panel in Basic mode, keeping the card roots hidden until that panel's
    /// close callback runs.
    /// </summary>
    void OnClick_BattleTutorialButton()
    {
        HideCardRoot();
        UIChallengePanel.ShowUIHelper(eSingleModeType.Basic, () => { ShowCardRoot(); });
    }
}

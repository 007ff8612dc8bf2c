/*
 * Shows one of the player's saved decks as a grid of card views, with hero, spell and unit counts,
 * average cost and union info, and offers deck editing or battle buttons depending on how it was
 * opened. The static ShowUIHelper packs the open mode, friend match data, clan flag, title button
 * flags and a hide callback into an object array. ShowUI unpacks that array by position, sets
 * which buttons are visible and calls ReflashData, which rebuilds the card views for the selected
 * deck and saves the index to PlayerPrefsManager. Battle buttons go through
 * Connect_Battle_Process, which checks that the deck is full, calls Net.Instance.ReqBattle and
 * then connects through BattleNet while a wait panel is shown. Closing runs through HideProcess_1
 * and then HideProcess_Final, which may first ask to refuse a pending friend match, runs the hide
 * callback and restores lobby or battle-net state.
 */
using UnityEngine;
using System.Collections.Generic;
using TBL;
using TBL.DataTable;
using TBL.StringTable;
using UnityEngine.UI;
using Edelweiss.Coroutine;
using Card = TBL.DataTable.Card;
using CardManager = TBL.DataTable.CardManager;

/// <summary>
/// The child lookups and listeners in InitOnce run once per instance, guarded by isInited. ShowUI
/// reads its parameters again every time the panel opens.
/// </summary>
public class UIDeckPanel_New : UIPanelBase
{
    /// <summary>
    /// Decides which buttons are visible, which title menu id is set, which tutorial flow runs and
    /// how closing behaves. Deck is only the value used until ShowUI assigns one.
    /// </summary>
    private eDeckOpenType m_openType = eDeckOpenType.Deck;

    /// <summary>
    /// Passed to ReqBattle and ConnectBattle. A value above zero changes the wait panel's cancel
    /// path so the wait panel is not hidden explicitly there.
    /// </summary>
    private int clanBattle;
    public string friend_nick = string.Empty; // 친구 매칭 결과 
    /// <summary>
    /// RequestFreeBattleUser treats an empty room name as one case and a set name as the other. A
    /// set name is passed to ConnectFreeBattle, and closing the panel then asks before refusing the
    /// match.
    /// </summary>
    public string friend_room_name = string.Empty;  // 친구 매칭 결과 
    public ulong friend_uid;
    /// <summary>
    /// Deck currently shown, assigned only by ReflashData. Battle click handlers return early while
    /// it is null.
    /// </summary>
    private Net.DeckData m_deckData;
    private Transform m_uiCardRoot;
    /// <summary>
    /// Set to -1 by ShowUI and ManagedRefresh so that ReflashData's same-index early return is
    /// bypassed and the view is rebuilt.
    /// </summary>
    private int m_selectDeckIndex;
    /// <summary>
    /// Five tab buttons created in InitOnce; position i selects deck i in SoulzData.GetAllDeck().
    /// </summary>
    private List<UISoulzButton> m_deckButtons = new List<UISoulzButton>();
    private UnityEngine.UI.InputField m_deckNameInput;
    private UnityEngine.UI.Text m_heroCount;
    private UnityEngine.UI.Text m_magicCount;
    private UnityEngine.UI.Text m_unitCount;
    private UnityEngine.UI.Text m_costAve;
    private UnityEngine.UI.Text m_unionDesc;
    private UnityEngine.UI.Image m_unionMark;
    /// <summary>
    /// Card views created by ReflashData and destroyed by ClearUICards before each rebuild.
    /// </summary>
    private List<UICardBase_N> m_uiCards = new List<UICardBase_N>();
    /// <summary>
    /// Placeholder slots filling the deck up to DeckMaxCards; each one opens the editor when
    /// clicked.
    /// </summary>
    private List<GameObject> m_uiEmptyCards = new List<GameObject>();
    private GameObject m_battleBtn;

    private GameObject m_editorBtn;

    private GameObject m_aiMatchBtn;

    private GameObject m_aiMatchButton_Manager;

    private GameObject m_freeBattleBtn;

    private GameObject m_ClanBattleButton;
    /// <summary>
    /// Kept with m_isActiveBackButton so OnClick_Editor can reopen this panel with the same title
    /// bar buttons after editing.
    /// </summary>
    private bool m_isActiveExitButton;

    private bool m_isActiveBackButton;

    // 베틀 레이팅
    private UISoulzButton m_btnBattleRank;
    // 덱 편집
    private UISoulzButton m_btnDeckEditor;
    /// <summary>
    /// Hide callback from ShowUI parameter 7, invoked by HideProcess_Final after the panel hides.
    /// It is reset to null when ShowUI gets no parameters.
    /// </summary>
    private OnHide_Delegate m_OnHide_Event;
    /// <summary>
    /// Open modes handled by ShowUI and HideProcess_1. None matches none of their branches, so
    /// button visibility keeps its previous state.
    /// </summary>
    public enum eDeckOpenType
    {
        None,
        Deck,
        Battle_Friend,
        Battle,
        Battle_Clan
    } 
    public delegate void OnHide_Delegate();
    /// <summary>
    /// Guards InitOnce so listeners are not added again each time ShowUI calls it.
    /// </summary>
    private bool isInited = false;
    /// <summary>
    /// True when no friend room name was supplied. HideProcess_1 and
    /// ExitProcessByFreeBattleWaitPanel branch on this value.
    /// </summary>
    public bool RequestFreeBattleUser()
    {
        return (this.friend_room_name == string.Empty);
    }

    public bool isFreeBattleMode()
    {
        return this.m_openType == eDeckOpenType.Battle_Friend;
    }

    /// <summary>
    /// Finds children by fixed hierarchy paths and wires listeners. A renamed or moved child makes
    /// the lookup fail here.
    /// </summary>
    public override void InitOnce()
    {
        if (this.isInited)
        {
            return;
        }

        // 카드리스트 
        this.m_uiCardRoot = this.transform.Find("ScrollRect/Cards");

        // 덱 버튼들
        for( int i = 1; i <= 5; i ++)
        {
            string _child_path = string.Format("Deck/DeckSelectTab/DeckChangeButton/DeckButton{0}/btn_Area", i);

            UISoulzButton _deck_button = this.transform.FindChild<UISoulzButton>(_child_path);

            // A per-iteration copy is required because the for-loop variable is shared by every
            // lambda. Capturing i directly would make every tab call OnClick_DeckButton(5), the
            // value of i - 1 after the loop ends; the copy gives 0 to 4.
            int index = i - 1;
            _deck_button.onClick.AddListener(() => this.OnClick_DeckButton(index));

            this.m_deckButtons.Add(_deck_button);
        }

        // 덱 이름 
        this.m_deckNameInput = this.transform.FindChild<UnityEngine.UI.InputField>("Deck/Ttile");
        // Fires when editing ends, and EndInput may then send a rename to the server.
        this.m_deckNameInput.onEndEdit.AddListener(this.EndInput);
        
        // 덱 영웅 스펠 유닛 수
        this.m_heroCount = this.transform.FindChild<UnityEngine.UI.Text>("Deck/SortingTab/Hero/Text");
        this.m_magicCount = this.transform.FindChild<UnityEngine.UI.Text>("Deck/SortingTab/Spell/Text");
        this.m_unitCount = this.transform.FindChild<UnityEngine.UI.Text>("Deck/SortingTab/Unit/Text");
        this.m_costAve = this.transform.FindChild<UnityEngine.UI.Text>("Deck/SortingTab/CostAve/Text");

        this.m_unionDesc = this.transform.FindChild<UnityEngine.UI.Text>("Deck/UnionAbility/Title");
        this.m_unionMark = this.transform.FindChild<UnityEngine.UI.Image>("Deck/UnionAbility/Title/Section_icon");

        // 컨트롤러 버튼 
        this.m_battleBtn = this.transform.Find("ButtonGroup/BattleButton").gameObject;
        this.m_editorBtn = this.transform.Find("ButtonGroup/EditorButton").gameObject;

        this.m_aiMatchBtn = this.transform.Find("ButtonGroup/AIMatchButton").gameObject;
        this.m_aiMatchButton_Manager = this.transform.Find("ButtonGroup/AIMatchButton_Manager").gameObject;

        this.m_freeBattleBtn = this.transform.Find("ButtonGroup/FriendMatchButton").gameObject;

        this.m_ClanBattleButton = this.transform.Find("ButtonGroup/ClanBattleButton").gameObject;

        this.m_btnBattleRank = this.transform.FindChild<UISoulzButton>("ButtonGroup/BattleButton/btn_Area");
        this.m_btnBattleRank.onClick.AddListener(this.OnClick_Battle);
        this.m_btnDeckEditor = this.transform.FindChild<UISoulzButton>("ButtonGroup/EditorButton/btn_Area");
        this.m_btnDeckEditor.onClick.AddListener(this.OnClick_Editor);

        this.transform.FindChild<UISoulzButton>("ButtonGroup/AIMatchButton/btn_Area").onClick.AddListener(this.OnClick_AiMatch);

        // Both AI buttons share one handler. ShowUI shows only the Manager variant, and only in
        // Deck mode.
        this.transform.FindChild<UISoulzButton>("ButtonGroup/AIMatchButton_Manager/btn_Area").onClick.AddListener(this.OnClick_AiMatch);
        this.transform.FindChild<UISoulzButton>("ButtonGroup/FriendMatchButton/btn_Area").onClick.AddListener(this.OnClick_FreeBattle);
        this.transform.FindChild<UISoulzButton>("ButtonGroup/ClanBattleButton/btn_Area").onClick.AddListener(this.OnClick_ClanBattle);
       
        this.transform.FindChild<UISoulzButton>("Navi/Left/btn_Area").onClick.AddListener(this.OnClick_Prev);
        this.transform.FindChild<UISoulzButton>("Navi/Right/btn_Area").onClick.AddListener(this.OnClick_Next);

        // OnClick_Exit is passed for the first two handlers, so both title bar buttons go through
        // HideProcess_1.
        this.CreateTitleTop().InitOnce(this.OnClick_Exit, this.OnClick_Exit, this.PopUp_SoulCashPanel, this.PopUp_HelpPanel, null);

   

        this.isInited = true;
        
    }

    /// <summary>
    /// Wraps backwards, for example from index 0 with three decks to index 2.
    /// </summary>
    private void OnClick_Prev()
    {
        int _selected_index = this.m_selectDeckIndex - 1;
        if(_selected_index < 0)
        {
            _selected_index = SoulzData.GetAllDeck().Count - 1;
        }

        this.ReflashData(_selected_index);
    }

    /// <summary>
    /// Wraps forwards, for example from index 2 with three decks back to 0.
    /// </summary>
    private void OnClick_Next()
    {
        int _selected_index = this.m_selectDeckIndex + 1;
        if (_selected_index >= SoulzData.GetAllDeck().Count)
        {
            _selected_index = 0;
        }

        this.ReflashData(_selected_index);
    }

    private void Connect_Battle_Process(BattleNetMode battle_mode, bool _is_ai = false)
    {
        // Only a full deck may battle. Any card count below DeckMaxCards shows a system message
        // and sends no request.
        if (SoulzData.StringToCards(this.m_deckData.cards).Count < TableUtil.InitData.DeckMaxCards)
        {
            UIManager.Instance.LogSystemMsg(1200003014);

            return;
        }

        // The result callback runs later. It captures battle_mode and _is_ai, and reads clanBattle
        // and the friend fields as they are at that time.
        Net.Instance.ReqBattle(this.m_deckData.uid, battle_mode, clanBattle,
            (bool _result, ulong _deck_uid, Net.AckBase _ack) =>
            {
                if (_result == true)
                {
                    // Only changes the mode given to the wait panel: an AI match is requested as
                    // free_battle but shown as battle; the connect calls below still branch on the
                    // original battle_mode.
                    BattleNetMode battle_mode_set = battle_mode;
                    if (battle_mode == BattleNetMode.free_battle)
                    {
                        if (_is_ai == true)
                        {
                            battle_mode_set = BattleNetMode.battle;
                        }
                    }

                    // This cancel callback logs out and disconnects from BattleNet, then brings
                    // this panel back.
                    UIBattleWaitPanel.ShowUIHelper(battle_mode_set, ()=> 
                    {
                        BattleNet.Instance.Send(BattleNetPacketSend.BattleLogout); // 대기 중에 취소.

                        BattleNet.Instance.Disconnect();

                        // 성공처리 끝났다는걸 알려줄 수 없다;

                        if (battle_mode == BattleNetMode.battle) // 베틀넷모드는 바로 사라짐
                        {
							// For a clan battle only this panel is reactivated; the wait panel is
							// not hidden here.
							if(clanBattle>0)
							{
								 this.gameObject.SetActive(true);
							}
							else
							{
								UIManager.Instance.HideUI_N<UIBattleWaitPanel>();

								this.gameObject.SetActive(true);
							}
                           
                        }
                        else // 1대1 대전은 끝이 따로 없기 때문에...
                        {
                            UIManager.Instance.HideUI_N<UIBattleWaitPanel>();

                            this.gameObject.SetActive(true);
                        }
                    });

                    // Connects with the deck uid returned by the server. Each error callback hides
                    // the wait panel and reactivates this panel.
                    if (battle_mode == BattleNetMode.battle)
                    {
                        BattleNet.Instance.ConnectBattle(_deck_uid, clanBattle, _is_ai, (int _server_error_code) =>
                        {
                            // 덱이 파괴된 상태 or 게임머니가 부족합니다.. or 정해진 게임 횟수가 다 차버림..

                            UIManager.Instance.HideUI_N<UIBattleWaitPanel>();

                            this.gameObject.SetActive(true);
                        });
                    }
                    else if (battle_mode == BattleNetMode.free_battle)
                    {
                        BattleNet.Instance.ConnectFreeBattle(_deck_uid, this.friend_uid, this.friend_room_name, _is_ai, (int _server_error_code) =>
                        {
                            // 덱이 파괴된 상태 or 게임머니가 부족합니다.. or 정해진 게임 횟수가 다 차버림..

                            UIManager.Instance.HideUI_N<UIBattleWaitPanel>();

                            this.gameObject.SetActive(true);
                        });
                    }
                }
                else
                {
                    // ReqBattle reported failure, so the wait panel is hidden and this panel is
                    // shown again.
                    UIManager.Instance.HideUI_N<UIBattleWaitPanel>();

                    this.gameObject.SetActive(true);
                }
            });
    }

    private void OnClick_Battle()
    {
        if (this.m_deckData == null)
            return;

            this.Connect_Battle_Process(BattleNetMode.battle);
    }

    //클랜배틀 대전  버튼
    private void OnClick_ClanBattle()
    {
        // Clan battle uses the same BattleNetMode.battle path as a ranked battle; it differs only
        // in the clanBattle value passed along.
        if (this.m_deckData == null)
            return;

        this.Connect_Battle_Process(BattleNetMode.battle);
    }

    private void OnClick_FreeBattle()
    {
        if (this.m_deckData == null)
            return;

        // A friend match: free_battle with _is_ai left false, so ConnectFreeBattle receives
        // friend_uid and friend_room_name.
        this.Connect_Battle_Process(BattleNetMode.free_battle);
    }

    // 자유대전 버튼
    private void OnClick_AiMatch()
    {
        // Requests free_battle with _is_ai set, so the wait panel is shown in battle mode.
        if (this.m_deckData == null)
            return;

        this.Connect_Battle_Process(BattleNetMode.free_battle, true);
    }

    private void OnClick_Colletion()
    {
        
    }

    /// <summary>
    /// Also reached from empty card slots. A tutorial step that fires for the current mode (flow
    /// group 2 for Deck, 1 for Battle) consumes the click.
    /// </summary>
    private void OnClick_Editor()
    {
        bool _tut_result = false;
        if(this.m_openType == eDeckOpenType.Deck)
        {
            _tut_result = TutorialManager.Instance.CheckTutorialExcuteWithFlowGroup(eTutorialActivateLocation.LobbyDeckPanel_DeckEditClick, 2);
        }

        if(this.m_openType == eDeckOpenType.Battle)
        {
            _tut_result = TutorialManager.Instance.CheckTutorialExcuteWithFlowGroup(eTutorialActivateLocation.LobbyDeckPanel_DeckEditClick, 1);
        }

        if (_tut_result == true)
        {
            return;
        }

        this.HideUISelf();

        // When the editor closes, this panel is reopened with the stored mode, friend data and
        // button flags. The reopened panel gets a new hide callback that notifies LobbyController,
        // not the earlier m_OnHide_Event.
        UIDeckEditorN.ShowUIHelper(this.m_deckData.uid, this.m_openType, () =>
        {
            ShowUIHelper(this.m_openType, this.friend_uid, this.friend_nick, this.friend_room_name, this.clanBattle, this.m_isActiveExitButton, this.m_isActiveBackButton, () =>
            {
                if (LobbyController.Instance != null)
                {
                    LobbyController.Instance.OnHide_UIDeckPanel();
                }
            });

        });
    }

    private void OnClick_DeckButton(int _index)
    {
        this.ReflashData(_index);
    }

    /// <summary>
    /// Battle mode with no friend data, clan value 0, exit button shown and back button hidden.
    /// </summary>
    public static void ShowUIHelper_Battle(OnHide_Delegate _OnHideEvent)
    {
        ShowUIHelper(eDeckOpenType.Battle, 0, string.Empty, string.Empty, 0, true, false, _OnHideEvent);
    }

    public static void ShowUIHelper_Deck(OnHide_Delegate _OnHideEvent)
    {
        ShowUIHelper(eDeckOpenType.Deck, 0, string.Empty, string.Empty, 0, true, false, _OnHideEvent);
    }

    /// <summary>
    /// When a BattlenetController exists, result popups are hidden so they do not cover this panel;
    /// HideProcess_Final shows them again.
    /// </summary>
    public static void ShowUIHelper(eDeckOpenType _open_type, ulong _friend_uid, string _friend_nick, string _friend_room_name, int _clan_battle,
        bool _isActiveExitButton, bool _isActiveBackButton, OnHide_Delegate _OnHideEvent)
    {
        // 승급전 대전결과가 나오는 상태인지 체크.
        if (BattlenetController.Instance != null)
        {
            if (UIManager.Instance.IsActiveUI<UIPopUp_ChallengeAward>() == true)
            {
                UIManager.Instance.GetUI_N<UIPopUp_ChallengeAward>().gameObject.SetActive(false);
            }
            
            if(UIManager.Instance.IsActiveUI<UIPopUp_BattleTrophies_Win>() == true)
            {
                UIManager.Instance.GetUI_N<UIPopUp_BattleTrophies_Win>().gameObject.SetActive(false);
            }

            if (UIManager.Instance.IsActiveUI<UIPopUp_BattleTrophies_Lose>() == true)
            {
                UIManager.Instance.GetUI_N<UIPopUp_BattleTrophies_Lose>().gameObject.SetActive(false);
            }
        }

        // The order must match the indexes ShowUI reads: 0 mode, 1 friend uid, 2 nick, 3 room, 4
        // clan value, 5 exit flag, 6 back flag, 7 hide callback.
        object[] paramList = new object[] { _open_type, _friend_uid, _friend_nick, _friend_room_name, _clan_battle, _isActiveExitButton, _isActiveBackButton, _OnHideEvent};

        // A player in a clan first has the clan's cards fetched, and the panel is shown only in
        // that callback. Without a clan it is shown at once.
        if (SoulzData.mainData.t_user.clan_uid > 0)
        {
            Net.Instance.ClanGetCards(SoulzData.mainData.t_user.clan_uid, () =>
             {
                 UIManager.Instance.ShowUI<UIDeckPanel_New>(paramList);
             });

            return;
        }
        UIManager.Instance.ShowUI<UIDeckPanel_New>(paramList);
    }

    public override bool IsParantClose()
    {
        return true;
    }

    public override void ShowUI(params object[] _params)
    {
        // Must run before base.ShowUI and before the fields below are used, because it looks up
        // every child reference.
        this.InitOnce();
        base.ShowUI(_params);

        if(LobbyController.Instance != null)
        {
            LobbyController.Instance.HideLobbyDefaultPanel();
        }

        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIDeckPanel_Battle_Rank, this.m_btnBattleRank);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIDeckPanel_Deck_Editor, this.m_btnDeckEditor);

        for (int i = 0; i < this.m_deckButtons.Count; ++i)
        {
            TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIDeckPanel_DeckChangeButton, i, this.m_deckButtons[i]);
        }

        // With no parameters, only mode, button flags and hide callback are reset. Friend fields
        // and clanBattle keep their values from the previous opening.
        if (_params.Length <= 0)
        {
            this.m_openType = eDeckOpenType.Deck;
            this.m_isActiveExitButton = true;
            this.m_isActiveBackButton = false;
            this.m_OnHide_Event = null;
        }
        else
        {
            // Unboxing needs each slot to hold exactly its type. A boxed int in slot 1 would throw
            // InvalidCastException, so callers pass a ulong argument; the literal 0 in the static
            // helpers is converted to ulong before it is boxed.
            this.m_openType = ((eDeckOpenType)_params[0]);
            this.friend_uid = ((ulong)_params[1]);
            this.friend_nick = ((string)_params[2]);
            this.friend_room_name = ((string)_params[3]);
            this.clanBattle = ((int)_params[4]);
            this.m_isActiveExitButton = ((bool)_params[5]);
            this.m_isActiveBackButton = ((bool)_params[6]);
            this.m_OnHide_Event = ((OnHide_Delegate)_params[7]);
        }

        // Editor is visible in every mode. Deck shows only the Manager AI button, Battle shows the
        // ranked button, Battle_Clan the clan button and Battle_Friend the friend match button.
        if (this.m_openType == eDeckOpenType.Deck)
        {
            this.m_battleBtn.SetActive(false);
            this.m_editorBtn.SetActive(true);

                this.m_aiMatchBtn.SetActive(false);
                this.m_aiMatchButton_Manager.SetActive(true);

            this.m_freeBattleBtn.SetActive(false);

            this.m_ClanBattleButton.SetActive(false);
        }
        else if (this.m_openType == eDeckOpenType.Battle)
        {
            this.m_battleBtn.SetActive(true);
            this.m_editorBtn.SetActive(true);

            this.m_aiMatchBtn.SetActive(false);
            this.m_aiMatchButton_Manager.SetActive(false);

            this.m_freeBattleBtn.SetActive(false);
            this.m_ClanBattleButton.SetActive(false);
        }
        else if (this.m_openType == eDeckOpenType.Battle_Clan)
        {
            this.m_battleBtn.SetActive(false);
            this.m_editorBtn.SetActive(true);
            this.m_aiMatchBtn.SetActive(false);
            this.m_aiMatchButton_Manager.SetActive(false);
            this.m_freeBattleBtn.SetActive(false);
            this.m_ClanBattleButton.SetActive(true);
        }
        else if (this.m_openType == eDeckOpenType.Battle_Friend)
        {
            this.m_battleBtn.SetActive(false);
            this.m_editorBtn.SetActive(true);
            this.m_aiMatchBtn.SetActive(false);
            this.m_aiMatchButton_Manager.SetActive(false);
            this.m_freeBattleBtn.SetActive(true);

            this.m_ClanBattleButton.SetActive(false);
        }

        // Hides the parent object of each tab that has no deck; with three decks, tabs 3 and 4 are
        // hidden.
        for (int i = 0; i < this.m_deckButtons.Count; ++i)
        {
            if (i < SoulzData.GetAllDeck().Count)
            {
                this.m_deckButtons[i].transform.parent.gameObject.SetActive(true);
            }
            else
            {
                this.m_deckButtons[i].transform.parent.gameObject.SetActive(false);
            }
        }

        eTitleMenuID _title_menu_id = eTitleMenuID.None;

        if (this.m_openType == eDeckOpenType.Deck)
        {
            _title_menu_id = eTitleMenuID.Deck;
        }
        else if(this.m_openType == eDeckOpenType.Battle)
        {
            _title_menu_id = eTitleMenuID.Battle;
        }
        else if (this.m_openType == eDeckOpenType.Battle_Clan)
        {
            _title_menu_id = eTitleMenuID.BattleClan;
        }
        else if (this.m_openType == eDeckOpenType.Battle_Friend)
        {
            _title_menu_id = eTitleMenuID.BattleFriend;
        }

        // Passes the title menu id with the exit and back flags taken from the parameters.
        this.m_TitleTopPanel.SetData(_title_menu_id, this.m_isActiveExitButton, this.m_isActiveBackButton);

        // Forces a rebuild even when the saved index equals the one last shown.
        this.m_selectDeckIndex = -1;
        this.ReflashData(PlayerPrefsManager.GetDeckIndex());
    }

    /// <summary>
    /// Starts the tutorial flow for the open mode once showing is done; other modes start none.
    /// </summary>
    public override void ShowUI_PostProcess()
    {
        if (this.m_openType == eDeckOpenType.Deck)
        {
            TutorialManager.Instance.CheckTutorialExcuteWithFlowGroup(eTutorialActivateLocation.LobbyDeckPanel_OpenTypeDeck, 2);
        }

        if (this.m_openType == eDeckOpenType.Battle)
        {
            TutorialManager.Instance.CheckTutorialExcuteWithFlowGroup(eTutorialActivateLocation.LobbyDeckPanel_OpenTypeBattle, 1);
        }
    }

    public override void ManagedRefresh()
    {
        base.ManagedRefresh();

        // The current index is saved before reset to -1, so the same deck is rebuilt with fresh
        // data.
        int temp = this.m_selectDeckIndex;
        this.m_selectDeckIndex = -1;
        this.ReflashData(temp);
    }

    /// <summary>
    /// Rebuilds the whole deck view. An index at or past the deck count falls back to 0, so a saved
    /// index of 4 with three decks shows deck 0.
    /// </summary>
    public void ReflashData(int _selectDeckIndex)
    {
        if (_selectDeckIndex >= SoulzData.GetAllDeck().Count)
        {
            _selectDeckIndex = 0;
        }

        if(this.m_selectDeckIndex == _selectDeckIndex)
        {
            return;
        }

        for (int i = 0; i < this.m_deckButtons.Count; ++i)
        {
            // The selected tab is the only one set with false, which marks it as current.
            this.m_deckButtons[i].SetLayoutActive(i != _selectDeckIndex);
        }

        this.m_selectDeckIndex = _selectDeckIndex;
        // Saved at once so the next ShowUI opens on this deck.
        PlayerPrefsManager.SetDeckIndex(this.m_selectDeckIndex);

        this.ClearUICards();

        this.m_deckData = SoulzData.GetAllDeck()[_selectDeckIndex];
        List<Net.CardData> card_list = SoulzData.StringToCards(this.m_deckData.cards);
        // Sorted before views are created, so card views are built in Net.CardData.Sorter order.
        card_list.Sort(Net.CardData.Sorter);

        int heroCnt = 0;
        int spellCnt = 0;
        int unitCnt = 0;

        int totalCost = 0;

        // Adds one placeholder per missing card. For example, if DeckMaxCards were 30 and the deck
        // held 25 cards, five placeholders would be made.
        for (int i = 0; i < TableUtil.InitData.DeckMaxCards - card_list.Count; ++i)
        {
            GameObject _uiCard = SoulzFactory.Instance.CreateUICard_Empty_NX2(this.m_uiCardRoot);
            _uiCard.transform.Find("root").localScale = Vector3.one * 0.8f;

            _uiCard.transform.FindChild<UISoulzButton>("root/btn_Select").onClick.AddListener(this.OnClick_Editor);

            _uiCard.gameObject.SetActive(true);

            this.m_uiEmptyCards.Add(_uiCard);
        }

        foreach (Net.CardData cardData in card_list.Iter())
        {
            CardCategory cardCategory = DefineValue.GetCardCategory(cardData.tid);
            if (cardCategory == CardCategory.Hero)
            {
                // Hero cost comes from GameUtil.CalCost using the card data, while magic and unit
                // costs come from the card table by tid.
                totalCost += GameUtil.CalCost(cardData);

                heroCnt++;
            }
            else if (cardCategory == CardCategory.Magic)
            {
                totalCost += Container<CardManager, Card, int>.GetData(cardData.tid).Cost;

                spellCnt++;
            }
            else if (cardCategory == CardCategory.Unit)
            {
                totalCost += Container<CardManager, Card, int>.GetData(cardData.tid).Cost;

                unitCnt++;
            }

            UICardBase_N _uiCard = SoulzFactory.Instance.CreateUICard_Nx2(this.m_uiCardRoot, cardData);
            _uiCard.transform.Find("root").localScale = Vector3.one * 0.8f;
            _uiCard.gameObject.SetActive(true);

            // Tapping a card view calls OnClick_Card, which opens the card info popup.
            _uiCard.m_clickData = this.OnClick_Card;

            this.m_uiCards.Add(_uiCard);
        }

        // 이름 
        this.m_deckNameInput.text = this.m_deckData.name;

        this.m_heroCount.text = heroCnt.ToString();
        this.m_magicCount.text = spellCnt.ToString();
        this.m_unitCount.text = unitCnt.ToString();

        if (card_list.Count > 0)
        {
            // Cards of other categories add no cost but still count in the divisor. "0.#" keeps at
            // most one decimal: 95 over 25 cards gives "3.8", 100 over 25 gives "4".
            this.m_costAve.text = ((float)totalCost / card_list.Count).ToString("0.#");
        }
        else
        {
            // An empty deck shows "0", which avoids dividing by zero.
            this.m_costAve.text = "0";
        }

        // The union is computed from the whole card list, and its ID selects the string table row.
        TBL.DataTable.Unions _unionInfo = DefineValue.GetUnionInfo_N(card_list);
        TBL.StringTable.Unions _unionNode = TBL.Container<TBL.StringTable.UnionsManager, TBL.StringTable.Unions, int>.map[_unionInfo.ID];

        // ID 1 shows only the union name; any other union also shows its set ability text.
        if (_unionInfo.ID == 1)
        {
            this.m_unionDesc.text = _unionNode.Union;
        }
        else
        {
            this.m_unionDesc.text = _unionNode.Union + " " + _unionNode.SetAbility;
        }

        this.m_unionMark.sprite = GameUtil.GetUnionSprite((eUnion)_unionInfo.UnionNumber);
    }

    private void OnClick_Card( int _tid, Net.CardData _cardData)
    {
        // Opens the card info popup in DeckPanel mode for the tapped card.
        UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.DeckPanel, _tid, _cardData);
    }

    /// <summary>
    /// Destroys both real and placeholder card views and empties both lists. Unity's Destroy takes
    /// effect at the end of the frame.
    /// </summary>
    private void ClearUICards()
    {
        foreach (UICardBase_N _card in this.m_uiCards)
        {
            GameObject.Destroy(_card.gameObject);
        }

        this.m_uiCards.Clear();

        this.m_uiEmptyCards.ClearAndDestroy();
    }

    private void EndInput(string _inputString)
    {
        // The name is normalised first, so the comparison and the stored name both use the
        // converted string.
        string _str = GameUtil.ChangeInputString(_inputString);
        // 변경이 없어도 호출되었다면..
        if (this.m_deckData.name == _str)
        {
            return;
        }

        if (string.IsNullOrEmpty(_str) == true)
        {
            // An empty result is rejected by putting the current name back in the field; nothing
            // is sent.
            this.m_deckNameInput.text = this.m_deckData.name;
        }
        else
        {
            // Update
            this.m_deckData.name = _str;
            // The local name is changed before the request and is sent with the deck's current
            // cards.
            Net.Instance.UpdateDeck(this.m_deckData.uid, this.m_deckData.name, this.m_deckData.cards);
        }

    }

    public override void HideUI()
    {
        base.HideUI();
    }

    // 상단 메뉴 닫기 버튼
    private void OnClick_Exit()
    {
        // Title bar exit and back both end up in HideProcess_1.
        this.HideProcess_1();
    }

    /// <summary>
    /// Handles Escape only while this panel is active and enabled, and reports whether it did.
    /// </summary>
    public bool OnEscapeKeyProcess()
    {
        // uGUI가 열려있는지 체크 한후 esc 함수 호출.
        if (this.isActiveAndEnabled == true)
        {
            this.HideProcess_1();
            return true;
        }

        return false;
    }

    public override void OnEscapeKeyPress()
    {
        this.HideProcess_1();
    }

    // 분리한 함수
    private void HideProcess_1()
    {
        // These modes close at once; Battle_Friend may need confirmation first. None closes
        // nothing.
        if (this.m_openType == eDeckOpenType.Battle || this.m_openType == eDeckOpenType.Deck || (this.m_openType == eDeckOpenType.Battle_Clan))
        {
            this.HideProcess_Final();
        }
        else if (this.m_openType == eDeckOpenType.Battle_Friend)
        {
            // A friend room name is set, so closing asks Yes/No; answering No leaves the panel
            // open.
            if (this.RequestFreeBattleUser() == false)
            {
                // The nickname shown in the message is read from the instance UIManager holds for
                // this panel.
                string _msg = Util.Format(TableUtil.GetString(1200001006), UIManager.Instance.GetUI_N<UIDeckPanel_New>().friend_nick );
                UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, _msg , (ePopUpAskResult __ask_result) =>
                {
                    if (__ask_result == ePopUpAskResult.Yes)
                    {
                        // Refuses the pending friend match before the panel closes.
                        Net.Instance.RefuseFreeBattle(this.friend_uid);

                        this.HideProcess_Final();
                    }
                });
            }
            else
            {
                this.HideProcess_Final();
            }
        }
    }

    private void HideProcess_Final()
    {
        // The panel hides before the callback runs and before lobby or battle-net handling.
        this.HideUISelf();

        if(this.m_OnHide_Event != null)
        {
            this.m_OnHide_Event();
        }

        if (LobbyController.Instance != null)
        {
            // With a lobby present, the lobby is told the panel closed and the Lobby tutorial
            // check runs. Otherwise, with a BattlenetController present, the result popups are
            // restored.
            LobbyController.Instance.OnHide_UIDeckPanel();

            TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.Lobby);
        }
        else if (BattlenetController.Instance != null)
        {
            if (UIManager.Instance.IsActiveUI<UIPopUp_ChallengeAward>() == true)
            {
                // Reactivates each result popup that UIManager still reports active, undoing the
                // hiding done in ShowUIHelper.
                UIManager.Instance.GetUI_N<UIPopUp_ChallengeAward>().gameObject.SetActive(true);
            }

            if (UIManager.Instance.IsActiveUI<UIPopUp_BattleTrophies_Win>() == true)
            {
                UIManager.Instance.GetUI_N<UIPopUp_BattleTrophies_Win>().gameObject.SetActive(true);
            }

            if (UIManager.Instance.IsActiveUI<UIPopUp_BattleTrophies_Lose>() == true)
            {
                UIManager.Instance.GetUI_N<UIPopUp_BattleTrophies_Lose>().gameObject.SetActive(true);
            }
        }
    }

    public override void HideUISelf()
    {
        base.HideUISelf();
    }

    public void ExitProcessByFreeBattleWaitPanel()
    {
        // Only friend mode is affected. With no room name the free battle is cancelled by friend
        // uid, and the panel is reactivated either way.
        if (this.m_openType == eDeckOpenType.Battle_Friend)
        {
            if(this.RequestFreeBattleUser() == true)
            {
                Net.Instance.CancelFreeBattle(friend_uid);
            }

            this.gameObject.SetActive(true);
        }
    }
}

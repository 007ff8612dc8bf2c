/*
 * Shows the end-of-battle results popup from a BattleNet.PacketEndBattle: it fills in both
 * players' replay names, builds award item cells and picks which follow-up buttons to show for the
 * battle mode and outcome. InitOnce binds the buttons and caches transforms one time. Each ShowUI
 * then clears the old award objects, lets UpdateGainItem lay out the item area, and runs
 * PlayAction_ShowUI to set the buttons, fill the general award cells and play the tweens. Item
 * cells stay hidden until the box is opened, either by a tap or by any menu button, which first
 * runs the opening once. The Win and Lose subclasses add nothing to the base.
 */
using Edelweiss.Coroutine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Holds state for one showing: the packet, the award objects created for it and whether the box
/// has been opened. _ShowUI resets all three each time the popup appears.
/// </summary>
public abstract class UIPopUp_BattleTrophiesBase : UIPanelBase
{
    /// <summary>
    /// Assigned in _ShowUI before anything reads it; the replay click handlers also read it, so
    /// they depend on ShowUI having run.
    /// </summary>
    BattleNet.PacketEndBattle m_packet;

    GameObject m_ItemBox;
    Transform m_Items_AwardGrid;
    Transform m_Items_AwardGridContent;
    Transform m_ItemOpen;
    Transform m_NoItems;
    Text m_multipleNum;

    GameObject m_Battle_button;
    GameObject m_Challenge_button;
    GameObject m_BasicTutorial_button;
    GameObject m_Deck_button;
    GameObject m_ClanBattle_button;

    /// <summary>
    /// Every award cell created for the current showing. It is destroyed on re-show and on hide, so
    /// cells do not pile up in the grid from one battle to the next.
    /// </summary>
    List<GameObject> m_Awards = new List<GameObject>();
    /// <summary>
    /// In the item path this becomes a reference to the packet's add_items list; the soul-gold path
    /// leaves it unchanged.
    /// </summary>
    List<Net.ItemData> m_gain_item_list = new List<Net.ItemData>();
    UITweenActivator m_tweenActivator;

    bool m_inited = false;
    /// <summary>
    /// Set at the start of the open coroutine, not at its end, so a second tap or a menu button
    /// during the one-second animation does not restart it.
    /// </summary>
    bool m_Complete_OpenItem = false;

    /// <summary>
    /// Only the show animation is tracked. It is stopped before being restarted, so a quick re-show
    /// never runs two tween passes.
    /// </summary>
    SafeCoroutine m_coroutine;

	public override void InitOnce()
	{
		// _ShowUI calls this on every show. Without the guard the listeners would be added again
		// each time, and one click would fire its handler several times.
		if (m_inited) { return; }

        transform.FindChild<UISoulzButton>("Buttons/Deck_button/btn_Area").onClick.AddListener(OnClick_Deck);
        transform.FindChild<UISoulzButton>("Buttons/Battle_button/btn_Area").onClick.AddListener(OnClick_Battle);
        // The path must match the prefab hierarchy name exactly, including its spelling, here and
        // in the button lookup further down.
        transform.FindChild<UISoulzButton>("Buttons/Challeng_button/btn_Area").onClick.AddListener(OnClick_Single_Challenge);
        // The clan battle button goes to the same OneMoreBattle action as the regular battle
        // button.
        transform.FindChild<UISoulzButton>("Buttons/ClanBattle_button/btn_Area").onClick.AddListener(OnClick_Battle);

        transform.FindChild<UISoulzButton>("Buttons/Lobby_button/btn_Area").onClick.AddListener(OnClick_GotoLobby);
        transform.FindChild<UISoulzButton>("Replay/MyReplay_button/Replay_button/btn_Area").onClick.AddListener(OnClick_MyReplay);
        transform.FindChild<UISoulzButton>("Replay/EnemyReplay_button/Replay_button/btn_Area").onClick.AddListener(OnClick_EnemyReplay);

        m_Deck_button = transform.Find("Buttons/Deck_button").gameObject;

        m_ItemOpen = transform.Find("Awards/Items/ItemOpen");
        m_ItemBox = m_ItemOpen.Find("ItemOpen/Itembox_UI/origin").gameObject;
        m_ItemOpen.FindChild<UISoulzButton>("btn_Area").onClick.AddListener(OnClick_ItemBox);
        // The box visual starts hidden; UpdateGainItem turns it on only when the packet carries
        // items.
        m_ItemOpen.Find("ItemOpen/Itembox_UI").gameObject.SetActive(false);

        m_Items_AwardGrid = transform.Find("Awards/Items/Scroll View");
        m_Items_AwardGridContent = transform.Find("Awards/Items/Scroll View/Viewport/AwardGrid");
        m_Items_AwardGrid.gameObject.SetActive(false);
        m_multipleNum = m_ItemOpen.FindChild<Text>("Multiple_num");
        m_multipleNum.gameObject.SetActive(false);

        m_NoItems = transform.Find("Awards/Items/NoItems_text");

        m_Battle_button = transform.Find("Buttons/Battle_button").gameObject;
        m_Challenge_button = transform.Find("Buttons/Challeng_button").gameObject;
        m_ClanBattle_button = transform.Find("Buttons/ClanBattle_button").gameObject;

        // The tutorial button is optional in the prefab. When it is absent the field stays null,
        // and PlayAction_ShowUI checks for that before touching it.
        if (transform.Find("Buttons/Tutorial_button") != null)
        {
            m_BasicTutorial_button = transform.Find("Buttons/Tutorial_button").gameObject;
            transform.FindChild<UISoulzButton>("Buttons/Tutorial_button/btn_Area").onClick.AddListener(OnClick_Single_Basic);
        }

        // Reuses an existing tween activator or adds one, so there is always exactly one to drive.
        m_tweenActivator = gameObject.GetComponent<UITweenActivator>();
        if (m_tweenActivator == null)
        {
            m_tweenActivator = gameObject.AddComponent<UITweenActivator>();
        }
        // With play-on-enable off, tweens start only when PlayAction_ShowUI resets and plays them,
        // after the content has been filled in.
        m_tweenActivator.playOnEnable = false;

        // Both title-bar callbacks lead to the lobby through the same path as the lobby button, so
        // the item box is still opened first.
        CreateTitleTop().InitOnce(
            () => { OnClick_GotoLobby(); }
            , () => { OnClick_GotoLobby(); }
            );

        m_inited = true;
	}

    public override void ShowUI(params object[] _params)
    {
        // Only the first parameter is used, and it must be a PacketEndBattle, or the cast throws.
        _ShowUI((BattleNet.PacketEndBattle)_params[0]);
    }

	/// <summary>
	/// Order matters here. InitOnce runs before the cached transforms are used, old cells are
	/// destroyed before new ones are made, and m_packet is set before UpdateGainItem and the
	/// coroutine read it.
	/// </summary>
	void _ShowUI(BattleNet.PacketEndBattle packet)
	{
        InitOnce();
        base.ShowUI();

        m_TitleTopPanel.SetData(eTitleMenuID.BattleAward);
        DestroyAwardsList();

        m_packet = packet;
        m_Complete_OpenItem = false;

        transform.FindChild<Text>("Replay/MyReplay_button/UserID").text = BattlenetController.Instance.m_myUser.UserNick;
        transform.FindChild<Text>("Replay/EnemyReplay_button/UserID").text = BattlenetController.Instance.m_opponentUser.UserNick;

        UpdateGainItem();

        Util.StopSafeCoroutine(this, m_coroutine);
        m_coroutine = Util.StartSafeCoroutine(this, PlayAction_ShowUI());
        BattlenetController.Instance.DeSelect();

        UIManager.Instance.HideUI_N<UIPopUp_BattleHistory>();
        UIManager.Instance.HideUI_N<UIBattleHudNew>();
	}

    /// <summary>
    /// Destroys each tracked cell and then empties the list; an empty list does nothing.
    /// </summary>
    void DestroyAwardsList()
    {
        for (int i = 0; i < m_Awards.Count; ++i)
        {
            Util.DestoryGameObject(m_Awards[i]);
        }
        m_Awards.Clear();
    }

    /// <summary>
    /// Clearing on hide as well means no award cells stay alive while the popup is closed.
    /// </summary>
    public override void HideUI()
    {
        base.HideUI();

        DestroyAwardsList();
    }

    /// <summary>
    /// The empty override makes the escape key do nothing here, so the player leaves through the
    /// on-screen buttons or the title bar.
    /// </summary>
    public override void OnEscapeKeyPress()
    {
    }

    void OnClick_ItemBox()
    {
        if (m_Complete_OpenItem) { return; }

        Util.StartSafeCoroutine(this, coPlayAction_OpenItem());
    }
	
	void OnClick_Deck()
    {
        Util.StartSafeCoroutine(this, coPlayAction_SelectMenu(MenuType.GotoLobbyAndShowDeckPanel));
    }

	void OnClick_Single_Challenge()
    {
        Util.StartSafeCoroutine(this, coPlayAction_SelectMenu(MenuType.Single_Challenge));
    }

    void OnClick_Single_Basic()
    {
        Util.StartSafeCoroutine(this, coPlayAction_SelectMenu(MenuType.Single_Basic));
    }

	void OnClick_Battle()
    {
        Util.StartSafeCoroutine(this, coPlayAction_SelectMenu(MenuType.OneMoreBattle));
    }

	void OnClick_GotoLobby()
    {
        Util.StartSafeCoroutine(this, coPlayAction_SelectMenu(MenuType.GotoLobby));
    }

    void OnClick_MyReplay()
    {
        // Requests the local player's replay with that player's team; the enemy handler below
        // pairs the opponent's URL with the opponent's team.
        Net.Instance.ReqReplay(m_packet.my_replay_url, BattlenetController.Instance.m_myUser.Team);
    }
    
    void OnClick_EnemyReplay()
    {
        Net.Instance.ReqReplay(m_packet.opponent_replay_url, BattlenetController.Instance.m_opponentUser.Team);
    }

    /// <summary>
    /// Chooses one of three layouts. If add_item_soul_gold is positive (say 50), one cell with
    /// count 50 is shown straight in the grid with no box, and add_items is not read here.
    /// Otherwise an empty add_items shows the no-items text. With, for example, three items, the
    /// box appears showing "X3" and three hidden cells are created.
    /// </summary>
    void UpdateGainItem()
    {
        if (m_packet.add_item_soul_gold > 0)
        {
            m_ItemOpen.gameObject.SetActive(false);
            m_ItemOpen.Find("ItemOpen/Itembox_UI").gameObject.SetActive(false);

            m_Items_AwardGrid.gameObject.SetActive(true);
            m_NoItems.gameObject.SetActive(false);
            
            Net.ItemData _item_data = new Net.ItemData();
            // The cell is built from this fixed table id, with the packet's soul-gold amount as
            // its count.
            _item_data.tid = 4001;
            _item_data.cnt = m_packet.add_item_soul_gold;
            UIAwardItem_N _awards = SoulzFactory.Instance.CreateUIAwardItem_N(m_Items_AwardGridContent, _item_data.tid);
            _awards.SetData(_item_data);
            _awards.gameObject.SetActive(true);
            
            m_Awards.Add(_awards.gameObject);
            return;
        }

        m_gain_item_list = m_packet.add_items;

        // Gain nothing.
        if (m_gain_item_list.Count <= 0)
        {
            m_ItemOpen.gameObject.SetActive(false);
            m_ItemOpen.Find("ItemOpen/Itembox_UI").gameObject.SetActive(false);

            m_Items_AwardGrid.gameObject.SetActive(false);
            m_NoItems.gameObject.SetActive(true);
            return;
        }

        // Gain something.
        m_ItemOpen.gameObject.SetActive(true);
        m_ItemOpen.Find("ItemOpen/Itembox_UI").gameObject.SetActive(true);

        m_ItemBox.SetActive(true);
        // Fires the Animator trigger "init"; coPlayAction_OpenItem later fires "open" on the same
        // Animator.
        m_ItemBox.GetComponent<Animator>().SetTrigger("init");

        m_Items_AwardGrid.gameObject.SetActive(false);
        m_NoItems.gameObject.SetActive(false);

        for (int i = 0; i < m_gain_item_list.Count; ++i)
        {
            Net.ItemData pGainItem = m_gain_item_list[i];
            UIAwardItem_N _awards = SoulzFactory.Instance.CreateUIAwardItem_N(m_Items_AwardGridContent, pGainItem.tid);
            _awards.SetData(pGainItem);
            // Cells are created inactive and are revealed one at a time by coPlayAction_OpenItem.
            _awards.gameObject.SetActive(false);

            m_Awards.Add(_awards.gameObject);
        }
        m_multipleNum.gameObject.SetActive(true);
        m_multipleNum.text = "X" +m_gain_item_list.Count.ToString();
    }

    /// <summary>
    /// Fills the buttons and the general award cells on the first step, before its only yield, so
    /// the content is in place when the tweens start.
    /// </summary>
    IEnumerator PlayAction_ShowUI()
    {
        // isWin only matters for the tutorial and challenge buttons in plain battle mode.
        bool isWin = BattlenetController.Instance.IsLocalUser(m_packet.win_team);

        {
            // Every button is hidden first, and then the first matching branch turns some back on.
            // Observer and replay modes show none, and the clan check comes before the plain
            // battle check.
            m_ClanBattle_button.SetActive(false);
            if (m_BasicTutorial_button != null)
            {
                m_BasicTutorial_button.SetActive(false);
            }
            m_Challenge_button.SetActive(false);
            m_Deck_button.SetActive(false);
            m_Battle_button.SetActive(false);

            if (BattleNet.Instance.IsObserver()
                || BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay)
            { }
            else if (BattleNet.Instance.IsArenaMode())
            {
                // 도전장 소지하고 있다면 재대결이 가능
                if ((SoulzData.HasArenaTicket()))
                {
                    m_Battle_button.SetActive(true);
                }
            }
            else if (BattleNet.Instance.IsFreeBattleMode())
            {

            }
            else if (BattleNet.Instance.IsBattleMode() && m_packet.clan_uid > 0)
            {
                // 클랜 패가 있어야 재대결이 가능
                var bClanTicket = (SoulzData.mainData.t_user.clan_ticket > 0) ? true : false;
                if (bClanTicket)
                {
                    m_ClanBattle_button.SetActive(true);

                    // clanbattle ticket
                    string _desc = Util.Format(TableUtil.GetString(1000010074), SoulzData.mainData.t_user.clan_ticket);
                    m_ClanBattle_button.transform.FindChild<Text>("Left_text").text = _desc;
                }
            }
            else if (BattleNet.Instance.IsBattleMode())
            {
                // For example, losing while the battle-challenge tutorials are not all cleared
                // shows the tutorial button. Once they are cleared, a loss shows the challenge
                // button only if a next challenge is open and the cleared id is below 20. Battle
                // and Deck show whether the player won or lost.
                if (isWin == false)
                {
                    if (TutorialManager.Instance.IsClearTutorial_BattleChallengeAll() == false)
                    {
                        if (m_BasicTutorial_button != null)
                        {
                            m_BasicTutorial_button.SetActive(true);
                        }
                    }
                    else if ( HasNextPlayChallenge() && SoulzData.GetClearedChallengeTid() < 20)
                    {
                        m_Challenge_button.SetActive(true);
                    }
                }

                m_Battle_button.SetActive(true);
                m_Deck_button.SetActive(true);
            }
        }

        {
            // "Add" sits between gold and soul time and shows only when both are positive. For
            // gold 100, time 0 and exp 5, the gold and exp cells show, Add stays hidden and Add2
            // shows.
            transform.Find("Awards/General/AwardsGrid/Add").gameObject.SetActive((m_packet.award_soul_gold > 0 && m_packet.add_soul_time_min > 0));
            transform.Find("Awards/General/AwardsGrid/UICellSoulTime").gameObject.SetActive((m_packet.add_soul_time_min > 0));
            transform.Find("Awards/General/AwardsGrid/UICellSoulGold").gameObject.SetActive((m_packet.award_soul_gold > 0));

            transform.FindChild<Text>("Awards/General/AwardsGrid/UICellSoulTime/StackCount/RequireNumber_text").text = m_packet.add_soul_time_min.ToString();
            transform.FindChild<Text>("Awards/General/AwardsGrid/UICellSoulGold/StackCount/RequireNumber_text").text = m_packet.award_soul_gold.ToString();

            // The EXP cell and the Add2 separator are optional in the prefab, so each is looked up
            // before use.
            if (transform.Find("Awards/General/AwardsGrid/UICellSoulEXP") != null)
            {
                transform.Find("Awards/General/AwardsGrid/UICellSoulEXP").gameObject.SetActive((m_packet.add_exp > 0));
            }

            if (transform.Find("Awards/General/AwardsGrid/Add2") != null)
            {
                transform.Find("Awards/General/AwardsGrid/Add2").gameObject.SetActive((m_packet.add_exp > 0 && (m_packet.award_soul_gold > 0 || m_packet.add_soul_time_min > 0)));
            }

            if (m_packet.add_exp > 0)
            {
                transform.FindChild<Text>("Awards/General/AwardsGrid/UICellSoulEXP/StackCount/RequireNumber_text").text = m_packet.add_exp.ToString();
            }

            // The general no-items text appears only when gold, soul time and exp are all zero.
            transform.Find("Awards/General/NoItems_text").gameObject.SetActive((m_packet.award_soul_gold == 0 && m_packet.add_soul_time_min == 0 && m_packet.add_exp == 0));
            // Sets the box visibility again from the add_items count, overriding what
            // UpdateGainItem set.
            transform.Find("Awards/Items/ItemOpen").gameObject.SetActive((m_packet.add_items.Count > 0));

            // hottime
            if (transform.Find("Awards/General/AwardsGrid/UICellSoulGold/HotTime_marker") != null)
            {
                transform.Find("Awards/General/AwardsGrid/UICellSoulGold/HotTime_marker").gameObject.SetActive((m_packet.hottime_value > 0f));
                // hottime_value is treated as a fraction: 0.25 becomes "25%". Math.Round rounds
                // halves to the nearest even number, so 0.125 gives 12.5, which becomes "12%".
                transform.FindChild<Text>("Awards/General/AwardsGrid/UICellSoulGold/HotTime_marker/HotTime_text").text = (Math.Round(m_packet.hottime_value * 100) + "%");
            }
        }

        // Resetting before playing makes the tweens run from the start on every show.
        m_tweenActivator.ResetToBeginningAll();
        m_tweenActivator.PlayForwardAll();

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Returns true when nothing has been cleared yet (id 0) and false when there is no next
    /// challenge entry. Otherwise it returns whether the next challenge, looked up by its
    /// DisplayNum, is unlocked.
    /// </summary>
    bool HasNextPlayChallenge()
    {
        int nClearedTid = SoulzData.GetClearedChallengeTid();
        if (nClearedTid == 0)
        {
            return true;
        }

        TBL.ChallengeTable.Challenge pNextChallengeTable = GameUtil.GetNextChallengeTable(nClearedTid);
        if (pNextChallengeTable == null)
        {
            return false;
        }

        return !ContentsManager.Instance.GetSingleChallengeInfo(pNextChallengeTable.DisplayNum).isLocked;
    }

    /// <summary>
    /// With three cells this takes 1 s for the open animation, then 3 × 0.2 s for the reveals, then
    /// 0.2 s, for 1.8 s in all. With no cells only the last 0.2 s wait remains.
    /// </summary>
    IEnumerator coPlayAction_OpenItem()
    {
        m_Complete_OpenItem = true;

        if (m_Awards.Count > 0)
        {
            m_multipleNum.gameObject.SetActive(false);
            m_ItemBox.GetComponent<Animator>().SetTrigger("open");
            yield return new WaitForSeconds(1f);
            m_Items_AwardGrid.gameObject.SetActive(true);
        }

        // Shows the cells one by one, 0.2 s apart.
        foreach (GameObject award_object in m_Awards.Iter())
        {
            award_object.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
        
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// If the box has not been opened, this waits for the whole opening to finish before acting. If
    /// an opening is already under way, the flag is already set and the action runs at once.
    /// </summary>
    IEnumerator coPlayAction_SelectMenu(MenuType _action_type)
    {
        if (m_Complete_OpenItem == false)
        {
            yield return Util.StartSafeCoroutine(this, coPlayAction_OpenItem());
        }

        switch (_action_type)
        {
            case MenuType.GotoLobby:
                    BattlenetController.Instance.Disconnect_And_GoToLobby();
                break;

            case MenuType.GotoLobbyAndShowDeckPanel:
                    UIDeckPanel_New.ShowUIHelper_Battle(() =>
                    {
                    });
                break;

            case MenuType.OneMoreBattle:
                    OneMoreBattle_Process();
                break;

            case MenuType.Single_Challenge:
            case MenuType.Single_Basic:
                eSingleModeType pSingleModeType = eSingleModeType.None;
                if (_action_type == MenuType.Single_Basic)
                {
                    pSingleModeType = eSingleModeType.Basic;
                }
                else
                {
                    pSingleModeType = eSingleModeType.Challenge;
                }
                // The popup is hidden while the challenge panel is open; the callback passed to
                // that panel shows it again.
                gameObject.SetActive(false);
                UIChallengePanel.ShowUIHelper(pSingleModeType, () =>
                {
                    gameObject.SetActive(true);
                });
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Hides the box and shows a wait panel whose cancel callback goes to the lobby, then hides
    /// this popup and asks for a rematch. Whatever error code comes back, the callback restores the
    /// popup and the box and closes the wait panel.
    /// </summary>
    void OneMoreBattle_Process()
    {
        m_ItemBox.SetActive(false);

        bool isArenaMode = BattleNet.Instance.IsArenaMode();

        // Arena battles wait in arena mode; every other battle waits in battle mode.
        UIBattleWaitPanel.ShowUIHelper((isArenaMode ? BattleNetMode.arena : BattleNetMode.battle), () =>
        {
            // Cancel one more battle.
            BattlenetController.Instance.Disconnect_And_GoToLobby();
        });

        this.gameObject.SetActive(false);
        BattleNet.Instance.ConnectRegame((int _server_error_code) =>
        {
            this.gameObject.SetActive(true);
            this.m_ItemBox.SetActive(true);

            UIBattleWaitPanel.HideUIHelper();
        });
    }

	public override void ManagedRefresh()
	{
		base.ManagedRefresh();
	}
	
	/// <summary>
	/// None, like any value not listed in the switch, falls to the default case and does nothing.
	/// </summary>
	public enum MenuType
    {
        None,
        OneMoreBattle,
        Single_Challenge,
        Single_Basic,
        GotoLobby,
        GotoLobbyAndShowDeckPanel,
    }
}

/// <summary>
/// Adds nothing and behaves exactly as the base.
/// </summary>
public class UIPopUp_BattleTrophies_Lose : UIPopUp_BattleTrophiesBase
{

}

/// <summary>
/// Adds nothing and behaves exactly as the base.
/// </summary>
public class UIPopUp_BattleTrophies_Win : UIPopUp_BattleTrophiesBase
{

}

/*
 * Shows the clan battle page: ticket count or ticket reset countdown, clan points, wins and win
 * rate, with buttons for friendly and ranked clan battles. The panel calls UpdateClanInfo once
 * clan data is available, and that method fills every field from SoulzData.mainData.t_user and
 * SoulzData.myClanData. A RemainTimeListener drives the countdown text while the user has no
 * tickets left.
 */
using UnityEngine;
using TBL;
using UnityEngine.UI;

public class UIClan_ClanBattle : UIClanPageBase
{
    Text m_TicketCount;

    Text m_clanPoint;
    Text m_clanWins;
    Text m_clanWinRate;

    private RemainTimeListener m_resetTimeListener;
    private Text m_resetTimeText;

    private GameObject m_ticketCountRoot;
    private GameObject m_ticketResetRoot;
    
    private bool is_inited = false;
    
    public override void InitOnce()
    {
        if (is_inited)
            return;

        m_TicketCount = transform.FindChild<Text>("BattleButtons/ClanRankBattle/Ticket/Count_num");
        m_clanPoint = transform.FindChild<Text>("ClanPoints/Point/ClanPoint_num");
        m_clanWins = transform.FindChild<Text>("ClanPoints/Wins/Wins_num");
        m_clanWinRate = transform.FindChild<Text>("ClanPoints/Rate/Rate_num");
        transform.FindChild<UISoulzButton>("BattleButtons/FriendlyBattleRequest/btnArea").onClick.AddListener(OnClick_FriendlyBattle);
        transform.FindChild<UISoulzButton>("BattleButtons/ClanRankBattle/btnArea").onClick.AddListener(OnClick_ClanRankBattle);
        // The listener is added once, here, and UpdateClanInfo starts or stops it.
        m_resetTimeListener = gameObject.AddComponent<RemainTimeListener>();
        m_resetTimeText = transform.FindChild<Text>("BattleButtons/ClanRankBattle/Time/Time_text");

        m_ticketCountRoot = transform.Find("BattleButtons/ClanRankBattle/Ticket").gameObject;
        m_ticketResetRoot = transform.Find("BattleButtons/ClanRankBattle/Time").gameObject;

        is_inited = true;
    }


    public void OnClick_FriendlyBattle()
    {
        // Requests the clan's member list with no callback.
        Net.Instance.ClanMember(SoulzData.mainData.t_user.clan_uid, SoulzData.mainData.t_user.clan_name, null);
    }

    public void OnClick_ClanRankBattle()
    {
        // With zero tickets (or fewer), an OK popup with string 1200003008 is shown and no battle
        // starts.
        if (SoulzData.mainData.t_user.clan_ticket <= 0)
        {
            UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, TableUtil.GetString(1200003008), delegate (ePopUpAskResult __ask_result) { });
            return;
        }
        
        // The clan panel is closed before the deck panel opens for a clan battle.
        UIManager.Instance.GetUI_N<UIClanPanel>().HideUISelf();
        UIDeckPanel_New.ShowUIHelper(UIDeckPanel_New.eDeckOpenType.Battle_Clan, 0, string.Empty, string.Empty, 1, false, true, delegate 
        {
        });
    }

	// event func aread
    public override void ShowUI()
    {
        InitOnce();
        base.ShowUI();
    }

    public override void UpdateClanInfo()
    {
        base.UpdateClanInfo();
        // Without clan data, all fields keep their previous values.
        if (SoulzData.myClanData == null)
        {
            return;
        }
        // Shows current and maximum tickets, for example "2/5".
        m_TicketCount.text = SoulzData.mainData.t_user.clan_ticket+"/"+ SoulzData.MaxClanTicket();

        // With tickets left, the count is shown and the countdown is stopped. Otherwise the count
        // is hidden and the countdown runs toward clan_ticket_reset_time.
        if (SoulzData.mainData.t_user.clan_ticket > 0)
        {
            m_ticketCountRoot.SetActive(true);
            m_ticketResetRoot.SetActive(false);
            m_resetTimeListener.Stop();
        }
        else
        {
            m_ticketCountRoot.SetActive(false);
            m_ticketResetRoot.SetActive(true);     
            m_resetTimeListener.Init(OnChanged_ResetTimer, OnComplete_ResetTimer, SoulzData.mainData.t_user.clan_ticket_reset_time);
        }
        

        m_clanPoint.text = SoulzData.myClanData.point.ToString();
        m_clanWins.text = SoulzData.myClanData.battle_win.ToString();

        float _WinsRate = 0;
        // The rate stays 0 when no battles have been played, which avoids dividing by zero.
        if (SoulzData.myClanData.battle_cnt > 0)
        {
            // For example, 7 wins out of 10 battles gives 70, shown as "70%". 2 out of 3 gives
            // 66.66…, which the "0.#" format shows as "66.7%".
            _WinsRate = (float)((float)SoulzData.myClanData.battle_win / (float)SoulzData.myClanData.battle_cnt) * 100;
        }

        // The displayed rate is capped at 100.
        if(_WinsRate > 100)
        {
            _WinsRate = 100;    
        }
        
        m_clanWinRate.text = _WinsRate.ToString("0.#") + "%";
    }

    public override void HideUI()
    {
        base.HideUI();
    }

    private void OnChanged_ResetTimer(double _remain_reset_time)
    {
        m_resetTimeText.text = Util.ConvertSecondTimeToString(_remain_reset_time);
    }

    private void OnComplete_ResetTimer()
    {

    }
}

/*
 * Shows the mailbox, with one scroll cell per entry in SoulzData.mail_list. Opening the panel
 * requests the mail list and resizes the scroller when it arrives. A single claim calls MailReward
 * and then removes that mail. Claim-all stores the returned rewards, waits half a second, applies
 * them all in one popup, and after that popup closes it checks again and finds nothing left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Net;


public class UIMailPanel : UIPanelBase
{
	// 단위 UI 셀 관리 : 메일 수량 만큼 UICell_MailList를 생성, 관리
	private SoulzScrollerController m_scroler;
    /// <summary>
    /// Holds claim-all results between the network callback and the delayed _PopReward.
    /// </summary>
    private List<MailRewardData> rewards;
	private Text                    m_mailCountText;

    private UISoulzButton       m_mailTabBtn;
    
	private bool isInited = false;

	public override void InitOnce()
	{
		if (this.isInited)
			return;

		this.isInited = true;

		// The first two title-bar callbacks both close the panel.
		this.CreateTitleTop().InitOnce(this.OnClick_TopTitle_Exit, this.OnClick_TopTitle_Exit, this.PopUp_SoulCashPanel, this.PopUp_HelpPanel);

		this.m_scroler = this.transform.Find("List/Contents").gameObject.AddComponent<SoulzScrollerController>();
		var cell = SoulzFactory.Instance.CreateUIcellObject(this.transform, "UICell_MailList");
		cell.AddComponent<UICell_MailList>();
		// The row height comes from the template cell's rect, and the scroller starts with zero
		// items until data arrives.
		var itemHeight = (int)cell.GetRectTransform().rect.height;
		this.m_scroler.Set(0, itemHeight, cell, this.SetCellView);

        this.transform.FindChild<UISoulzButton>("List/Refresh/btn_Area").onClick.AddListener(this.OnClick_Refresh);
        this.transform.FindChild<UISoulzButton>("List/ClaimAll/btn_Area").onClick.AddListener(this.OnClick_GetAll);
        
        // 메일 수량 표시
        this.m_mailCountText = this.transform.FindChild<Text>("ListTab/MailList/Count_num");
        this.m_mailCountText.text = string.Empty;
        
        m_mailTabBtn = this.transform.FindChild<UISoulzButton>("ListTab/MailList/btn_Area");
	}

	void OnClick_TopTitle_Exit()
	{
        this.HideUISelf();
	}

	public static void ShowUIHelper()
	{
        LobbyController.Instance.HideLobbyDefaultPanel();
		UIManager.Instance.ShowUI_N<UIMailPanel>();


	}

	public override void ShowUI(params object[] _params)
	{
		this.InitOnce();

		base.ShowUI(_params);

		this.m_TitleTopPanel.SetData(eTitleMenuID.MailBox);

        LobbyController.Instance.UpdateHiveDataProcess();
        
        m_mailTabBtn.SetLayoutActive(false);
        
        // Shows "X0" until the mail list request completes.
        this.OnChangedMailCount(0);

        //적용
        OnClick_Refresh();
	}

	public override void HideUI()
	{
		NotifyManager.Instance.RemoveNotify(eNotifyType.Mail);

		base.HideUI();
        LobbyController.Instance.OnHideUI(this);
        LobbyController.Instance.UpdateHiveDataProcess();
    }

	public override void ManagedRefresh()
	{
		base.ManagedRefresh();
	}

	void OnClick_Refresh()
	{
		this.InitOnce();

		Net.Instance.MailList((bool success) =>
		{
            // A failed request leaves the current list and count unchanged.
            if (success)
            {
                this.RefreshUI();
            }

		});
	}

	public void OnClick_GetAll()
	{
		this.InitOnce();

		Net.Instance.MailRewardAll((MailRewardAllAck ack) =>
		{
            // Replaces any earlier claim-all results.
            rewards = ack.rewards;

            UILoadingPanel.ShowUIHelper(eLoadingWaitType.ShowIndicator_WithoutErrorPopup_5sec);

            PopReward();
        });
	}

    void PopReward()
    {
        // Invoke looks the method up by its name string, so renaming _PopReward would stop this
        // call from reaching it.
        Invoke("_PopReward", 0.5f);        
    }

    void _PopReward()
    {
        UILoadingPanel.HideUIHelper();

        // An empty list ends the claim-all chain; the system message appears only while mails
        // remain.
        if (rewards == null || rewards.Count == 0)
        {
            if (SoulzData.mail_list.Count > 0)
            {
                //받을 수 있는 메일보상이 없습니다. 위탁 기간이나 소유량을 확인해 주세요
                UIManager.Instance.LogSystemMsg(1000014211);
            }
            return;
        }

        //보상
        var cnt = rewards.Count;
        // Copies all rewards and then empties the list, so one popup covers everything (for
        // example, 3 rewards become 3 entries in one popup), and the next pass finds the list
        // empty.
        var reward = rewards.GetRange(0, cnt);
        rewards.RemoveRange(0, cnt);
        
        List<RewardData> rew = new List<RewardData>();
        foreach (MailRewardData item in reward.Iter())
        {
            // Each reward is applied locally and its mail is removed before the popup is built.
            Net.Instance.ApplyReward(item);

            SoulzData.RemoveMail(item.mail_id);

            rew.Add(item);
        }

        var str_title   = TableUtil.GetString(1000013145);
        var str_content = TableUtil.GetString(1000014202);

        UIManager.Instance.ManagedRefresh();

        // Closing the popup shows the loader and schedules another pass, which hides the loader
        // again and stops at the empty-list check.
        UIPopUpAward_Small_New.ShowUIHelper(rew, str_title, str_content, 0, () =>
        {
            UILoadingPanel.ShowUIHelper(eLoadingWaitType.ShowIndicator_WithoutErrorPopup_5sec);
            PopReward();
        });

        this.m_scroler.SetCount(SoulzData.mail_list.Count);
        this.OnChangedMailCount(SoulzData.mail_list.Count);
    }

    void ApplyRewardOne(MailData _data, RewardData _reward)
    {
        // Item-box tids skip the award popup, but their mail is removed all the same.
        if (!DefineValue.IsItemBoxTid(_data.item_tid))
        {
            var str_title = TableUtil.GetString(1000013145);
            var str_content = TableUtil.GetString(1000014202);

            UIPopUpAward_Small_New.ShowUIHelper(_reward, str_title, str_content, 0, null);
        }

        SoulzData.RemoveMail(_data.mail_id);

        this.m_scroler.SetCount(SoulzData.mail_list.Count);
        this.OnChangedMailCount(SoulzData.mail_list.Count);
    }

	public void RefreshUI()
	{
		this.m_scroler.SetCount(SoulzData.mail_list.Count);
        this.OnChangedMailCount(SoulzData.mail_list.Count);
    }

	void OnChangedMailCount(int _mail_count)
	{
		// For example, a count of 3 reads "X3".
		this.m_mailCountText.text = Util.Format("X" + _mail_count.ToString());
	}

	void SetCellView(GameObject _Go, int _dataIndex)
	{
		if (_Go == null)
			return;

		//------------------------------------
		// 데이터가 없을 경우
		//------------------------------------
		if (SoulzData.mail_list.Count <= _dataIndex)
		{
			_Go.SetActive(false);
			return;
		}

		//------------------------------------
		// 데이터가 있을 경우
		//------------------------------------
		_Go.SetActive(true);

		var elem = _Go.GetComponent<UICell_MailList>();
		elem.SetData(SoulzData.mail_list[_dataIndex]);
		// Reused cells get the current mail and the claim handler each time they are bound.
		elem.onClick_Get = this.OnGet;
	}

    private void OnGet(UICell_MailList _Cell)
    {
        Net.Instance.MailReward(_Cell.mailData.mail_id, true, (MailRewardAck ack) =>
        {
            // A null response leaves the mail and the list untouched.
            if (ack != null)
            {
                ApplyRewardOne(_Cell.mailData, ack.reward);
            }
        });
    }
}

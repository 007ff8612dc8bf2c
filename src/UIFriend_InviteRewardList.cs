/*
 * Panel listing invite reward campaigns in a single-prefab scroller, with buttons that go to the
 * mailbox and to link sharing. InitOnce builds one template from
 * UIFriend_InviteRewardCell.PrefabName, adds that component, and registers SetCellView.
 * SetCellView hands each campaign to its row with a 1-based display number. ShowUI empties the
 * list and the scroller and pings the server, showing a network-unstable popup on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Newtonsoft.Json;

using TBL.DataTable;
using static Net;
using hive;

/// <summary>
/// 초대 받은 친구목록
/// </summary>
public class UIFriend_InviteRewardList : MonoBehaviour
{
	SoulzScrollerController      m_scroler;
	bool                         m_inited = false;
	/// <summary>
	/// Campaigns in display order; SetCellView reads them by row index.
	/// </summary>
	[SerializeField]   List<hive.AppInvitationCampaign>     m_dataList = new List<hive.AppInvitationCampaign>();

    public void InitOnce()
    {
        if (m_inited)
            return;


		//List
		Image uiList = SoulzUnityExtention.FindChild<Image>(transform, "AwardSection/AwardDes/Contents");
        // Lets the content image receive pointer events.
        uiList.raycastTarget = true;
		m_scroler = uiList.gameObject.AddComponent<SoulzScrollerController>();


        GameObject cell_go = SoulzFactory.Instance.CreateUIcellObject(transform, UIFriend_InviteRewardCell.PrefabName);
        cell_go.AddComponent<UIFriend_InviteRewardCell>();

        // Row height comes from the template's LayoutElement minHeight, truncated to an int.
        int cell_height = (int)cell_go.GetComponent<LayoutElement>().minHeight;
        m_scroler.Set(0, cell_height, cell_go, SetCellView);
       

        //우편함 보러 가기
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "AwardSection/Mail_button/btnArea").onClick.AddListener(OnClick_GotoMail);
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UICell_InviteLink/btnArea").onClick.AddListener(OnClick_linkShare);
        

		m_inited = true;
    }

    public void ShowUI()
    {
        InitOnce();

		m_dataList.Clear();
		m_scroler.SetCount(0);

        Net.Instance.SendPingToSoulzServer((bool __success1) =>
        {
            if (!__success1)
            {
                UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00010");
                return;
            }
        });
    }


    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (_Go == null)
            return;

        // An index past the list end hides the row instead of filling it.
        if (m_dataList.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }

        _Go.SetActive(true);


        UIFriend_InviteRewardCell _uiType = _Go.GetComponent<UIFriend_InviteRewardCell>();
        AppInvitationCampaign _data = m_dataList[_dataIndex];

        // The display number is index + 1, so the first row shows 1.
        _uiType.SetData(_dataIndex + 1, _data);
    }

	


	void OnClick_GotoMail()
	{
        LobbyController.Instance.Shortcut(LobbyMenu.MailBox);
        
	}


	private void OnClick_linkShare()
	{
        // The share popup opens only after a successful ping; on failure the network popup appears
        // instead.
        Net.Instance.SendPingToSoulzServer((bool __success) =>
        {
            if (!__success)
            {
                UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00010");
                return;
            }


            NewHiveManager.Instance.AcquisitionSharePopup(eHiveAcquisitionShareType.linkShare);
        });
	}


}

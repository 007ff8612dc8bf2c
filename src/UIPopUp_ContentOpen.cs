/*
 * Shows a popup announcing newly opened content. It takes a FlowDefine table row, fills the detail
 * text from the row's OpenMessage string id and the icon from its OpenContents_Icon sprite, and
 * runs the caller's close action when the popup hides. ShowUIHelper passes the row and the action
 * as params to ShowUI, which runs InitOnce before it reads them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using TBL;
using ClientTable = TBL.ClientTable;

public class UIPopUp_ContentOpen : UISystemPopupBase
{
	#region Member Variables

	[SerializeField]
	private ClientTable.FlowDefine m_tblFlowDefine;

	private Action m_OnClose_Event;

	private Text m_detailText;
	private Image m_contentsIcon;

	private bool m_inited;

	#endregion Member Variables


	#region Unity Callback

	public override void InitOnce()
	{
		if (m_inited == true)
		{
			return;
		}

		// Close
		transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(OnClick_Close);

		// Ok
		transform.FindChild<UISoulzButton>("Ok/BT_Ok_button/btn_Area").onClick.AddListener(OnClick_Close);

		// Detail
		m_detailText = transform.FindChild<Text>("Detail_text");
		m_detailText.text = string.Empty;
		m_contentsIcon = transform.FindChild<Image>("Menu/Menu_icon");


		m_inited = true;
	}

	#endregion Unity Callback


	#region Public Function

	public static void ShowUIHelper(ClientTable.FlowDefine _tblFlowDefine, Action _OnClose_Event)
	{
		// A null row opens nothing, and in that case the close action is not run either.
		if (_tblFlowDefine == null)
		{
			return;
		}

		UIManager.Instance.ShowUI_N<UIPopUp_ContentOpen>(_tblFlowDefine, _OnClose_Event);
	}

	public override void ShowUI(params object[] _params)
	{
		InitOnce();

		base.ShowUI(_params);


		m_tblFlowDefine = (ClientTable.FlowDefine)_params[0];

		m_OnClose_Event = (Action)_params[1];

		m_detailText.text = TableUtil.GetString(m_tblFlowDefine.OpenMessage);
		m_contentsIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon, m_tblFlowDefine.OpenContents_Icon);
	}

	public override void HideUI()
	{
		base.HideUI();

		// Runs the close action after the base hide. A null action is skipped. Both the Close and
		// Ok buttons lead here through HideUISelf.
		if (m_OnClose_Event != null)
		{
			m_OnClose_Event();
		}
	}

	#endregion Public Function


	#region Event Callback

	private void OnClick_Close()
	{
		HideUISelf();
	}

	#endregion Event Callback
}

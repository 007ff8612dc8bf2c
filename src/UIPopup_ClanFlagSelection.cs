/*
 * Popup for picking a clan flag. It builds one clickable sample cell for each ClanFactorManager
 * entry that has a flag image, previews the flag that was clicked, and on OK passes the chosen
 * flag ID to the caller's callback before closing. ShowUIHelper passes the starting flag ID and
 * the callback. ShowUI stores the callback and previews the starting flag through SetFlag.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;
using System;

/// <summary>
/// クラン旗選択
/// </summary>
public class UIPopup_ClanFlagSelection : UIPopupBase
{
	Image m_clanFlagImage;

	System.Action<int> m_callback;

	/// <summary>
	/// Starts at 1 and changes only when SetFlag finds a sprite, so an ID with no image keeps the
	/// previous choice.
	/// </summary>
	int m_flagID = 1;

	bool is_inited = false;

	public override void InitOnce ()
	{
		if(is_inited){
			return;
		}

		m_clanFlagImage = transform.FindChild<Image>("ClanFlagSetting/FlagImage");

		var flagSampleGrid = transform.Find ("Scroll View/Viewport/FlagSampleGrid");
		// The grid is built only once, on the first InitOnce, so later shows reuse the same cells.
		for ( int i = 0; i < TBL.ClanTable.ClanFactorManager.list.Count; i++ )
		{
			var flag = TBL.ClanTable.ClanFactorManager.list[i];
			if (string.IsNullOrEmpty (flag.ClanFlagImage))
				continue;

			var uiObj = SoulzFactory.Instance.CreateUICell_ClanFlag(flagSampleGrid);
			uiObj.transform.FindChild<Image> ("FlagImage").sprite
			= AssetBundleManager.Instance.Load<Sprite> (AssetBundleType.ui_ClanFlag, flag.ClanFlagImage);
			uiObj.transform.FindChild<UISoulzButton> ("btn_Area").onClick.AddListener(() => {
				// flag is declared inside the loop body, so each listener captures its own entry's
				// ID.
				OnClick_SetFlag(flag.ID);
			});
		}

		transform.FindChild<UISoulzButton>("UIClose_button/btn_Area").onClick.AddListener(HideUISelf);
		transform.FindChild<UISoulzButton>("OK_button/btnArea").onClick.AddListener(OnClick_OK);

		is_inited = true;
	}

	#region receiver
	//=============================================
	public void OnClick_OK()
	{
		// The close button skips this handler, so the caller is only told of a choice when OK is
		// pressed.
		if (m_callback != null) {
			m_callback (m_flagID);
		}
		HideUISelf ();
	}
	//=============================================
	public void OnClick_SetFlag(int _flagID)
	{
		SetFlag (_flagID);
	}
	#endregion
	//=============================================
	public void SetFlag(int _flagID)
	{
		var sprite = GameUtil.GetFlagImage (_flagID);
		if (sprite != null) {
			m_flagID = _flagID;
			m_clanFlagImage.sprite = sprite;
		}
	}
	//=============================================
	public static void ShowUIHelper(int _flagTid, System.Action<int> _callback)
	{
		UIManager.Instance.ShowUI_N<UIPopup_ClanFlagSelection> (_flagTid,_callback);
	}
	public override void ShowUI(params object[] _params)
	{
		InitOnce ();
		base.ShowUI (_params);

		// _params must hold an int flag ID followed by an Action<int>, or the casts throw.
		int flagTid = (int)_params [0];

		m_callback = (System.Action<int>)_params [1];

		SetFlag (flagTid);
	}
	//=============================================
	public override void HideUI()
	{
		base.HideUI ();
	}
	//=============================================
}

/*
 * Popup whose HideUI also reports the hide to LobbyController.
 */
using UnityEngine;
using TBL;

public class UIForgePanel : UIPopupBase
{
	

	public override void InitOnce()
	{
		
	}

	public override void HideUI()
	{
		base.HideUI();
		LobbyController.Instance.OnHideUI(this);
	}
}

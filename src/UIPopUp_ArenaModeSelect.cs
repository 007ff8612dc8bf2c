/*
 * Lets the player pick one of two arena hero-pick modes. Either button first closes the popup,
 * then sends the choice with SelectArenaPickMode, and refreshes the managed UI in that request's
 * callback. InitOnce wires the buttons and title bar once, and each ShowUI sets the title-bar menu
 * id.
 */
using UnityEngine;
using UnityEngine.UI;

using static Net;
using NLib;

//---------------------------------------------------
public class UIPopUp_ArenaModeSelect : UIPopupBase
{
    //
    private bool isInited = false;

	public UIPopUp_ArenaModeSelect() { }

	public override void InitOnce()
	{
		if (isInited == true) return;

        //초기화
        isInited = true;

        //
        transform.FindChild<UISoulzButton>("ModeSelect_grid/Viewport/ModeSelect_grid/AllRandom/btn_Area").onClick.AddListener(OnClick_AllRandom);
        transform.FindChild<UISoulzButton>("ModeSelect_grid/Viewport/ModeSelect_grid/MyRandom/btn_Area").onClick.AddListener(OnClick_MyRandom);

        // POP-UP에 해당하는 타이틀 처리
        CreateTitleTop().InitOnce(OnEscapeKeyPress, HideUISelf, PopUp_SoulCashPanel, PopUp_HelpPanel);
	}

	public override void ShowUI(params object[] _params)
	{
        InitOnce();

        //
        base.ShowUI(_params);

		//
        m_TitleTopPanel.SetData(eTitleMenuID.Popup_ArenaModeSelect);
    }

    void OnClick_AllRandom()
    {
        HideUISelf();     //닫기

        // 결투장 3경기 선택모드 > 모두 랜덤 영웅
        Net.Instance.SelectArenaPickMode(false, delegate () { UIManager.Instance.ManagedRefresh(); });
    }

    /// <summary>
    /// Same flow as OnClick_AllRandom; only the flag passed to SelectArenaPickMode differs (true
    /// here, false there).
    /// </summary>
    void OnClick_MyRandom()
    {
        HideUISelf();     //닫기

        // 결투장 3경기 선택모드 > 내가 고른 영웅중 랜덤
        Net.Instance.SelectArenaPickMode(true, delegate () { UIManager.Instance.ManagedRefresh(); });
    }
}

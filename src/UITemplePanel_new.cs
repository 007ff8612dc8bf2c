/*
 * Runs the temple panel, which offers three heroes from the temple shop list. ShowUI calls
 * InitOnce to build the three hero cells and the timer and title bars. It then calls SetUI, which
 * binds shop entries to cells by index 0 to 2 and clears the selection. ManagedRefresh and several
 * callbacks use UpdateUI to redraw without rebinding. Shop refreshes requested from the timer bar
 * end in an effect and a SetUI 1.1 seconds later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Net;
using TBL;

public class UITemplePanel_new : UIPanelBase
{
	private bool m_Inited;
	List<UITemple_Hero>	m_heroList	= new List< UITemple_Hero>();

	public override void InitOnce()
	{
		if (m_Inited)
			return;

		Transform heroListTr = transform.Find("HeroGet_comp");

		// Each hero gets a detail cell, a hidden cell and a button cell. The UITemple_Hero on the
		// button cell receives the other two, and its position in m_heroList equals its shop
		// index.
		for( int i = 0; i < 3; ++i)
		{
			var detailObj = SoulzFactory.Instance.CreateUIcellObject( heroListTr, "UICell_GetHero_Detail");
			detailObj.SetActive( true);

			var hidenObj = SoulzFactory.Instance.CreateUIcellObject( heroListTr, "UICell_GetHero_Hiden");
			hidenObj.SetActive( true);

			var btnObj = SoulzFactory.Instance.CreateUIcellObject( heroListTr, "UICell_GetHero_btn");
			btnObj.SetActive( true);

			var uiTemple = btnObj.AddComponent< UITemple_Hero>();
			// Copied because the for-loop variable is shared by every lambda; without the copy,
			// each click would report 3.
			int clickIndex = i;
			uiTemple.InitOnce( clickIndex, detailObj.transform, hidenObj, () =>
			{
				OnClick_Hero( clickIndex);
			}
			, OnClick_HeroInfo);

			m_heroList.Add( uiTemple);
		}

		
		CreateTimerBar().InitOnce( null, OnComplete_ResetTimer, OnClick_ResetTimer, OnClick_QuickMenu);				// 타이머 컴포넌트는 TITLE TOP 위에 있어야 한다.

		CreateTitleTop().InitOnce( HideUISelf, HideUISelf, PopUp_SoulCashPanel, PopUp_HelpPanel, null);			// 헬프 팝업 생성

		m_Inited = true;
	}
	

	// Open UI
	public static void ShowUIHelper()
	{
		LobbyController.Instance.HideLobbyDefaultPanel();

		UIManager.Instance.ShowUI_N< UITemplePanel_new>();
	}

	// Open UI
	public override void ShowUI( params object[] _params)
	{
		// 초기화.
		InitOnce();

		// 기본 UI On.
		base.ShowUI( _params);

		// 데이터 기반으로 UI 설정
		SetUI();
	}

	public override void ShowUI_PostProcess()
    {
		// 튜토리얼 UI 재설정
		TutorialManager.Instance.ResetTutorialButton( eTutBtnID_Arg0.UITemplePanel_Exit, m_TitleTopPanel.GetExitButton());

		// 튜토리얼 Active상태 검사
		bool tutorialActivate =  TutorialManager.Instance.CheckTutorialExcute( eTutorialActivateLocation.LobbyTemplePanel);
		// During the temple buy tutorial, the unlock flag is cleared and each hero cell runs its
		// tutorial step.
		if( tutorialActivate)
		{
			if( TutorialManager.Instance.IsPlayingTempleBuyTutorial())
			{
				PlayerPrefsManager.ClearUnLockTemple();

				m_heroList.ForEach( it =>
				{
					it.ExcuteTempleTutorial();
				});
			}
		}
		
		Net.Instance.Update_QuestUpdateType_0( 23103);
	}

	public override void ManagedRefresh()
	{
		UpdateUI();
	}
	
	// 데이터 기반으로 UI 설정
	void SetUI()
	{
		var tsDataLists = SoulzData.mainData.t_shop[(int)eMarketID.Temple];
		if( tsDataLists == null)
		{
			// 서버 reset 패킷 기다림.
			return;
		}

		for(int i = 0; i < 3/*MAX_HERO_UNIT*/; ++i)
		{
			// Missing keys leave that cell untouched, so it keeps whatever it was given before.
			if( tsDataLists.ContainsKey( i))
				m_heroList[ i].SetData( tsDataLists[i], i);
		}

		// === 3. 타이머
		m_TimerBarPanel.SetData( eTitleMenuID.Temple, SoulzData.mainData.t_user_shop.reset_time4);

		// === TitleTopPanel
		m_TitleTopPanel.SetData( eTitleMenuID.Temple);

		// 선택 초기화
		SelectHero( -1);
	}

	// 갱신만
	void UpdateUI()
	{
		var tsDataLists = SoulzData.mainData.t_shop[(int)eMarketID.Temple];
		if( tsDataLists == null)
		{
			// 서버 reset 패킷 기다림.
			return;
		}

		// Redraws only the cells bound by SetUI and leaves the selection as it is.
		for(int i = 0; i < 3/*MAX_HERO_UNIT*/; ++i)
		{
			if( tsDataLists.ContainsKey( i))
				m_heroList[ i].UpdateUI();
		}

		// === 3. 타이머
		m_TimerBarPanel.SetData( eTitleMenuID.Temple, SoulzData.mainData.t_user_shop.reset_time4);

		// === TitleTopPanel
		m_TitleTopPanel.SetData( eTitleMenuID.Temple);
	}

	public override void HideUI()
	{
		NotifyManager.Instance.RemoveNotify( eNotifyType.Temple);

		// 기본 UI Off.
		base.HideUI();

		// 하위 UI
		LobbyController.Instance.OnHideUI( this);
	}

	void OnClick_Hero( int _index)
	{
		SelectHero(_index);
	}

	/// <summary>
	/// Marks only the cell at _index as selected; -1 or any index outside 0 to 2 clears all three.
	/// </summary>
	void SelectHero( int _index)
	{
		for( int i = 0; i < 3; ++i)
		{
			m_heroList[ i].SetSelect( i == _index);
		}
	}

	/// <summary>
	/// Returns null when the temple list is absent or has no entry for the index.
	/// </summary>
	Net.ShopData GetShopDataFromIndex( int _shop_index)
	{
		var tsDataLists = SoulzData.mainData.t_shop[(int)eMarketID.Temple];
		if( tsDataLists == null)
		{
			return null;
		}
		
		Net.ShopData data;
		tsDataLists.TryGetValue( _shop_index, out data);
		return data;
	}

	// Navi 갱신 포함.
	void OnClick_HeroInfo( int _shop_index)
	{
		UIPopUp_CardInfo.NaviCallback callback		= new UIPopUp_CardInfo.NaviCallback();
		// Both navigation callbacks share last_shop_index, so repeated presses walk the list and
		// wrap around. With three entries, left from 0 goes to 2 and right from 2 goes to 0.
		int last_shop_index							= _shop_index;
		callback.onClickLeft						= ( UIPopUp_CardInfo __panel) =>
		{
			int next_index						= last_shop_index - 1;
			if( next_index < 0)
				next_index						= SoulzData.mainData.t_shop[(int)eMarketID.Temple].Count - 1;			// 최대값으로
			last_shop_index						= next_index;

			var next_data						= GetShopDataFromIndex( next_index);
			if( next_data != null)
			{
				__panel.ReloadUI( next_data.tid, SoulzData.FindCardFromMyCollection( next_data.tid));
			}
		};
		callback.onClickRight						= ( UIPopUp_CardInfo __panel) =>
		{
			int next_index						= last_shop_index + 1;
			if( next_index >= SoulzData.mainData.t_shop[(int)eMarketID.Temple].Count)
				next_index						= 0;
			last_shop_index						= next_index;

			var next_data						= GetShopDataFromIndex( next_index);
			if( next_data != null)
			{
				__panel.ReloadUI( next_data.tid, SoulzData.FindCardFromMyCollection( next_data.tid));
			}
		};

		var shopData	= m_heroList[ _shop_index].GetShopData();
		var cardData	= SoulzData.FindCardFromMyCollection( shopData.tid);
		UIPopUp_CardInfo.ShowUIHelper( UIPopUp_CardInfo.eOpenType.None, shopData.tid, cardData, callback, null);
	}

	void OnResetTimerReq()
	{
		// ==== 애니
		SingletonDestroy< EffectInstance>.Instance.FireLocal( 935, UIManager.Instance.transform, Vector3.zero, false);
		// Waits the same 1.1 seconds passed to each ReqUpdateShop that uses this callback, then
		// rebinds the cells.
		SoulzMain.Instance.WaitCoroutine( 1.1f, () =>
		{
			SetUI();
		});
	}
	// 타이머 리셋
	void OnComplete_ResetTimer()
	{
		// Runs when the timer bar completes and asks for a new temple list with neither purchase
		// flag set.
		Net.Instance.ReqUpdateShop( eMarketID.Temple, false, false, 1.1f, OnResetTimerReq);		// 텐플 아이템 1개의 구매 기한이 만료되었습니다. 전체 리셋 시간이 되지 않았으므로 기존 아이템은 새로 갱신해준다.. ( 자정이 되기 전 시계 만료)
	}

	void OnClick_ResetTimer( double _remain_seconds)
	{
		UIPopUp_AskPanel_General.eOpenType ask_type;
		double price_soul_second								= _remain_seconds;
		int price_soul_stone									= GameUtil.SoulTimeSecond_To_SoulStone( _remain_seconds);

		// If the charged soul time covers the remaining seconds, the popup offers buying the time
		// outright; otherwise it offers reducing it. For example, 600 seconds left with 900
		// charged chooses BuyStone_Or_BuyTime.
		if( SoulTimeBaseListener.Instance.GetChargedTotalSeconds() >= price_soul_second)
		{
			// 영혼석, 시간구매, 취소
			ask_type = UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime;
		}
		else
		{
			ask_type = UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyReduceTime;
		}

		// UI 갱신
		UIPopUp_AskPanel_General.ShowUIHelper( ask_type, TableUtil.GetString( eStringID.ASK_RESET_TEMPLE), price_soul_second, price_soul_stone,					// 구매 여부물어보기
			 ( ePopUpAskResult __ask_result) =>
			{
				if( __ask_result == ePopUpAskResult.BuyStone)
				{
					// The stone amount is recomputed from the timer's current remaining time. The
					// paid refresh is sent only if the affordability check passes.
					long have_soul_stone		= GameUtil.SoulTimeSecond_To_SoulStone(m_TimerBarPanel.GetRemainTimeListener().GetCurrentRemainTime());
					bool can_buy				= GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Stone, have_soul_stone, PopUp_SoulCashPanel);		// 결제 금액 검사

					if( can_buy)
					{
						Net.Instance.ReqUpdateShop( eMarketID.Temple, true, false, 1.1f, OnResetTimerReq);					// 구매 후 상점 갱신. 액션이 있으므로 1.1초로 설정.
					}
				}
				else if( __ask_result == ePopUpAskResult.BuyTime)
				{
					Net.Instance.ReqUpdateShop( eMarketID.Temple, false, true, 1.1f, OnResetTimerReq);
				}
				else if( __ask_result == ePopUpAskResult.BuyUseSoulTime)
				{
					// Spending soul time does not rebuild the list; it only redraws through
					// UpdateUI.
					Net.Instance.UseSoulTime( GameUtil.ToSoulTimeUseType( eMarketID.Temple), UpdateUI);
				}
		});

		// Lets the open popup refresh its prices. The time price follows the timer or the charged
		// soul time, depending on ask_type; the stone price always follows the timer.
		UIManager.Instance.GetUI_N< UIPopUp_AskPanel_General>().UpdateSoulTimePrice(
			( ref double _price_soul_time, ref int _price_soul_stone) =>
			{
				if( ask_type == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime)
				{
					m_TimerBarPanel.GetRemainTimeListener().UpdateProcess();
					_price_soul_time = m_TimerBarPanel.GetRemainTimeListener().GetCurrentRemainTime();
				}
				else if( ask_type == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyReduceTime)
				{
					SoulTimeBaseListener.Instance.UpdateProcess();
					_price_soul_time = SoulTimeBaseListener.Instance.GetChargedTotalSeconds();
				}
				_price_soul_stone = GameUtil.SoulTimeSecond_To_SoulStone(m_TimerBarPanel.GetRemainTimeListener().GetCurrentRemainTime());
			});
	}

	public void OnErrorExpiredItem()
	{
		// Refreshes the temple list with zero delay, then only redraws.
		Net.Instance.ReqUpdateShop(eMarketID.Temple, false, false, 0, UpdateUI);
	}

	void OnClick_QuickMenu( UITimerBar_comp.eQuickMenu _menu)
	{
		if( _menu == UITimerBar_comp.eQuickMenu.Collection)
		{
			// The panel stays hidden while the hero list popup is open and is shown again from its
			// result callback, whatever the result.
			this.gameObject.SetActive( false);

			UIPopUp_HeroList.ShowUIHelper(
														UIPopUp_HeroList.eGridType.HeroCollectionList
														, eHeroSortType.HeroTier_Descending
														, eUnion.None
														, false
														, false
														, true
														,
														( UIPopUp_HeroList.eResult __result) =>
														{
															this.gameObject.SetActive( true);
														}
														);
		}
		else if( _menu == UITimerBar_comp.eQuickMenu.Train)
		{
			LobbyController.Instance.Shortcut( LobbyMenu.Train);
		}
	}
}

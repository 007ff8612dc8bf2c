/*
 * Asks the player to confirm buying a cash-shop entry and reports Yes or Cancel through a
 * callback. ShowUIHelper passes the shop tid and handler, which ShowUI stores before UpdateUI
 * reads the CashShop row. UpdateUI shows the row's Amount and PriceTag next to item 4001 and its
 * award icon. The buy button reports Yes; No and Close report Cancel. HideProcess hides the popup
 * before calling the handler.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.DataTable;

public class UIPopUp_AskPanel_SoulGoldBuy : UISystemPopupBase
{
	public enum eAskResult
	{
		Yes,
		Cancel
	}

	public delegate void OnResult_Delegate(eAskResult _result);
	private OnResult_Delegate m_OnResult_Handler = null;

	private int m_SoulGoldBuy_ItemTid = 0;		// ShopID

	private GameObject m_SoulGoldBuy_Root;
	private Text m_SoulGoldBuy_Question = null;
	private Text m_SoulGoldBuy_Amount = null;
	private Text m_SoulGoldBuy_Price = null;
	private UIAwardItem_N m_SoulGoldBuy_Item;

	bool m_inited;

	public override void InitOnce()
	{
		if (m_inited)
			return;

		m_SoulGoldBuy_Root = transform.Find( "SoulGoldBuy" ).gameObject;
		// The root stays hidden from init until the first UpdateUI, which activates it before any
		// table lookup.
		m_SoulGoldBuy_Root.SetActive( false );

		transform.FindChild<UISoulzButton>( "SoulGoldBuy/UseStoneButtons/StoneBuyButton/btn_Area" ).onClick.AddListener( OnClick_Yes );
		transform.FindChild<UISoulzButton>( "SoulGoldBuy/UseStoneButtons/NoButton/btn_Area" ).onClick.AddListener( OnClick_Cancel );
		transform.FindChild<UISoulzButton>( "SoulGoldBuy/Close_button/btn_Area" ).onClick.AddListener( OnClick_Cancel );
		
		m_SoulGoldBuy_Question = transform.FindChild<Text>( "SoulGoldBuy/Question_text" );
		m_SoulGoldBuy_Amount = transform.FindChild<Text>( "SoulGoldBuy/Amount_text" );
		m_SoulGoldBuy_Price = transform.FindChild<Text>( "SoulGoldBuy/UseStoneButtons/StoneBuyButton/Cost_num" );

		var t_itemGrid = transform.FindChild<Transform>( "SoulGoldBuy/Item_grid" );
		t_itemGrid.gameObject.SetActive( true );
		// The award item is created once for item tid 4001 and reused on every show; UpdateUI only
		// changes its data.
		m_SoulGoldBuy_Item = SoulzFactory.Instance.CreateUIAwardItem_N( t_itemGrid, 4001 );
		m_SoulGoldBuy_Item.gameObject.SetActive( true );

		m_inited = true;
	}

	public static void ShowUIHelper( int _cashshop_item_tid, OnResult_Delegate _OnResult_Handler )
	{
		UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_SoulGoldBuy>( _cashshop_item_tid, _OnResult_Handler );
	}

	public override void ShowUI( params object[] _params )
	{
		InitOnce();
		base.ShowUI( _params );

		m_SoulGoldBuy_ItemTid = (int)_params[0];
		m_OnResult_Handler = (OnResult_Delegate)_params[1];

		UpdateUI();
	}

	/// <summary>
	/// If the shop row or the item row is missing, the root is already active and the labels keep
	/// their previous text.
	/// </summary>
	private void UpdateUI()
	{
		m_SoulGoldBuy_Root.SetActive( true );

		var cashshop = Container<CashShopManager, CashShop, int>.GetData( m_SoulGoldBuy_ItemTid );
		if (cashshop == null)
		{
			// error
			return;
		}

		// This tid must match the one passed to CreateUIAwardItem_N in InitOnce.
		int ball_tid = 4001;
		var ball_skillitem = Container<SkillAndItemManager, SkillAndItem, int>.GetData( ball_tid );
		if (ball_skillitem == null)
		{
			// error
			return;
		}

		this.m_SoulGoldBuy_Question.text = Util.Format( TableUtil.GetString( 1000000217 ), TableLocalize.Text_Name( ball_skillitem ) );
		// Amount appears in this label and as the icon count, so the text and the icon always
		// agree.
		this.m_SoulGoldBuy_Amount.text = Util.Format( TableUtil.GetString( 1000000218 ), UIUtil.ToPriceString( cashshop.Amount ) );
		this.m_SoulGoldBuy_Price.text = UIUtil.ToPriceString( cashshop.PriceTag );

		// A new ItemData is built on each update, with the count taken from the shop row rather
		// than from the player's inventory.
		Net.ItemData awardData = new Net.ItemData();
		awardData.tid = ball_tid;
		awardData.cnt = cashshop.Amount;

		this.m_SoulGoldBuy_Item.SetData( awardData );
	}

	private void OnClick_Yes()
	{
		HideProcess(eAskResult.Yes);
	}

	private void OnClick_Cancel()
	{
		HideProcess(eAskResult.Cancel);
	}

	private void HideProcess(eAskResult _result)
	{
		base.HideUISelf();

		if (m_OnResult_Handler != null)
		{
			m_OnResult_Handler(_result);
		}
	}
}

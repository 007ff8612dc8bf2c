/*
 * Draws one cash-shop product cell from a CashShop table row, an optional limited-sale record, a
 * badge record and an optional in-app product. SetData calls InitOnce first, so callers can use it
 * straight away. InitOnce caches widgets, and several of them are optional and stay null when the
 * prefab lacks them. SetData then picks a display path from the row's ListingType. Gacha listings
 * show an amount range, 14-day packs show summed amounts of two items, and other listings show a
 * single item icon. After that it chooses the visible price tag from PriceType and toggles the
 * sold-out overlay. Clicks on the cell are forwarded to m_OnClick_Event.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;
using System;
using TBL;

public class UICashItemGrid : MonoBehaviour
{
	TBL.DataTable.CashShop	m_tbl;
	Net.SoulShopItemBase	m_soulShopData;
	Net.BadgeData			m_badgeData;

	/// <summary>
	/// Set by the owner; OnClickItem invokes it with no arguments, and nothing happens while it is
	/// null.
	/// </summary>
	public Action			m_OnClick_Event;

	Text				m_name;
	Image			m_illust;
	Image			m_getItemIcon;
	Text				m_getNum;
	Text				m_baseCount;
	Text				m_bonusCount;
	Text				m_totalCount;
	Text				m_totalItemCount_1;
	Image			m_totalItem_1;
	Text				m_totalItemCount_2;
	Image			m_totalItem_2;
	Transform		m_goldBG;
	Transform		m_stoneBG;
	Transform		m_grailBG;
	Transform		m_cashBG;
	Text				m_costGold;
	Text				m_costStone;
	Text				m_costGrail;
	Text				m_costCash;

	protected GameObject	m_Buy_buttons;
	protected GameObject	m_SoldOut;

	protected UIPartBadgeGrid	m_badgeGrid;

	/// <summary>
	/// Guards InitOnce so the badge grid is created and the click listener is attached only once
	/// per cell.
	/// </summary>
	private bool		m_init = false;

	public void	InitOnce()
	{
		if( m_init == true )
			return;
		
		// The badge grid is instantiated at runtime. Parenting with worldPositionStays false keeps
		// its prefab-local layout under this cell.
		var goBadgeGrid = AssetBundleManager.Instance.CreateObject( AssetBundleType.ui, "UIPartBadgeGrid_Cell" );
		goBadgeGrid.transform.SetParent( transform, false );
		m_badgeGrid = goBadgeGrid.AddComponent< UIPartBadgeGrid >();

		
		m_name = transform.FindChild< Text >( "ItemTitle" );
		m_illust = transform.FindChild< Image >( "ImageMask/ItemImage" );
		// Optional children are looked up only when present, leaving the field null; SetData tests
		// those nulls to decide which texts to fill.
		if( transform.Find( "Details/Icon" ) != null )
			m_getItemIcon = transform.FindChild< Image >( "Details/Icon" );


		if( transform.Find( "DetailCount/01" ) != null )
		{
			m_totalItemCount_1 = transform.FindChild< Text >( "DetailCount/01/TotalCount_num" );
			m_totalItem_1 = transform.FindChild< Image >( "DetailCount/01/Icon" );
		}
		if( transform.Find( "DetailCount/02" ) != null )
		{
			m_totalItemCount_2 = transform.FindChild< Text >( "DetailCount/02/TotalCount_num" );
			m_totalItem_2 = transform.FindChild< Image >( "DetailCount/02/Icon" );
		}


		if( transform.Find( "Details/Get_num" ) != null )
			m_getNum = transform.FindChild< Text >( "Details/Get_num" );
		if( transform.Find( "Details/Base_Text" ) != null )
			m_baseCount = transform.FindChild< Text >( "Details/Base_Text" );
		if( transform.Find( "Details/Bonus_Text" ) != null )
			m_bonusCount = transform.FindChild< Text >( "Details/Bonus_Text" );
		if( transform.Find( "Details/Text_Price" ) != null )
			m_totalCount = transform.FindChild< Text >( "Details/Text_Price" );

		m_goldBG = transform.Find( "ValueTag/GoldPrice" );
		m_stoneBG = transform.Find( "ValueTag/StonePrice" );
		m_grailBG = transform.Find( "ValueTag/GrailPrice" );
		m_cashBG = transform.Find( "ValueTag/CashPrice" );

		m_costGold = transform.FindChild< Text >( "ValueTag/GoldPrice/Price" );
		m_costStone = transform.FindChild< Text >( "ValueTag/StonePrice/Price" );
		m_costGrail = transform.FindChild< Text >( "ValueTag/GrailPrice/Price" );
		m_costCash = transform.FindChild< Text >( "ValueTag/CashPrice/Price" );

		UISoulzButton btnArea = transform.FindChild< UISoulzButton >( "btn_Area" );
		// Clearing listeners first keeps exactly one OnClickItem handler on the button.
		btnArea.onClick.RemoveAllListeners();
		btnArea.onClick.AddListener( OnClickItem );
		
		m_Buy_buttons = transform.Find( "ValueTag" ).gameObject;
		if( transform.Find( "SoldOut" ) != null )
			m_SoldOut = transform.Find( "SoldOut" ).gameObject;

		m_init = true;
	}

	public void	SetData( TBL.DataTable.CashShop _tbl, Net.SoulShopItemBase _soulShopData, Net.BadgeData _badgeData, hive.IAPProduct _inappProduct )
	{
		InitOnce();
		
		// These values are stored on the cell, and m_soulShopData is read again below for the
		// sold-out check.
		m_tbl = _tbl;
		m_soulShopData = _soulShopData;
		m_badgeData = _badgeData;

		m_badgeGrid.SetData( m_badgeData );

		var tblString = TBL.Container< TBL.StringTable.CashShopManager, TBL.StringTable.CashShop, int >.GetData( m_tbl.ID );
		if( tblString == null )
		{
				
		}
		m_name.text = tblString.CashItem_Title;

		// 상품 이미지
		m_illust.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.CashShop, m_tbl.ShopImage );

		// 돈으로 구매하는 캐쉬 아이템은 아이콘등이 없다.
		if( m_getItemIcon != null )
		{
			int		getItemID = 0;
			// For this listing the shown item is the gacha's first box entry, reached through the
			// UseItem row's GachaID, and the amount text is a range such as "10~30" or a single
			// value when min equals max.
			if( _tbl.ListingType == 4 )		// 3장 고정픽업 뽑기
			{
				var tblItem = TBL.Container< TBL.DataTable.UseItemManager, TBL.DataTable.UseItem, int >.GetData( m_tbl.GetItem );
				var tblGacha = TBL.Container< TBL.DataTable.UseItem_GachaManager, TBL.DataTable.UseItem_Gacha, int >.GetData( tblItem.GachaID );
				getItemID = tblGacha.InBox01;
				
				if( m_getNum != null )
				{
					int	minAmount = 0;
					int maxAmount = 0;
					
					tblGacha.GetAmountMinMax( out minAmount, out maxAmount );

					if( minAmount != maxAmount )
					{
						m_getNum.text = UIUtil.ToPriceString( minAmount ) + "~" + UIUtil.ToPriceString( maxAmount );
					}
					else
					{
						m_getNum.text = UIUtil.ToPriceString( minAmount );			
					}
				}
			}
			else if( m_tbl.ListingType == 5 )		// 7장 고정픽업 뽑기
			{
				var tblItem = TBL.Container< TBL.DataTable.UseItemManager, TBL.DataTable.UseItem, int >.GetData( m_tbl.GetItem );
				var tblGacha = TBL.Container< TBL.DataTable.UseItem_GachaManager, TBL.DataTable.UseItem_Gacha, int >.GetData( tblItem.GachaID );
				getItemID = tblGacha.InBox01;
				
				if( m_getNum != null )
				{
					int	minAmount = 0;
					int maxAmount = 0;
					
					tblGacha.GetAmountMinMax( out minAmount, out maxAmount );

					// 700장 이니까 10 배 해준다.
					minAmount *= 10;
					maxAmount *= 10;

					minAmount += tblGacha.SpecialAmount;
					maxAmount += tblGacha.SpecialAmount;

					if( minAmount != maxAmount )
					{
						m_getNum.text = UIUtil.ToPriceString( minAmount ) + "~" + UIUtil.ToPriceString( maxAmount );
					}
					else
					{
						m_getNum.text = UIUtil.ToPriceString( minAmount );
					}
				}
			}
			else if( m_tbl.ListingType == 8 )		// 14일 결제 패키지
			{
				// 묶음 패키지
				var shopList = TBL.Container< TBL.TermGoods.Days14PackManager, TBL.TermGoods.Days14Pack, int >.list.FindAll( x=> x.PackID == m_tbl.GetItem );

				// Amounts are summed over every Days14Pack row sharing this PackID. The item IDs
				// come from the first matching row, so the pack needs at least one row. In this
				// branch getItemID stays 0.
				int		sumAmount01 = 0;
				int		sumAmount02 = 0;
				foreach( var data in shopList )
				{
					sumAmount01 += data.ShowAmount01;
					sumAmount02 += data.ShowAmount02;
				}

				// Both DetailCount slots must exist in the prefab for this listing, since their
				// text and icon fields are written without null checks.
				int 					itemID1 = shopList[0].ShowItem01ID;
				int 					itemID2 = shopList[0].ShowItem02ID;
				
				if( itemID1 == 4001 || itemID1 == 4002 )	// 재화 아이템은 숫자 앞뒤에 재화 아이콘이 붙고, 숫자 자리가 *K 단위로 바뀌어서 출력되기때문에
				{
					m_totalItemCount_1.text = UIUtil.ToPriceString( sumAmount01 );
				}
				else
				{
					m_totalItemCount_1.text = "X" + sumAmount01.ToString();
				}

				if( itemID2 == 4001 || itemID2 == 4002 )	// 재화 아이템은 숫자 앞뒤에 재화 아이콘이 붙고, 숫자 자리가 *K 단위로 바뀌어서 출력되기때문에
				{
					m_totalItemCount_2.text = UIUtil.ToPriceString( sumAmount02 );
				}
				else
				{
					m_totalItemCount_2.text = "X" + sumAmount02.ToString();
				}

				// 표시용 데이터
				var tblItemData1 = TBL.Container< TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int >.GetData( itemID1 );
				m_totalItem_1.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.Item_Icon, tblItemData1.Icon );
				var tblItemData2 = TBL.Container< TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int >.GetData( itemID2 );
				m_totalItem_2.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.Item_Icon, tblItemData2.Icon );
			}
			else
			{
				getItemID = m_tbl.GetItem;
			}

			
			// 판매 아이템 아이콘
			if( m_getItemIcon != null )
			{
				// 판매 아이템 아이콘
				var	tblItemData = TBL.Container< TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int >.GetData( getItemID );
				// When no SkillAndItem row matches getItemID, the icon keeps whatever sprite it
				// had before.
				if( tblItemData != null )
				{
					m_getItemIcon.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.Item_Icon, tblItemData.Icon );
				}
			}
			
			// 판매 아이템 이름 적기
			var		stringItemData = TBL.Container< TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int >.map[ m_tbl.GetItem ];
			if( m_baseCount != null )
			{
				m_baseCount.text = string.Format( TableUtil.GetString( 1000013134 ), UIUtil.ToPriceString( m_tbl.BaseAmount ), stringItemData.Name );
			}
			if( m_bonusCount != null )
			{
				// 보너스가 없으면 "보너스 문자 아예 띄우지 않는다.
				if( m_tbl.BonusAmount == 0 )
				{
					// An empty string, rather than hiding the object, keeps the layout while
					// showing no bonus line.
					m_bonusCount.text = string.Empty;
				}
				else
				{
					m_bonusCount.text = string.Format( TableUtil.GetString( 1000013135 ), UIUtil.ToPriceString( m_tbl.BonusAmount ) );
				}
			}
		}
		else
		{
			if( m_baseCount != null )
			{
				// Listing type 7 shows the free-form description from the string table instead of
				// the formatted base amount.
				if( m_tbl.ListingType == 7 )
				{
					m_baseCount.text = tblString.CashItem_Desc;
				}
				else
				{
					m_baseCount.text = string.Format( TableUtil.GetString( 1000013144 ), UIUtil.ToPriceString( m_tbl.BaseAmount ) );
				}
			}
			if( m_bonusCount != null )
			{
				m_bonusCount.text = string.Empty;
			}
		}
		
		if( m_totalCount != null )
		{
			m_totalCount.text = UIUtil.ToPriceString( m_tbl.Amount );
		}

		// PriceType picks the single visible price tag: 4001 gold, 4002 stone, 4004 grail, 4000
		// cash. Any other value hides all four.
		if( m_goldBG != null )
			m_goldBG.gameObject.SetActive( m_tbl.PriceType == 4001 );
		if( m_stoneBG != null )
			m_stoneBG.gameObject.SetActive( m_tbl.PriceType == 4002 );
		if( m_grailBG != null )
			m_grailBG.gameObject.SetActive( m_tbl.PriceType == 4004 );
		
		if( m_cashBG != null )
			m_cashBG.gameObject.SetActive( m_tbl.PriceType == 4000 );
		
		if( m_tbl.PriceType == 4001 )
		{
			m_costGold.text = UIUtil.ToPriceString( (int)m_tbl.PriceTag );
		}
		else if( m_tbl.PriceType == 4002 )
		{
			m_costStone.text = UIUtil.ToPriceString( (int)m_tbl.PriceTag );
		}
		else if( m_tbl.PriceType == 4004 )
		{
			m_costGrail.text = UIUtil.ToPriceString( (int)m_tbl.PriceTag );
		}
		else if( m_tbl.PriceType == 4000 )
		{
			// 모바일에서는 데이터에 표시되어있는 가격이 아무런 의미가 없음		해외지표에서 가격을 받아서 표시해주도록 한다
			
			if( _inappProduct != null )
			{
				m_costCash.text = _inappProduct.displayPrice;
			}
			else
			{
				m_costCash.text = "$ " + UIUtil.ToPriceString( m_tbl.PriceTag );
			}
		}
		
		// The overlay and buy buttons are always toggled in opposite directions. If the prefab has
		// no SoldOut child, the buy buttons are left as they are.
		if( m_SoldOut != null )
		{
			// 한정 판매 상품은 SoulShopItem 이 존재하므로 이를 통해서 SoldOut 을 붙인다
			if( m_soulShopData != null && m_soulShopData.count < 0 )
			{
				// 품절
				m_SoldOut.SetActive( true );
				m_Buy_buttons.SetActive( false );
			}
			// 기간제 패키지도 SoldOut 을 붙인다.
			else if( m_tbl.ListingType == 8 && SoulzData.GetTerm2Week( m_tbl.GetItem ) > 0 )
			{
				m_SoldOut.SetActive( true );
				m_Buy_buttons.SetActive( false );
			}
			else
			{
				m_SoldOut.SetActive( false );
				m_Buy_buttons.SetActive( true );
			}
		}
	}


	public void	OnClickItem()
	{
		if( m_OnClick_Event != null )
		{
			m_OnClick_Event();
		}
	}
}

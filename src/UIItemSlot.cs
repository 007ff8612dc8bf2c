/*
 * Fills an item slot from ItemSlotData and table rows. SetData looks up the hero card, its soul
 * item, the slot's own item and a grade row, then lets the base class apply lock state. After that
 * it writes the level label, detail text, icon, upgrade marker and background color. When the
 * slot's item row exists, a soul item slot shows the soul item's name and icon and both items'
 * ability texts.
 */
using static Net;
using System.Text;
using TBL;
using TBL.DataTable;
using TBL.StringTable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Card = TBL.DataTable.Card;
using CardManager = TBL.DataTable.CardManager;
using SkillAndItem = TBL.DataTable.SkillAndItem;
using SkillAndItemManager = TBL.DataTable.SkillAndItemManager;

public class UIItemSlot : UIHeroSlotBase
{
	bool	m_inited;
	ItemSlotData	m_slotData	= new ItemSlotData();

	/// <summary>
	/// The m_inited guard keeps the base lookups and click listener from being set up more than
	/// once per object.
	/// </summary>
	public void InitOnce( UnityAction _clickAction)
	{
		if (m_inited)
			return;

		base.InitOnce( _clickAction);

		m_inited = true;
	}

	public void SetData( ulong _card_uid, int _card_tid, int _card_tier, ItemSlotData _data)
	{
		m_slotData = _data;
		
		Card cardTbl			= null;
		SkillAndItem itemTbl	= null;
		SkillAndItem addItemTbl = null;
		TBL.DataTable.Grade gradeTbl			= null;

		cardTbl = TBL.Container< CardManager, Card, int>.GetData( _card_tid);

		itemTbl = TBL.Container< SkillAndItemManager, SkillAndItem, int>.GetData( cardTbl.SoulItemID);

		addItemTbl = TBL.Container< SkillAndItemManager, SkillAndItem, int>.GetData( m_slotData.Tid);

		// The grade lookup uses at least 1: a level of 0 or below reads grade row 1, and level 4
		// reads row 4.
		int grade_value = 1;
		if( m_slotData.Level > 0)
		{
			grade_value = m_slotData.Level;
		}
		gradeTbl = TBL.Container< TBL.DataTable.GradeManager, TBL.DataTable.Grade, int>.GetData( grade_value);		// 스킬 1,2,3 아이템

		bool enableCard = GameUtil.IsActivateCard( _card_uid, _card_tid);
		bool isSoulItem = _data.m_activatedSoulItem;

		// UpdateUI runs first because it resets the visibility and the upgrade marker used below.
		// The icon is then cleared so the previous sprite does not remain.
		UpdateUI( m_slotData);

		SetIcon( null);

		if( m_slotData.LockTier > 0)
		{
			SetUnactivateMark( m_slotData.LockTier, m_slotData.GetClass());
		}
		
		if( m_levelText != null)
		{
			if( isSoulItem)
			{
				m_levelText.text = TableUtil.GetString(eStringID.SoulItem);			// 영혼아이템은 Soul 명시.
			}
			else
			{
				m_levelText.text = GetLevelText( m_slotData, addItemTbl);
			}
		}

		if( m_slotData.IsLock)
		{
			string item_Name_text = string.Empty;
			string lockNoticeText = string.Empty;

			// 아이템 이름
			{
				// Shows the raw Tid when there is no table row but the hero is activated, empty
				// text when neither is true, and the localized name otherwise.
				if( addItemTbl == null && m_slotData.IsActivatedHero)
				{
					item_Name_text = m_slotData.Tid.ToString();
				}
				else if( addItemTbl == null)
				{
					item_Name_text = string.Empty;
				}
				else
				{
					item_Name_text =  TableLocalize.Text_Name( addItemTbl);
				}
			}

			// 아이템 상세
			{
				lockNoticeText = Util.Format( TableUtil.GetString( 1000016004), m_slotData.LockTier);
			}

			SetDetailUI( item_Name_text, lockNoticeText, Color.white, Color.white);

			SetBgColor( GameUtil.GetItemClassColor( m_slotData.GetClass()));
		}
		else
		{
			string itemName = string.Empty;

			StringBuilder itemAbility = new StringBuilder();
			Sprite itemIconSprite = null;			// 아이템 아이콘

			// 아이템 UI 설정
			if (addItemTbl == null)
			{
				itemName = m_slotData.Tid.ToString();
				itemAbility.Length = 0;
				itemIconSprite = null;
			}
			else if( isSoulItem)
			{
				itemName =  TableLocalize.Text_Name( itemTbl);
				itemIconSprite = GameUtil.GetItemIcon( itemTbl);
			}
			else
			{
				itemName = TableLocalize.Text_Name( addItemTbl);
				itemIconSprite = GameUtil.GetItemIcon( addItemTbl);
			}
			// The slot item's description comes first when its row exists; a soul item then adds a
			// line break and the soul item's description.
			if( addItemTbl != null)
			{
				itemAbility.Append(GameUtil.GetItemAbillityDesc(addItemTbl.ID, DataTableExtention.LevelToGradeValue(addItemTbl, m_slotData.Level)));
			}
			if( isSoulItem)
			{
				itemAbility.AppendLine();
				itemAbility.Append( GameUtil.GetItemAbillityDesc( itemTbl.ID, DataTableExtention.LevelToGradeValue( itemTbl, m_slotData.Level)));
			}

			SetIcon( itemIconSprite);

			SetDetailUI( itemName, itemAbility.ToString(), Color.white, Color.white);


			if( m_upgradeReady != null)
			{
				if( enableCard)
				{
					var ud = SoulzData.FindCard( _card_uid);

					CanUpgradeSoulItemInfo couslInfo = new CanUpgradeSoulItemInfo();
					// A possible soul item upgrade lights the marker outright. Otherwise the slot
					// check applies, and only to non-soul items; it also lights the marker when
					// the only shortfall is gold.
					if(GameUtil.CanUpgradeSoulItem(ud,out couslInfo))
					{
						m_upgradeReady.SetActive( true);
					}
					else
					{
						eCanUpgradeResult_DefaultItem result_default_item;
						bool is_upgradeReady = GameUtil.CanUpgradeSlot( _card_uid, _card_tid, _card_tier, m_slotData, false, out result_default_item);

						if (!isSoulItem)
						{
							if (is_upgradeReady || result_default_item == eCanUpgradeResult_DefaultItem.NotEnoughGold)
							{
								m_upgradeReady.SetActive(true);
							}
						}
					}
				}
			}
			
			// White unless the grade row for grade_value supplies a background color.
			Color slot_bg_color = Color.white;

			if( gradeTbl != null)
			{
				slot_bg_color = Util.GetColor( gradeTbl.ItemColorBgA);
			}

			SetBgColor( slot_bg_color);
		}
	}
}

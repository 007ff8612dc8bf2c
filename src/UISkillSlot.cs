/*
 * Fills a skill slot from SkillSlotData. SetData fetches the skill's table row and lets the base
 * class apply lock state. It then writes the level label, the UISkillIcon icon, name and detail
 * text, background color and upgrade marker. Locked slots take their color from the slot's skill
 * class; unlocked slots take it from the table row.
 */
using static Net;
using System.Text;
using TBL;
using TBL.DataTable;
using TBL.StringTable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SkillAndItem = TBL.DataTable.SkillAndItem;
using SkillAndItemManager = TBL.DataTable.SkillAndItemManager;

public class UISkillSlot : UIHeroSlotBase
{
	UISkillIcon	m_iconComp;
	bool		m_inited;

	SkillSlotData	m_slotData	= new SkillSlotData();

	public void InitOnce( UnityAction _clickAction)
	{
		if (m_inited)
			return;

		base.InitOnce( _clickAction);

		// The m_inited guard keeps this icon component from being added to the Icon child more
		// than once.
		m_iconComp = transform.FindChild< Transform>( "Icon").gameObject.AddComponent< UISkillIcon>();

		m_inited = true;
	}

	public void SetData( ulong _card_uid, int _card_tid, int _card_tier, SkillSlotData _data)
	{
		m_slotData = _data;
		
		var addItemTbl = TBL.Container< SkillAndItemManager, SkillAndItem, int>.GetData( m_slotData.Tid);

		bool enableCard = GameUtil.IsActivateCard( _card_uid, _card_tid);

		UpdateUI( m_slotData);
		
		m_iconComp.SetEmptyIcon();
		
		if( m_levelText != null)
		{
			// Legend skills show the legend category in place of the grade or level text.
			if( m_slotData.IsLegendSkill())			// 레전드 스킬이면 레전드로 표시
			{
				m_levelText.text = TableUtil.GetSkillCategoryText( eSkillClass.Legend);
			}
			else
			{
				m_levelText.text = GetLevelText( m_slotData, addItemTbl);
			}
		}

		if( m_slotData.IsLock)
		{
			string skill_Name_text = string.Empty;
			string lockNoticeText = string.Empty;

			Color skillNameColor = TableUtil.GetSkillClassColor( m_slotData.SkillClass);

			SetUnactivateMark( m_slotData.LockTier, m_slotData.GetClass());
		
			// 텍스트 좌측하단
			{
				// Locked slots name the skill category, except a default skill slot with a table
				// row, which shows the localized skill name.
				if( addItemTbl == null || HeroSlotWrapperData.IsDefaultSkillSlot( m_slotData.SlotIndex) == false)			// SKILL 카테고리 명을 표기
				{
					skill_Name_text = TableUtil.GetSkillCategoryText( m_slotData.SkillClass);
				}
				else if( addItemTbl != null)
				{
					skill_Name_text = TableLocalize.Text_Name( addItemTbl);
				}
			}
			
			// 텍스트 detail
			{
				lockNoticeText = Util.Format( TableUtil.GetString( 1000016004), m_slotData.LockTier);
			}

			SetDetailUI( skill_Name_text, lockNoticeText, skillNameColor, Color.white);

			SetBgColor( skillNameColor);
		}
		else
		{
			string skill_Name_text = string.Empty;
			string desc_text = string.Empty;
		
			Color skillNameColor = GameUtil.GetSkillClassColor( addItemTbl);

			
			// Replaces the empty icon set above with the real icon for this Tid and level.
			m_iconComp.SetIcon( m_slotData.Tid, m_slotData.Level, false);

			// 텍스트 좌측하단
			{
				if( addItemTbl == null && m_slotData.IsActivatedHero)
				{
					skill_Name_text = m_slotData.Tid.ToString();
				}
				else if( addItemTbl != null)
				{
					skill_Name_text = TableLocalize.Text_Name( addItemTbl);
				}
				else
				{
					skill_Name_text = TableUtil.GetSkillCategoryText( m_slotData.SkillClass);
				}
			}
			
			// 텍스트 detail
			if( addItemTbl == null)
			{
				desc_text = string.Empty;
			}
			else
			{
				desc_text = GameUtil.GetItemAbillityDesc( m_slotData.Tid, DataTableExtention.LevelToGradeValue( addItemTbl, m_slotData.Level));
			}

			SetDetailUI( skill_Name_text, desc_text, skillNameColor, skillNameColor);

			SetBgColor( skillNameColor);
            // UpdateUI hid the marker; it is lit again for an activated card when the slot can
            // upgrade or lacks only gold.
            if(m_upgradeReady != null)
			if( enableCard)
			{
				eCanUpgradeResult_DefaultItem result_default_item;
				bool is_upgradeReady = GameUtil.CanUpgradeSlot( _card_uid, _card_tid, _card_tier, m_slotData, false, out result_default_item);

                if (is_upgradeReady || result_default_item == eCanUpgradeResult_DefaultItem.NotEnoughGold)
                {
                    m_upgradeReady.SetActive(true);
                }
			}		// 대기중인 슬롯 필터.
		}
	}
}

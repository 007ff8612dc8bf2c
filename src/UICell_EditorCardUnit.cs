/*
 * Draws a troop (unit) card in the deck editor. The class name is used as the card title, and the
 * job class colour tints the background and the unit count. Soldier count, cost and stack count
 * come from the table row for the card's tid.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;
using TBL;
using DataTable = TBL.DataTable;

public class UICell_EditorCardUnit : MonoBehaviour
{
	Image		m_baseBG;
	Image		m_troopIcon;
	Text		m_unitCount_num;
	Text		m_cost_num;
	Text		m_cardName_text;
	Text		m_stackNum;
	
	private bool		m_init = false;
	private void	InitOnce()
	{
		if( m_init == true )
			return;
		
		m_baseBG = transform.FindChild< Image >( "BaseBG" );
		m_troopIcon = transform.FindChild< Image >( "Info/TroopIcon" );
		m_unitCount_num = transform.FindChild< Text >( "Info/UnitCount_num" );
		m_cost_num = transform.FindChild< Text >( "Info/Cost_num" );
		m_cardName_text = transform.FindChild< Text >( "CardName_text" );

		m_stackNum = transform.FindChild< Text >( "StackNew/Count_num" );
		
		m_init = true;
	}
	
	public void SetData( CardData _cardData )
	{
		InitOnce();

		var		cardTblData = TBL.Container< DataTable.CardManager, DataTable.Card, int >.GetData(_cardData.tid ) ;
		eJobClass	jobClass = eJobClass.None;
		if(  _cardData != null )
		{
			jobClass = SoulzData.GetJobClass(_cardData);
		}
		else
		{
			jobClass = cardTblData.GetJobClass();
		}
		
		var classInfo = DefineValue.Instance.GetJobClassInfo( jobClass );
		m_baseBG.color = classInfo.color;
		m_unitCount_num.color = classInfo.color;

		// Unit cards are titled by their job class name, not by a per-card string.
		m_cardName_text.text = classInfo.name;
		
		m_troopIcon.sprite = GameUtil.GetClassIcon( AtlasType.CardHeroQuick, jobClass );
		// Unlike the hero cell, this shows the table's SoldierNum as is, with no training applied.
		m_unitCount_num.text = cardTblData.SoldierNum.ToString();
		m_cost_num.text = cardTblData.Cost.ToString();

		m_stackNum.text = "X" + cardTblData.StackCount;
	}
}

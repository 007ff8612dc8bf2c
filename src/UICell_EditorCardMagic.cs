/*
 * Draws a magic (tactic) card in the deck editor. Name, cost and stack count all come from the
 * tables keyed by the card's tid, so two copies with the same tid look identical.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;
using TBL;
using DataTable = TBL.DataTable;
using StringTable = TBL.StringTable;

public class UICell_EditorCardMagic : MonoBehaviour
{
	Text		m_cost_num;
	Text		m_cardName_text;
	Text		m_stackNum;

	private bool		m_init = false;
	private void	InitOnce()
	{
		if( m_init == true )
			return;
		
		m_cost_num = transform.FindChild< Text >( "Info/Cost_num" );
		m_cardName_text = transform.FindChild< Text >( "CardName_text" );

		m_stackNum = transform.FindChild< Text >( "StackNew/Count_num" );
		
		m_init = true;
	}
	
	public void SetData( CardData _cardData )
	{
		InitOnce();

		var cardData = TBL.Container< DataTable.CardManager, DataTable.Card, int >.GetData(_cardData.tid );
		var cardStringData = TBL.Container< StringTable.CardManager, StringTable.Card, int >.GetData(_cardData.tid );

		m_cardName_text.text = cardStringData.Name;
		m_cost_num.text = cardData.Cost.ToString();
		// The stack count is shown with an "X" prefix, so a StackCount of 2 reads "X2".
		m_stackNum.text = "X" + cardData.StackCount;
	}
}

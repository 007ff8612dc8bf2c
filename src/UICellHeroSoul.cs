/*
 * Shows one hero-soul cell: the hero's name and illustration from the card tables, keyed by tid,
 * and the owned piece count as the stack number. SetData runs InitOnce itself, so it can be called
 * on a fresh object.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;
using TBL;
using DataTable = TBL.DataTable;
using StringTable = TBL.StringTable;

public class UICellHeroSoul : MonoBehaviour
{
	private Text		m_heroName_text;
	private Text		m_stackCount;
	private Image		m_illust;

	private bool		m_init = false;
	private void	InitOnce()
	{
		if( m_init == true )
			return;
		
		m_heroName_text = transform.FindChild< Text >( "HeroName" );
		m_stackCount = transform.FindChild< Text >( "StackCount/RequireNumber_text" );
		m_illust = transform.FindChild< Image >( "BG/HeroImage" );
		
		m_init = true;
	}
	
	public void SetData( CardData _cardData )
	{
		InitOnce();
		
		var cardData = TBL.Container< DataTable.CardManager, DataTable.Card, int >.GetData(_cardData.tid );
		var cardStringData = TBL.Container< StringTable.CardManager, StringTable.Card, int >.GetData(_cardData.tid );

		m_heroName_text.text = cardStringData.Name;
		m_illust.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.Card_illust, cardData.Illustration );
		// The stack text is the raw piece count with no "X" prefix, unlike the editor cells.
		m_stackCount.text = _cardData.piece_cnt.ToString();
	}
}

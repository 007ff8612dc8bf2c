/*
 * Holds one deck-editor slot that shows an empty frame or one of three card views. InitOnce
 * attaches the Hero, Unit and Magic cell components to their children at runtime and wires the
 * button. SetUI activates only the view matching the card's category from its tid and forwards the
 * data to it. Clicks are passed to the callback only when the slot holds a card.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using static Net;
using TBL;

public class UICell_EditorCardSlot : MonoBehaviour
{
	[SerializeField]
	CardData			m_data = null;

	/// <summary>
	/// Supplied with each SetData call; it receives the slot's current card when it is clicked.
	/// </summary>
	Action< CardData >	m_clickAction;

	GameObject			m_empty;
	UICell_EditorCardHero m_hero;
	UICell_EditorCardUnit m_unit;
	UICell_EditorCardMagic m_magic;

	UISoulzButton		m_btnArea;
	private bool		m_init = false;
	private void	InitOnce()
	{
		if( m_init == true )
			return;

		m_empty = transform.Find( "Empty" ).gameObject;
		// The view components are added here rather than placed in the prefab, so the Hero, Troop
		// and Tactic children need no scripts of their own.
		m_hero = transform.Find( "Hero" ).gameObject.AddComponent< UICell_EditorCardHero >();
		m_unit = transform.Find( "Troop" ).gameObject.AddComponent< UICell_EditorCardUnit >();
		m_magic = transform.Find( "Tactic" ).gameObject.AddComponent< UICell_EditorCardMagic >();

		m_btnArea = transform.FindChild< UISoulzButton >( "btn_Area" );
		m_btnArea.onClick.AddListener( OnClick_Card );

		m_init = true;
	}
	
	public void	SetData( CardData _cardData, Action< CardData > _action )
	{
		m_data = _cardData;
		m_clickAction = _action;

		// 갱신이 필요한 데이터
		SetUI();
	}

	public void	SetUI()
	{
		InitOnce();

		if( m_data == null )
		{
			m_empty.SetActive( true );
			m_hero.gameObject.SetActive( false );
			m_unit.gameObject.SetActive( false );
			m_magic.gameObject.SetActive( false );

			return;
		}

		// A category outside the three cases leaves every view inactive, and the slot shows
		// nothing.
		m_empty.SetActive( false );
		
		CardCategory	cardCategory = DefineValue.GetCardCategory( m_data.tid );
		m_hero.gameObject.SetActive( cardCategory == CardCategory.Hero );
		m_unit.gameObject.SetActive( cardCategory == CardCategory.Unit );
		m_magic.gameObject.SetActive( cardCategory == CardCategory.Magic );

		switch( cardCategory )
		{
		case CardCategory.Hero:
			m_hero.SetData( m_data );
			break;
		case CardCategory.Unit:
			m_unit.SetData( m_data );
			break;
		case CardCategory.Magic:
			m_magic.SetData( m_data );
			break;
		}
	}

	// 카드 선택
	public void OnClick_Card()
	{
		if( m_data == null )
			return;

		if( m_clickAction != null )
		{
			m_clickAction( m_data );
		}
	}
	
	/// <summary>
	/// InitOnce runs here too, so the button is available before any SetData call.
	/// </summary>
	public UISoulzButton GetSelectButton()
	{
		InitOnce();
		
		return m_btnArea;
	}
}

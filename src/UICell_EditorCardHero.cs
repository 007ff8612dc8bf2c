/*
 * Draws a hero card in the deck editor from owned card data. Name and illustration come from the
 * tid row, while soldier count and job class colour come from the base_id row and the live data.
 * The tier is clamped to at least 1 before the grade icon is looked up. Every class-coloured
 * widget takes the same colour from the job class info. The unit number shows trained HP computed
 * from the base soldier count, the tier and the training count, and the cost comes from
 * GameUtil.CalCost on the live data.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;
using TBL;
using DataTable = TBL.DataTable;
using StringTable = TBL.StringTable;

public class UICell_EditorCardHero : MonoBehaviour
{
	Image		m_baseBG;
	Image		m_troopColor1;
	Image		m_troopColor2;
	Image		m_hero_image;
	Image		m_roman_icon;
	Image		m_troopIcon;
	Text		m_unitCount_num;
	Text		m_cost_num;
	Text		m_cardName_text;
	
	private bool		m_init = false;
	private void	InitOnce()
	{
		if( m_init == true )
			return;
		
		m_baseBG = transform.FindChild< Image >( "BaseBG" );
		m_troopColor1 = transform.FindChild< Image >( "Images/Mask_TroopColor1" );
		m_troopColor2 = transform.FindChild< Image >( "Images/Mask_TroopColor2" );
		m_hero_image = transform.FindChild< Image >( "Images/Hero_image" );
		m_roman_icon = transform.FindChild< Image >( "TierSlot/Icon/Roman_icon" );
		m_troopIcon = transform.FindChild< Image >( "Info/TroopIcon" );

		m_unitCount_num = transform.FindChild< Text >( "Info/UnitCount_num" );
		m_cost_num = transform.FindChild< Text >( "Info/Cost_num" );
		m_cardName_text = transform.FindChild< Text >( "CardName_text" );
		
		m_init = true;
	}
	
	public void SetData( CardData _cardData )
	{
		InitOnce();

		var cardData = TBL.Container< DataTable.CardManager, DataTable.Card, int >.GetData(_cardData.tid );
		var cardStringData = TBL.Container< StringTable.CardManager, StringTable.Card, int >.GetData(_cardData.tid );
		
		// The base_id row supplies the soldier count, so upgraded forms that share a base show the
		// same base number before training is applied.
		var baseCardData = TBL.Container< DataTable.CardManager, DataTable.Card, int >.GetData(_cardData.base_id );

		int		grade = _cardData.tier;
		// Tiers of 0 or below are shown as tier 1. For example, tier 0 reads HeroGrade row 1 and
		// its GradeIcon.
		if( grade <= 0 )
		{
			grade = 1;
		}
			
		
		var classGradeData = TBL.Container< DataTable.HeroGradeManager, DataTable.HeroGrade, int >.GetData( grade );
		if( classGradeData == null )
		{
			// tier 오류
		}

		eJobClass	jobClass = eJobClass.None;
		if(  _cardData != null )
		{
			jobClass = SoulzData.GetJobClass(_cardData);
		}
		else
		{
			jobClass = baseCardData.GetJobClass();
		}

		m_cardName_text.text = cardStringData.Name;

		m_hero_image.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.CardHeroQuick, cardData.Illustration_icon );

		var classInfo = DefineValue.Instance.GetJobClassInfo( jobClass );
		m_baseBG.color = classInfo.color;
		m_troopColor1.color = classInfo.color;
		m_troopColor2.color = classInfo.color;
		m_unitCount_num.color = classInfo.color;
		
		m_roman_icon.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.CardHeroQuick, classGradeData.GradeIcon );

		m_troopIcon.sprite = GameUtil.GetClassIcon( AtlasType.CardHeroQuick, jobClass );
		
		// Example trace: base SoldierNum, tier and training_cnt all feed CalTrainHP, so two copies
		// of the same hero with different training counts show different numbers here.
		int trainHP = GameUtil.CalTrainHP( baseCardData.SoldierNum, _cardData.tier, _cardData.training_cnt );
		m_unitCount_num.text = trainHP.ToString();
		m_cost_num.text = GameUtil.CalCost( _cardData ).ToString();
	}
}

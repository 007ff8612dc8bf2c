/*
 * Fills a unit card's class-specific visuals on top of the shared card base. InitOnce caches child
 * widgets once and hides the stack badge. SetUI first works out the job class, from the live card
 * data when it exists and from the table row otherwise. It then uses that class to colour the
 * cost, title and bottom areas and to load the three class-specialty icons. Last, it calls
 * UpdateUI, which refreshes only the stack badge.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;
using TBL;

public class UICardUnit_N : UICardBase_N
{
	Image	m_classIcon;
	Text	m_className;
	Text	m_unitCount;

	Image	m_ClassSpecialty_Basic;
	Image	m_ClassSpecialty_Active;
	Image	m_ClassSpecialty_Condition;
	
	GameObject	m_stack;
	Text	m_stackNum;

	#region Override
	public override CardCategory GetCardCategory()
	{
		return CardCategory.Unit;
	}

	/// <summary>
	/// Child paths are relative to this card's transform, so the prefab must contain every listed
	/// path or the lookups fail.
	/// </summary>
	protected override void InitOnce()
	{
		if( m_init == true )
			return;
		
		base.InitOnce();
		
		m_classIcon = transform.FindChild<Image>( "root/Class_icon" );
		m_className = transform.FindChild<Text>( "root/ClassName_text" );
		m_unitCount = transform.FindChild<Text>( "root/UnitCount_text" );

		m_stack = transform.Find( "root/StackNew" ).gameObject;
		m_stackNum = transform.FindChild<Text>( "root/StackNew/Count_num" );
		// The stack badge starts hidden; UpdateUI shows it again only when it has a count worth
		// showing.
		m_stack.SetActive( false );

		m_ClassSpecialty_Basic = transform.FindChild<Image>( "root/ClassSpecialty/Specialty01/Icon" );
		m_ClassSpecialty_Active = transform.FindChild<Image>( "root/ClassSpecialty/Specialty02/Icon" );
		m_ClassSpecialty_Condition = transform.FindChild<Image>( "root/ClassSpecialty/Specialty03/Icon" );
	}
	
	public override void	SetUI()
	{
		// Without a table row there is nothing to draw, so even the base card UI is left
		// untouched.
		if( m_tblData == null )
			return;
		
		base.SetUI();

		// Live card data takes priority over the table for the job class, so a card whose stored
		// class differs from its table row shows the live one.
		eJobClass	jobClass = eJobClass.None;
		if(  m_baseData != null )
		{
			jobClass = SoulzData.GetJobClass(m_baseData);
		}
		else
		{
			jobClass = m_tblData.GetJobClass();
		}

		DefineValue.ClassInfo	classInfo = DefineValue.Instance.GetJobClassInfo( jobClass );
		m_classIcon.sprite = GameUtil.GetClassIcon( AtlasType.Card, jobClass );
		m_className.text = classInfo.name;

		m_unitCount.text = m_tblData.SoldierNum.ToString();

		// 코스트 영역 구분용 색상
		m_costCount.color = classInfo.color;

		// 타이틀 영역 구분용 색상
		m_titleBG.color = classInfo.color;

		// 병종특성 영역 구분용 색상
		if( m_botBG != null )
		{
			m_botBG.color = classInfo.color;
		}

		// 병종 특성 UI
		var			classGuideData = TBL.Container< TBL.GeneralCard.ClassGuideManager, TBL.GeneralCard.ClassGuide, int >.GetData( (int)jobClass );
		m_ClassSpecialty_Basic.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.Card, classGuideData.IconPath0 );
		m_ClassSpecialty_Active.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.Card, classGuideData.IconPath1 );
		m_ClassSpecialty_Condition.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.Card, classGuideData.IconPath2 );

		// 갱신이 필요한 데이터
		UpdateUI();
	}
	
	public override void UpdateUI()
	{
		base.UpdateUI();

		// The stack count is read from the table only when there is no live card data or its
		// soldierCount is -1. For example, a table StackCount of 3 gives a visible badge reading
		// "X3", while a count of 1 keeps the badge hidden.
		int			stackCount = -1;
		if (m_baseData == null || m_baseData.soldierCount == -1)
		{
			stackCount = m_tblData.StackCount;
		}

		m_stack.SetActive( stackCount > 1 );
		m_stackNum.text = "X" + stackCount.ToString();
	}
	#endregion
}

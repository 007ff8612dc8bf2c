/*
 * Shared base for hero skill and item slot widgets: it caches child objects by fixed paths once,
 * then lets derived slot classes redraw them from slot data. A derived class calls InitOnce first,
 * since every other method uses the references it stores. On each refresh it calls UpdateUI for
 * lock state and visibility, then the SetIcon, GetLevelText, SetDetailUI, SetBgColor and
 * SetUnactivateMark helpers. Optional children (new mark, upgrade mark, detail view, level text)
 * are null-checked wherever they are used.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TBL;
using TBL.DataTable;
using TBL.StringTable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SkillAndItem = TBL.DataTable.SkillAndItem;

public abstract class UIHeroSlotBase : MonoBehaviour
{
	/// <summary>
	/// Optional side panel: a button whose layout UpdateUI toggles, plus the title and body texts
	/// that SetDetailUI writes. It exists only when the prefab has a MoreInfo child.
	/// </summary>
	class DETAIL_VIEW
	{
		public UISoulzButton	detailBtnArea;			// 좌측 설명 영역 버튼
		public Text				titleText;				// 좌측 스킬 타이틀
		public Text				detailText;				// 좌측 스킬 설명
	}

	System.Action				m_OnClick_Action;
	protected GameObject		m_newMark;				// 뉴 마크
	GameObject					m_unactiveMark;			// 잠금 표시
	protected GameObject		m_selectMark;			// 선택 마크
	protected GameObject		m_upgradeReady;			// 업그레이드 준비 Check!
	DETAIL_VIEW					m_detailView;
	Image						m_tierSprite;
	Image						m_unactiveMarkBg;
	protected Text				m_levelText;			// 슬롯 우측상단에 존재하는 titer / 튜토리얼에서 참조함
	UISoulzButton				m_btnArea;
	GameObject					m_iconRoot;				// 아이콘 표시용?
	Image						m_icon;
	/// <summary>
	/// Images recolored by SetBgColor; InitOnce adds whichever of the two BG_color images exist, so
	/// this holds zero, one or two entries.
	/// </summary>
	protected List<Image>		m_bgColorTargets	= new List<Image>();

	/// <summary>
	/// The UnactivatedMark, Selected and btn_area lookups are dereferenced without a check, so
	/// those children must exist in the prefab.
	/// </summary>
	protected void InitOnce( UnityAction _clickAction )
	{
		m_bgColorTargets.Clear();

		// 아이템 표기 on/off
		if( transform.Find( "Item") != null)
		{
			// One prefab layout serves both slot kinds: the type test shows the Item group only on
			// item slots and the SkillLV group only on skill slots.
			transform.Find( "Item").gameObject.SetActive( this is UIItemSlot);
		}

		// 스킬 레벨 off
		if( transform.Find( "SkillLV") != null)
		{
			transform.Find( "SkillLV").gameObject.SetActive( this is UISkillSlot);
		}

		// The level label sits under a different child for each kind. When the path is missing,
		// m_levelText stays null and every later level-text write is skipped.
		if( this is UIItemSlot)
		{
			if( transform.Find( "Item/Item_text") != null)
			{
				m_levelText = transform.FindChild< Text>( "Item/Item_text");
			}
		}
		else if( this is UISkillSlot)
		{
			if( transform.Find( "SkillLV/SkillLevel_text") != null)
			{
				m_levelText = transform.FindChild< Text>( "SkillLV/SkillLevel_text");
			}
		}

		m_unactiveMark = transform.Find( "UnactivatedMark").gameObject;
		m_selectMark = transform.Find( "Selected").gameObject;
		if( transform.Find( "NewGet") != null)
		{
			m_newMark = transform.Find( "NewGet").gameObject;
		}
        Transform temp = transform.Find("UnactivatedMark/BG_color");
        if(temp != null && temp.GetComponent<Image>() != null)
        m_bgColorTargets.Add( temp.GetComponent<Image>());
        Transform temp2 = transform.Find("SkillLV/BG_color");
        if(temp2 != null && temp2.GetComponent<Image>() != null)
        m_bgColorTargets.Add( temp2.GetComponent<Image>());
		if ( transform.Find("UpgradeReady") != null )
		{
			m_upgradeReady = transform.Find("UpgradeReady").gameObject;
		}
		m_tierSprite = transform.FindChild<Image>("UnactivatedMark/Roman_icon");
		m_unactiveMarkBg =  transform.FindChild<Image>("UnactivatedMark/BG");

		if( m_upgradeReady != null )
			m_upgradeReady.SetActive(false);
		if( m_newMark != null)
		{
			m_newMark.SetActive( false);
		}
		m_unactiveMark.SetActive( false);
		m_selectMark.SetActive( false);

		
		m_iconRoot = transform.FindChild<Transform>( "Icon").gameObject;
		m_icon = transform.FindChild<Image>( "Icon/icon");

		
		// A slot without MoreInfo keeps a null detail view, so UpdateUI and SetDetailUI skip it.
		// The detail button starts hidden until UpdateUI decides.
		m_detailView = null;
		if( transform.Find( "MoreInfo") != null)
		{
			m_detailView = new DETAIL_VIEW();

			transform.Find( "MoreInfo").gameObject.SetActive( true);
			m_detailView.detailBtnArea = transform.FindChild< UISoulzButton>( "MoreInfo/btn_area");
			m_detailView.detailBtnArea.SetLayoutActive( false);
			m_detailView.titleText = transform.FindChild< Text>( "SkillDetail/Title_text");
			m_detailView.detailText = transform.FindChild< Text>( "SkillDetail/Detail_text");
		}

		m_btnArea = transform.FindChild< UISoulzButton>( "btn_area");		
        m_btnArea.onClick.AddListener( _clickAction);
	}

    public UISoulzButton GetBtnArea()
    {
        return m_btnArea;
    }


	/// <summary>
	/// A locked slot hides the icon and level text and shows the unactivated mark; an unlocked slot
	/// does the reverse. The upgrade marker is cleared on every call, so subclasses call this
	/// before deciding to show it again.
	/// </summary>
	protected void UpdateUI( HeroSlotBase _slot_data)
	{
		if (m_upgradeReady != null)
		{
			m_upgradeReady.SetActive(false);
		}

		if( _slot_data.IsLock)
		{
			m_iconRoot.SetActive( false);
			m_icon.gameObject.SetActive( false);
			m_unactiveMark.SetActive( true);
		}
		else
		{
			m_iconRoot.SetActive( true);
			m_icon.gameObject.SetActive( true);
			m_unactiveMark.SetActive( false);
		}

		if( m_detailView != null)
		{
			bool is_show_detail = false;
			{
				// Details show when the slot index always allows them, even if locked; otherwise
				// they show only when the slot is unlocked.
				if( HeroSlotWrapperData.CanShowDetail( _slot_data.SlotIndex))		// 디테일을 표시해야 하는 슬롯?
				{
					is_show_detail = true;
				}
				else
				{
					if( _slot_data.IsLock == false)		// LOCK이 아니면 디테일 표시
					{
						is_show_detail = true;
					}
					else
					{
						is_show_detail = false;
					}
				}
			}

			if( is_show_detail)
			{
				m_detailView.detailBtnArea.SetLayoutActive( true);
			}
			else
			{
				m_detailView.detailBtnArea.SetLayoutActive( false);
			}
		}
		
		if( m_levelText != null)
		{
			// 텍스트 우측상단
			if( _slot_data.IsLock)
			{
				m_levelText.gameObject.SetActive( false);
			}
			else
			{
				m_levelText.gameObject.SetActive( true);
			}
		}
	}

	protected void SetIcon( Sprite _spr)
	{
		if( m_icon != null)
		{
			m_icon.sprite = _spr;
		}
	}

	/// <summary>
	/// Locked slots get a fixed string for Skill_1 to Skill_3 and Item; any other index returns
	/// empty. Unlocked slots show a short category name when SkillClass1 is 6. Otherwise they show
	/// the level, replaced by the grade name when the grade table has a row for it; for example,
	/// level 3 with no row gives "3".
	/// </summary>
	protected string GetLevelText( HeroSlotBase _slot_data, SkillAndItem _tbl)
	{
		string lv_text = string.Empty;		// 아이템 레벨 표시
		if( _slot_data.IsLock)
		{
			switch( _slot_data.SlotIndex)
			{
			case eHeroSlotIndex.Skill_1:		lv_text = TableUtil.GetString( 1000015044);		break;
			case eHeroSlotIndex.Skill_2:		lv_text = TableUtil.GetString( 1000015045);		break;
			case eHeroSlotIndex.Skill_3:		lv_text = TableUtil.GetString( 1000015046);		break;
			case eHeroSlotIndex.Item:			lv_text = TableUtil.GetString( 1000015047);		break;
			}
		}
		else
		{
			if( _tbl != null && _tbl.SkillClass1 == 6)		// 스킬레벨/아이템레벨을 표기하지 않고 카테고리 명을 표기
			{
				lv_text = TableUtil.GetSkillCategoryTextShot( (eSkillClass)_tbl.SkillClass1);		// 스킬 /아이템이라는 텍스트를 표기.
			}
			else
			{
				string grade_text = _slot_data.Level.ToString();

				TBL.StringTable.Grade gradeTbl = TBL.Container< TBL.StringTable.GradeManager, TBL.StringTable.Grade, int>.GetData( _slot_data.Level);
				if( gradeTbl != null)
				{
					grade_text = gradeTbl.GradeName;
				}

				lv_text = grade_text;
			}
		}

		return lv_text;
	}

	protected void SetDetailUI( string _title, string _detail, Color _titleColor, Color _detailColor)
	{
		if( m_detailView == null)
			return;

		m_detailView.titleText.text = _title;
		m_detailView.titleText.color = _titleColor;

		m_detailView.detailText.text = _detail;
		m_detailView.detailText.color = _detailColor;
	}

	protected void SetBgColor( Color _color)
	{
		m_bgColorTargets.ForEach( it =>
		{
			it.color = _color;
		});
	}

	// 이하 상위 클래스에서 공통 Getter/Setter
	public	void	SetSelect( bool _select)
	{
		m_selectMark.SetActive( _select);
	}

	// 이하 상위 클래스에서 공통 Getter/Setter
	public	void	SetNew( bool _new)
	{
		if( m_newMark != null)
		{
			m_newMark.SetActive( _new);
		}
	}

	/// <summary>
	/// The tier icon comes from the hero grade row for _lockTier and is cleared when no row exists.
	/// The badge background is chosen from the item class.
	/// </summary>
	protected void SetUnactivateMark( int _lockTier, int _class)
	{
		var gradeTbl = TBL.Container< HeroGradeManager, HeroGrade, int>.GetData( _lockTier);
		if( gradeTbl == null)
		{
			m_tierSprite.sprite = null;
		}
		else
		{
			m_tierSprite.sprite = AssetBundleManager.Instance.GetSprite( AtlasType.Card, gradeTbl.GradeIcon);
		}

		m_unactiveMarkBg.sprite = GameUtil.GetItemClassBgSprite( _class);
	}
}

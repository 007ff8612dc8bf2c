/*
 * Builds a reward cell that shows either a skill/item row or a hero card, depending on the tid.
 * The base class finds its child widgets once in InitOnce. SetData stores the tid and item data
 * and then calls SetUI, which fills the name, count, icon and red dot. The award subclass checks
 * tids that are not heroes: section types 9 and 7 are redirected to their linked hero card and
 * keep the item's own name, and every other row falls back to the base rendering.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.DataTable;
using static Net;

//-------------------------------------------------------
// 보상품 : 스킬 ~ 확장캐릭터 헬퍼 UI
//-------------------------------------------------------


public class UIAwardItem_N : UIItemBase_N
{
	/// <summary>
	/// A missing SkillAndItem row returns before InitOnce runs, so the cell's children stay unbound
	/// and its text is left unchanged.
	/// </summary>
	public override void SetUI()
	{
        string bitmap_override_name = string.Empty;
		// RedCard - 생략 - 스킬확률업
		bool isHero = DefineValue.IsHero(m_tid);
		if (!isHero)
		{
			TBL.DataTable.SkillAndItem _tbl = SkillAndItemManager.GetData(m_tid);
            if (_tbl == null)
            {
                return;
            }
            if (_tbl.SectionType == 9)//진화추가정보
            {
                bitmap_override_name = _tbl.Text_Name();
                isHero = true;

                // m_tid is overwritten with the linked hero tid, so after this call it no longer
                // matches the tid given to SetData, and a later SetUI without SetData starts from
                // the hero tid.
                m_tid = _tbl.HeroTID;
            }
            else if (_tbl.SectionType == 7)
            {
                //확장카드
                bitmap_override_name = _tbl.Text_Name();
                isHero = true;
                m_tid = _tbl.HeroTID;
            }
            else
            {
                // The base SetUI repeats the table lookup and binds the children itself, so
                // returning here skips the hero-card path entirely.
                base.SetUI();
                return;
            }
		}


		// Binding happens only after the table checks, so every early return above leaves the
		// widgets unbound.
		this.InitOnce();

		// UI 반영
		//--------------------------------------------------------------
		Card card_tbl = CardManager.GetData(m_tid);
		if (card_tbl == null)
			return;
		//---------------
		// 이름
        //--------------
        if (string.IsNullOrEmpty(bitmap_override_name))
        {
            m_ItemName.text = card_tbl.Text_Name();
        }
        else
        {
            m_ItemName.text = bitmap_override_name;
        }

		//---------------
		// 수량
		if (m_itemData != null)
			m_StackCount.text = UIUtil.ToPriceString(m_itemData.cnt);

		//---------------
		// 프로필
		Sprite sp = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, card_tbl.Illustration_icon);
		// Hero cards take their icon from the CardHeroQuick atlas using the card's
		// Illustration_icon, not the item's icon.
		m_IconPack.SetItemImage(sp);
    }

    /// <summary>
    /// Until InitOnce has run, m_StackCount is null and this call does nothing.
    /// </summary>
    public void SetCount(int _count)
    {
        if(m_StackCount)
            m_StackCount.text = UIUtil.ToPriceString(_count);
    }
}

/// <summary>
/// Shared cell behaviour: it binds children once, renders from m_tid and m_itemData, and forwards
/// clicks on btn_Area to m_OnClick_Event.
/// </summary>
public class UIItemBase_N : MonoBehaviour
{
	public int m_tid;
	public ItemData m_itemData;
	public System.Action m_OnClick_Event;
	
    //----------------------------------------------
	protected Text m_ItemName;
	protected UISkillEquipItemIconPack m_IconPack;
	protected Text m_StackCount;
	protected Image m_StackIcon;
	protected GameObject m_Selected_mark;
	protected GameObject m_redDot;
    protected UISoulzButton m_btnArea;

	//---------------------------

    [System.NonSerialized]
    protected bool is_inited = false;

	/// <summary>
	/// ItemName, BG, StackCount/RequireNumber_text and btn_Area are expected to exist;
	/// StackCount/Icon, selected_mark_long and RedDot are optional and stay null when absent. The
	/// flag keeps the icon-pack component and the click listener from being added twice.
	/// </summary>
	public virtual void InitOnce()
	{
        if (is_inited)
            return;

		m_ItemName		= transform.FindChild<Text>("ItemName");
		m_IconPack		= transform.Find("BG").gameObject.AddComponent<UISkillEquipItemIconPack>();
		m_StackCount	= transform.FindChild<Text>("StackCount/RequireNumber_text");
		//---------------
		if(transform.Find("StackCount/Icon") != null)
		{
			m_StackIcon	= transform.FindChild<Image>("StackCount/Icon");
		}
		//---------------
		if(transform.Find("selected_mark_long") != null)
		{
			// The optional selection mark and red dot start hidden, and only SetSelect and SetUI
			// turn them on.
			m_Selected_mark	= transform.Find("selected_mark_long").gameObject;
			m_Selected_mark.SetActive(false);
		}
        if(transform.Find("RedDot") != null)
        {
            m_redDot = transform.Find("RedDot").gameObject;
            m_redDot.SetActive(false);
        }
        //---------------
        m_btnArea = transform.FindChild<UISoulzButton>("btn_Area");
        m_btnArea.onClick.AddListener(OnClick_Root);
        is_inited = true;
    }

	/// <summary>
	/// Takes the tid from the item data itself, so _data must not be null here.
	/// </summary>
	public void SetData(ItemData _data)
	{
		SetData(_data.tid, _data);
	}

	/// <summary>
	/// The tid and data are stored before SetUI because SetUI reads only the fields.
	/// </summary>
	public void SetData(int _tid, ItemData _data)
	{
		m_tid = _tid;

		m_itemData = _data;
				
		SetUI();
	}

	public virtual void SetUI()
	{
		// RedCard - 생략 - 스킬확률업
		TBL.DataTable.SkillAndItem _tbl = SkillAndItemManager.GetData(m_tid);

		if (_tbl == null)
			return;

		this.InitOnce();
		
		// UI 반영
		//--------------------------------------------------------------
		//---------------
		// 이름
		m_ItemName.text = _tbl.Text_Name();
		//---------------
		// 수량
		if (m_itemData != null)
		{
			// Count text and price icon change only when item data exists; with null data they
			// keep their previous values.
			m_StackCount.text = UIUtil.ToPriceString(m_itemData.cnt);
			
			if (m_StackIcon != null)
				m_StackIcon.sprite = GameUtil.GetPriceIcon(_tbl);
		}

		//---------------
		// 프로필
		m_IconPack.SetData(m_tid);
        if(m_redDot != null)
        {
            if (m_itemData == null)
            {
                m_redDot.SetActive(false);
            }
            else
            {
                // The red dot shows when the lookup for this tid and held count returns at least
                // one entry.
                m_redDot.SetActive(SoulzData.GetLevelUpSkillAndItemHasHeros(m_tid, m_itemData.cnt).Count > 0);
            }
        }
	}
    
    /// <summary>
    /// Picks the icon source: skill tids load from the ui_skillicon bundle, section type 7 uses the
    /// CardHeroQuick atlas, and everything else uses the Item_Icon atlas.
    /// </summary>
    public static Sprite GetItemSprite(SkillAndItem _tbl)
    {
        Sprite sp = null;
        if (_tbl.IsSkillTid())
        {
            sp = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, _tbl.Icon);
        }
        else if (_tbl.SectionType == 7)
        {
            sp = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, _tbl.Icon);
        }
        else
        {
            sp = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, _tbl.Icon);
        }

        return sp;
    }
    

	public void SetSelect(bool _select)
	{
		// Cells without a selection mark ignore selection.
		if(m_Selected_mark == null)
			return;
		
		m_Selected_mark.SetActive(_select);
	}
	
	protected void OnClick_Root()
	{
		if (m_OnClick_Event != null)
			m_OnClick_Event();		
	}

    public UISoulzButton GetBtnArea()
    {
        return m_btnArea;
    }
} 

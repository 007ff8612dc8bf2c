/*
 * Runs a hero-list sort control: a title button that shows the current sort, and a drop-down of
 * three option buttons (tier, class, pieces). InitOnce finds the child objects by path and wires
 * the buttons. Any option click closes the drop-down and passes that button's id to the caller's
 * delegate. ToggleSortType works out the next sort state from the current one and the pressed
 * button. SetLayout draws a given state: the title shows the current sort, and each option
 * previews the state its next press would produce.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPart_HeroSorting : MonoBehaviour {

    /// <summary>
    /// Receives which option button was pressed, not the resulting sort type; ToggleSortType turns
    /// it into one.
    /// </summary>
    public delegate void OnClick_Delegate(eHeroSortButton _sort_type);

    //Title Button
    private Text    m_titleButtonSortText;
    private GameObject m_titleButton_Up;
    private GameObject m_titleButton_Down;
    private Image   m_titleButton_Class;
    //SortOption
    private GameObject m_sortOptionRoot;
    private GameObject m_sortOptionTierUp;
    private GameObject m_sortOptionTierDown;
    private GameObject m_sortOptionPiecesUp;
    private GameObject m_sortOptionPiecesDown;
    private Image      m_sortOptionClass;
    //Event
    private OnClick_Delegate m_OnClick_SortType;

    private bool     m_inited = false;

    public void InitOnce(OnClick_Delegate _OnClick_SortType)
    {
        // A repeat call returns here, so each button keeps exactly one listener and the delegate
        // from the first call stays in place.
        if (m_inited) return;

        m_OnClick_SortType              = _OnClick_SortType;

        m_titleButtonSortText           = transform.FindChild<Text>("TitleButton/Sort_text");
        {
            var button                      = transform.FindChild<UISoulzButton>("TitleButton/btn_Area");
            // Turning on raycastTarget lets the btn_Area image receive the clicks that drive
            // onClick.
            button.image.raycastTarget      = true;
            // The title button only opens or closes the option panel; it never changes the sort
            // itself.
            button.onClick.AddListener(OnClick_SortOptionRoot);
        }
        
        m_titleButton_Down              = transform.FindChild<Image>("TitleButton/Down").gameObject;
        m_titleButton_Up                = transform.FindChild<Image>("TitleButton/Up").gameObject;
        m_titleButton_Class             = transform.FindChild<Image>("TitleButton/Class");

        m_sortOptionRoot                = transform.FindChild<Transform>("SelectOption").gameObject;
        // The panel starts hidden; only the title button opens it.
        m_sortOptionRoot.SetActive(false);

        // 티어
        {
            var button                      = transform.FindChild<UISoulzButton>("SelectOption/TierOrder/btn_Area");
            button.image.raycastTarget      = true;
            // Each option lambda passes a fixed button id, so one handler serves all three
            // options.
            button.onClick.AddListener(()=> OnClick_Button(eHeroSortButton.HeroTier));
        }
        

        m_sortOptionTierUp              = transform.FindChild<Image>("SelectOption/TierOrder/Up").gameObject;
        m_sortOptionTierDown            = transform.FindChild<Image>("SelectOption/TierOrder/Down").gameObject;

        // 클래스
        {
            var button                      = transform.FindChild<UISoulzButton>("SelectOption/ClassOrder/btn_Area");
            button.image.raycastTarget      = true;
            button.onClick.AddListener(()=> OnClick_Button(eHeroSortButton.JobClass));
        }
        
        m_sortOptionClass               = transform.FindChild<Image>("SelectOption/ClassOrder/Class");
        // The class option shows only a class icon. Its Up/Down arrows are switched off here, and
        // SetLayout never turns them back on.
        m_sortOptionClass.gameObject.SetActive(true);
        transform.FindChild<Image>("SelectOption/ClassOrder/Down").gameObject.SetActive(false);
        transform.FindChild<Image>("SelectOption/ClassOrder/Up").gameObject.SetActive(false);

        // 장물
        {
            var button                      = transform.FindChild<UISoulzButton>("SelectOption/SoulOrder/btn_Area");
            button.image.raycastTarget      = true;
            button.onClick.AddListener(()=> OnClick_Button(eHeroSortButton.HeroPieces));
        }
        
        m_sortOptionPiecesUp            = transform.FindChild<Image>("SelectOption/SoulOrder/Up").gameObject;
        m_sortOptionPiecesDown          = transform.FindChild<Image>("SelectOption/SoulOrder/Down").gameObject;

        m_inited                        = true;
    }

    void OnClick_SortOptionRoot()
    {
        // Flips the panel between shown and hidden based on its own active state.
        m_sortOptionRoot.SetActive(!m_sortOptionRoot.activeSelf);
    }
    void OnClick_Button(eHeroSortButton _btn_id)
    {
        // The panel is closed before the handler runs, so it is shut whatever the handler does.
        m_sortOptionRoot.SetActive(false);

        // handler call...
        if(m_OnClick_SortType != null) m_OnClick_SortType(_btn_id);
    }

    /// <summary>
    /// Must follow InitOnce, because every field used here is null until then. The title reflects
    /// the pressed button and current sort; the options are reset and then adjusted to show the
    /// next state.
    /// </summary>
    public void SetLayout(eHeroSortType _currentSortType, eHeroSortButton _pressedSortButton)
    {
        // Cleared first, so a pressed-button value outside the three handled cases leaves the
        // title blank.
        m_titleButtonSortText.text = string.Empty;
        // 메인 타이틀 변경 :  현재 어떤 버튼 클릭 했는지 표시
        if(_pressedSortButton == eHeroSortButton.HeroTier)
        {
            m_titleButtonSortText.text = TableUtil.GetString(eStringID.SORT_HERO_TIER);
        }
        else if(_pressedSortButton == eHeroSortButton.HeroPieces)
        {
            m_titleButtonSortText.text = TableUtil.GetString(eStringID.SORT_HERO_PICES);
        }
        else if(_pressedSortButton == eHeroSortButton.JobClass)
        {
            m_titleButtonSortText.text = TableUtil.GetString(eStringID.SORT_HERO_CLASS);
        }

        // All three title indicators are hidden first, so at most one shows afterwards; a sort
        // type with no case shows none.
        m_titleButton_Down.SetActive(false);
        m_titleButton_Up.SetActive(false);
        m_titleButton_Class.gameObject.SetActive(false); 

        // The title shows the current direction: Up for ascending, Down for descending, or the
        // current class icon for a class sort.
        switch(_currentSortType)
        {
            case eHeroSortType.HeroTier_Ascending:
            case eHeroSortType.HeroPieces_Ascending:
                m_titleButton_Up.SetActive(true);
                break;
            case eHeroSortType.HeroTier_Descending:
            case eHeroSortType.HeroPieces_Descending:
                m_titleButton_Down.SetActive(true);
                break;

            case eHeroSortType.JobClass_Archer:
                m_titleButton_Class.gameObject.SetActive(true);
                m_titleButton_Class.sprite = GameUtil.GetClassIcon(eJobClass.Archer);
                break;
            case eHeroSortType.JobClass_Rider:
                m_titleButton_Class.gameObject.SetActive(true);
                m_titleButton_Class.sprite = GameUtil.GetClassIcon(eJobClass.Rider);
                break;
            case eHeroSortType.JobClass_Spear:
                m_titleButton_Class.gameObject.SetActive(true);
                m_titleButton_Class.sprite = GameUtil.GetClassIcon(eJobClass.Spear);
                break;
        }

        // 서브 옵션들 초기화
        m_sortOptionRoot.gameObject.SetActive(false);

        // These defaults are what each option's next press gives when the current sort belongs to
        // a different option: tier and pieces ascending (Up), class Archer.
        m_sortOptionTierUp.gameObject.SetActive(true);
        m_sortOptionTierDown.gameObject.SetActive(false);
        m_sortOptionClass.gameObject.SetActive(true);
        m_sortOptionClass.sprite = GameUtil.GetClassIcon(eJobClass.Archer);
        m_sortOptionPiecesUp.gameObject.SetActive(true);
        m_sortOptionPiecesDown.gameObject.SetActive(false);

        // Each case shows the reverse of the current state, matching ToggleSortType. Example:
        // current HeroTier_Ascending shows the tier Down arrow, and pressing tier gives
        // HeroTier_Descending.
        switch(_currentSortType)
        {
            // 현재 정보 Tier 오름차순 
            case eHeroSortType.HeroTier_Ascending:
                m_sortOptionTierUp.SetActive(false);
                m_sortOptionTierDown.SetActive(true);
                break;
            case eHeroSortType.HeroTier_Descending:
                m_sortOptionTierDown.SetActive(false);
                m_sortOptionTierUp.SetActive(true);
                break;

            // 현재 정보 클래스 orderby asc
            case eHeroSortType.JobClass_Archer:
                // The class icon previews the next class in the cycle Archer → Rider → Spear →
                // Archer.
                m_sortOptionClass.sprite = GameUtil.GetClassIcon(eJobClass.Rider);
                break;
            case eHeroSortType.JobClass_Rider:
                m_sortOptionClass.sprite = GameUtil.GetClassIcon(eJobClass.Spear);
                break;
            case eHeroSortType.JobClass_Spear:
                m_sortOptionClass.sprite = GameUtil.GetClassIcon(eJobClass.Archer);
                break;

            // 현재 정보 장물 merge asc
            case eHeroSortType.HeroPieces_Ascending:
                m_sortOptionPiecesUp.SetActive(false);
                m_sortOptionPiecesDown.SetActive(true);
                break;
            case eHeroSortType.HeroPieces_Descending:
                m_sortOptionPiecesDown.SetActive(false);
                m_sortOptionPiecesUp.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Pure function with no UI access. It returns the state that follows a press of
    /// _pressedSortButton, given _currentSortType.
    /// </summary>
    static public eHeroSortType ToggleSortType(eHeroSortType _currentSortType, eHeroSortButton _pressedSortButton )
    {
        // 클릭시, 다음 state 값으로 변경해준다.
        eHeroSortType ret = eHeroSortType.HeroTier_Descending;
        // A button value outside the three cases falls through and returns the default
        // HeroTier_Descending.
        switch (_pressedSortButton)
        {
            case eHeroSortButton.HeroTier:
                // Only an already-ascending tier sort turns descending. Any other state, including
                // a pieces or class sort, starts tier at ascending; for example
                // HeroPieces_Descending plus tier gives HeroTier_Ascending.
                if (_currentSortType != eHeroSortType.HeroTier_Ascending)
                    ret = eHeroSortType.HeroTier_Ascending;
                else
                    ret = eHeroSortType.HeroTier_Descending;
                break;
            case eHeroSortButton.HeroPieces:
                if (_currentSortType != eHeroSortType.HeroPieces_Ascending)
                    ret = eHeroSortType.HeroPieces_Ascending;
                else
                    ret = eHeroSortType.HeroPieces_Descending;
                break;
            case eHeroSortButton.JobClass:
                // Starts at Archer unless the current state is already a class sort, in which case
                // it moves one step along Archer → Rider → Spear → Archer.
                ret = eHeroSortType.JobClass_Archer;
                if (_currentSortType == eHeroSortType.JobClass_Archer)
                    ret = eHeroSortType.JobClass_Rider;
                else if (_currentSortType == eHeroSortType.JobClass_Rider)
                    ret = eHeroSortType.JobClass_Spear;
                else if (_currentSortType == eHeroSortType.JobClass_Spear)
                    ret = eHeroSortType.JobClass_Archer;
                break;
        }

        return ret;
    }
}

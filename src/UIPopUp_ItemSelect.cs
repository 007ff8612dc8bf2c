/*
 * A selection popup that lists items in a scroller of five-item rows, for either extraction or
 * crafting, and reports the choice back through a callback. A caller opens it with ShowUIHelper,
 * passing the mode and the callback; ShowUI runs InitOnce once and then UpdateUI, which builds,
 * filters and sorts m_itemDatas and sets the scroller's row count. SetCellView binds each row to
 * five list entries. Tapping a cell stores the selection and UpdateUI_SelectItem shows the
 * extraction or crafting panel, which has one button per grade. A grade button hides the popup and
 * sends Yes with the item tid and that grade's CraftCount, while close, exit and escape send
 * Cancel with -1 for both.
 */
using static Net;
using System;
using System.Collections.Generic;
using System.Linq;
using TBL.DataTable;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 아이템 선택 
/// 
/// 1) UICell_ItemWindowGroup을 호출처에서 주입
/// 2) 자살특공대 : 풀링 시스템 없이 모조리 new 해서 띄운 UI 이다.
/// 3) 아이템 아이콘 : UIItem/UIItemBase_N 으로 관리가 되어있다.
/// 4) 아이템 추출 : Gold 지급으로 보상. 
/// 5) 아이템 제조 : 제조에 필요한 골드/영약 지급. 추출해서 나온 영약으로 제조가 가능. 
/// 
/// </summary>
public class UIPopUp_ItemSelect : UIPanelBase
{
    /// <summary>
    /// Result handed to the callback: Cancel comes from close, exit and escape with both ints -1,
    /// and Yes comes only from a grade button.
    /// </summary>
    public enum eSelectResult
    {
        Cancel, //종료 
        Yes, //예 
    }

    /// <summary>
    /// The count argument on Yes is the chosen grade row's CraftCount, not the number of the item
    /// the user owns.
    /// </summary>
    public delegate void OnClick_Delegate(eSelectResult _select_result, int _selected_item_tid, int _selected_item_count);
    private OnClick_Delegate m_OnClick_Event = null;

    /// <summary>
    /// Set by the caller on each open; it decides what UpdateUI lists and which detail panel a
    /// selection opens. With None, UpdateUI adds nothing, so the list stays empty.
    /// </summary>
    public enum eOpenType
    {
        None,
        Extraction, //추출 
        Crafting,   //제조
    }

    private eOpenType m_OpenType = eOpenType.None;
    /// <summary>
    /// Holds a reference to an entry of m_itemDatas, and SetCellView highlights by reference
    /// equality. In Crafting mode UpdateUI creates new ItemData objects on every rebuild, so after
    /// a rebuild no cell matches an older selection.
    /// </summary>
    private Net.ItemData m_selectItem = null;
    /// <summary>
    /// The cell tapped last; the info buttons clear its highlight before they open the item info
    /// popup.
    /// </summary>
    private UIItemBase_N m_selectCell = null;
    [SerializeField]
    private List<ItemData> m_itemDatas = new List<ItemData>();
    /// <summary>
    /// Added to the ScrollRect object in InitOnce; every row count and refresh goes through it.
    /// </summary>
    private SoulzScrollerController m_scroller = null;

    private Text m_Title = null;
    private Text m_Title_Desc = null;

    //인벤토리 상태 
    private GameObject m_Unselect = null;
    private Text m_Unselect_ItemCount = null;

    //추출 상태 
    private GameObject m_Extract = null;
    private Text m_Extract_ItemName = null;
    private Text m_Extract_ItemCount = null;

    //제조 상태 
    private GameObject m_Craft = null;   // 비용 및 완료 시간 
    private Text m_Craft_ItemName = null;
    private Text m_Craft_ItemCount = null;

    /// <summary>
    /// Shown only on the Skill tab, where it displays the user's soul_medal count.
    /// </summary>
    private GameObject m_Craft_Grail = null;
    private Text m_Craft_GrailCount = null;

    private GameObject m_CraftTab = null;   //전체/스킬
    /// <summary>
    /// ShowUI never resets this, so a reopened crafting popup starts on the tab that was used last.
    /// </summary>
    private eCraftType m_CraftType = eCraftType.Item;
    enum eCraftType
    {
        Item,
        Skill,
    }
    private UISoulzButton m_itemBtn = null;
    private UISoulzButton m_skillBtn = null;

    //추출 버튼 미리 만들어놓고 막 끄는 방식
    struct EXTRACTION_BTN_INFO
    {
        /// <summary>
        /// With MAX_GRADE 3, InitOnce builds grade tids 1 to 3, and these match the children
        /// Extract01 to Extract03.
        /// </summary>
        public const int MAX_GRADE = 3;
        public int grade_tid;
        public GameObject btn_root;
        public UISoulzButton btn_area;

        //기예 추출량(b.CraftCount * b.ExtractRateMin()~b.CraftCount * b.ExtractRateMax())
        public Text extractCount;
        //m_tbl_grade.CraftRequestedHour / 60 //게임 시간 기준으로 몇 시간인지 계산하도록 
        public Text hour;
        //m_tbl_grade.ExtractRequestedGold
        public Text cost;
    }
    /// <summary>
    /// Keyed by grade tid 1 to 3 and filled once in InitOnce; UpdateExtractionInfo walks its values
    /// to refresh each button.
    /// </summary>
    private Dictionary<int, EXTRACTION_BTN_INFO> m_ExtractDic = new Dictionary<int, EXTRACTION_BTN_INFO>();


    //제조 버튼 미리 만들어놓고 막 끄는 방식
    struct CRAFT_BTN_INFO
    {
        public const int MAX_GRADE = 3;
        public int grade_tid;
        public GameObject btn_root;
        public UISoulzButton btn_area;

        //m_tbl_grade.CraftRequestedHour / 60 //게임 시간 기준으로 몇 시간인지 계산하도록 
        public Text hour;

        //soul_fruit : ExtractRequestedEssence, grail_medal : ExtractRequestedGrail
        public GameObject costGoldBG;   //골드 배경 이미지 
        public GameObject costGrailBG;  //성배 배경 이미지
        public Image costIcon;          //금화 이미지, 성배 이미지
        public Text cost;               //비용 혹은 성배

        public Text costEssence;        //영약 요구량

        //m_tbl_Essence[itemViewHelper.Data.Grade].CraftRateMin()~m_tbl_Essence[itemViewHelper.Data.Grade].CraftRateMax() 
        public Image craftItemIcon;     //아이템 이미지 -> 기술 상자 이미지로 토글
        public Text craftItemCount;     //만들어지는 양
    }
    /// <summary>
    /// Keyed by grade tid 1 to 3 like m_ExtractDic and refreshed by UpdateCraftingInfo.
    /// </summary>
    private Dictionary<int, CRAFT_BTN_INFO> m_CraftingDic = new Dictionary<int, CRAFT_BTN_INFO>();

    private UISoulzButton m_btnSelectedInfo = null;
    /// <summary>
    /// Set in InitOnce to grade 1's CraftCount. In Extraction, a cell whose owned count is below it
    /// gets the Block overlay; for example, with a CraftCount of 10, an item with cnt 7 is blocked
    /// but stays clickable.
    /// </summary>
    private int FILTER_MIN_COUNT = 0;

    /// <summary>
    /// Guards InitOnce so that listeners are not added twice and the grade dictionaries are not
    /// rebuilt when ShowUI runs again.
    /// </summary>
    private bool m_Inited = false;

    /// <summary>
    /// Finds every child by a fixed path and wires the listeners. ShowUI calls it first, and a
    /// renamed child makes this setup fail at run time.
    /// </summary>
    public override void InitOnce()
    {
        if (m_Inited)
        {
            return;
        }

        var trClose = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Close_button/btn_Area");
        trClose.onClick.AddListener(OnClick_Close);

        m_btnSelectedInfo = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "SelectedCraft/UIInfo_button/btnInfo");
        m_btnSelectedInfo.onClick.AddListener(OnClick_CraftingInfo);

        var trExtInfo = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Extract/UIInfo_button/btnInfo");
        trExtInfo.onClick.AddListener(OnClick_ExtractionInfo);

        // The template cell supplies the row height through its LayoutElement minHeight and is
        // handed to the scroller with SetCellView as the binder. The template itself is then
        // hidden.
        UICell_ItemWindowGroup cell = SoulzFactory.Instance.CreateUICell_ItemWindowGroup(transform);
        m_scroller = transform.Find("InventoryWindowVertical/ScrollRect").gameObject.AddComponent<SoulzScrollerController>();
        m_scroller.Set(0, cell.GetComponent<LayoutElement>().minHeight, cell.gameObject, SetCellView);
        cell.gameObject.SetActive(false);

        m_Unselect = transform.Find("Unselect").gameObject;
        m_Title = SoulzUnityExtention.FindChild<Text>(transform, "Ttile/Title_text");
        m_Title_Desc = SoulzUnityExtention.FindChild<Text>(transform, "Unselect/Select_text");
        m_Unselect_ItemCount = SoulzUnityExtention.FindChild<Text>(transform, "Unselect/ItemStock/Count_num");
        m_Unselect_ItemCount.text = "0";

        m_Extract = transform.Find("Extract").gameObject;
        m_Extract_ItemName = SoulzUnityExtention.FindChild<Text>(transform, "Extract/ItemName_text");
        m_Extract_ItemCount = SoulzUnityExtention.FindChild<Text>(transform, "Extract/ItemStock/Count_num");
        m_ExtractDic.Clear();
        // Runs for i = 1 to 3; the tid is the key and also the digit in the child name.
        for (int i = 1; i < 1 + EXTRACTION_BTN_INFO.MAX_GRADE; ++i)
        {
            EXTRACTION_BTN_INFO info = new EXTRACTION_BTN_INFO();

            // Copied into a local so that each listener captures its own grade. A C# for loop
            // shares one variable, so capturing i would give every button the value 4.
            int grade_tid = i;
            var btn_area = SoulzUnityExtention.FindChild<UISoulzButton>(transform, Util.Format("Extract/Grid/Extract0{0}/btn_Area", i));
            btn_area.onClick.AddListener(() => { OnClick_Menu_Extraction(grade_tid); });

            info.grade_tid = i;
            info.btn_root = transform.Find(Util.Format("Extract/Grid/Extract0{0}", i)).gameObject;
            info.btn_area = btn_area;
            info.extractCount = SoulzUnityExtention.FindChild<Text>(transform, Util.Format("Extract/Grid/Extract0{0}/Essence_num", i));
            info.hour = SoulzUnityExtention.FindChild<Text>(transform, Util.Format("Extract/Grid/Extract0{0}/Hour_text", i));
            info.cost = SoulzUnityExtention.FindChild<Text>(transform, Util.Format("Extract/Grid/Extract0{0}/Cost_num", i));

            m_ExtractDic.Add(i, info);
        }

        m_Craft = transform.Find("SelectedCraft").gameObject;
        m_Craft_ItemName = SoulzUnityExtention.FindChild<Text>(transform, "SelectedCraft/ItemName_text");
        m_Craft_ItemCount = SoulzUnityExtention.FindChild<Text>(transform, "SelectedCraft/ItemStock/Count_num");
        m_Craft_Grail = transform.Find("SelectedCraft/GrailStock").gameObject;
        m_Craft_GrailCount = SoulzUnityExtention.FindChild<Text>(transform, "SelectedCraft/GrailStock/Count_num");
        m_CraftingDic.Clear();

        for (int i = 1; i < 1 + CRAFT_BTN_INFO.MAX_GRADE; ++i)
        {
            CRAFT_BTN_INFO info = new CRAFT_BTN_INFO();
            int grade_tid = i;
            var btn_area = SoulzUnityExtention.FindChild<UISoulzButton>(transform, Util.Format("SelectedCraft/Grid/Selected0{0}/btn_Area", i));
            btn_area.onClick.AddListener(() => { OnClick_Menu_Crafting(grade_tid); });

            info.grade_tid = i;
            info.btn_root = transform.Find(Util.Format("SelectedCraft/Grid/Selected0{0}", i)).gameObject;
            info.btn_area = btn_area;
            info.hour = SoulzUnityExtention.FindChild<Text>(transform, Util.Format("SelectedCraft/Grid/Selected0{0}/Hour_text", i));

            info.costGoldBG = transform.Find(Util.Format("SelectedCraft/Grid/Selected0{0}/GoldBG", i)).gameObject;
            info.costGrailBG = transform.Find(Util.Format("SelectedCraft/Grid/Selected0{0}/GrailBG", i)).gameObject;
            info.costIcon = SoulzUnityExtention.FindChild<Image>(transform, Util.Format("SelectedCraft/Grid/Selected0{0}/Cost_icon", i));
            info.cost = SoulzUnityExtention.FindChild<Text>(transform, Util.Format("SelectedCraft/Grid/Selected0{0}/Cost_num", i));

            info.costEssence = SoulzUnityExtention.FindChild<Text>(transform, Util.Format("SelectedCraft/Grid/Selected0{0}/CostEssence_num", i));

            info.craftItemIcon = SoulzUnityExtention.FindChild<Image>(transform, Util.Format("SelectedCraft/Grid/Selected0{0}/Get/Get_icon", i));
            info.craftItemCount = SoulzUnityExtention.FindChild<Text>(transform, Util.Format("SelectedCraft/Grid/Selected0{0}/Get/Get_num", i));
            m_CraftingDic.Add(i, info);
        }
        
        m_CraftTab = transform.Find("InventoryWindowVertical/SortingTab").gameObject;
        m_itemBtn = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "InventoryWindowVertical/SortingTab/Item/btn_Area");
        // Both tab buttons switch m_CraftType and rebuild the whole list. The selection panel
        // resets to unselected, but m_selectItem is not cleared.
        m_itemBtn.onClick.AddListener(() =>
        {
            m_CraftType = eCraftType.Item;
            UpdateUI();
        });
        m_skillBtn = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "InventoryWindowVertical/SortingTab/Skill/btn_Area");
        m_skillBtn.onClick.AddListener(() =>
        {
            m_CraftType = eCraftType.Skill;
            UpdateUI();
        });

        // Both back handlers given to the title bar go to OnClick_Exit, which also tells
        // UICraftPanel_new to exit.
        CreateTitleTop().InitOnce(OnClick_Exit, OnClick_Exit, base.PopUp_SoulCashPanel, PopUp_HelpPanel);

        // Grade 1's CraftCount becomes the extraction block threshold; the table must have a grade
        // 1 row.
        var tbl_grade = TBL.Container<GradeManager, TBL.DataTable.Grade, int>.GetData(1);
        FILTER_MIN_COUNT = tbl_grade.CraftCount;

        m_Inited = true;
    }

    /// <summary>
    /// The object array order (mode, callback) must match the casts in ShowUI.
    /// </summary>
    public static void ShowUIHelper(eOpenType _OpenType, OnClick_Delegate _OnClick_Event)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_ItemSelect>(
            new object[]
            {
                _OpenType, _OnClick_Event,
            });
    }
    /// <summary>
    /// Reads _params[0] as eOpenType and _params[1] as OnClick_Delegate, so other types or a
    /// shorter array throw before anything is shown.
    /// </summary>
    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopUp_ItemSelect_SelectedItemInfo, m_btnSelectedInfo);

        m_OpenType = (eOpenType)_params[0];
        m_OnClick_Event = (OnClick_Delegate)_params[1];
        
        // The tab bar shows only for crafting, and the larger top padding of 60 keeps the first
        // row clear of it.
        if (m_OpenType == eOpenType.Crafting)
        {
            m_CraftTab.SetActive(true);
            m_scroller.gameObject.GetComponent<EnhancedUI.EnhancedScroller.EnhancedScroller>().padding.top = 60;
        }
        else
        {
            m_CraftTab.SetActive(false);
            m_scroller.gameObject.GetComponent<EnhancedUI.EnhancedScroller.EnhancedScroller>().padding.top = 10;
        }

        // Every open starts with no selection, and UpdateUI_SelectItem(null) leaves only the
        // Unselect panel visible.
        m_selectItem = null;
        //빈 상태로 나오도록 만들자 
        UpdateUI_SelectItem(m_selectItem);

        //Scroller Update를 타지 않는 딜레이로 시작하기에 미리 초기화해주는 것으로 변경 
        m_scroller.SetCount(0);

        {
            // Titles come from string table ids chosen by mode; None leaves the previous text in
            // place.
            m_TitleTopPanel.SetData(eTitleMenuID.Craft);
            if (m_OpenType == eOpenType.Extraction)
            {
                m_Title.text = TableUtil.GetString(1100003030);
                m_Title_Desc.text = TableUtil.GetString(1100003010);
            }
            else if (m_OpenType == eOpenType.Crafting)
            {
                m_Title.text = TableUtil.GetString(1100003031);
                m_Title_Desc.text = TableUtil.GetString(1100003011);
            }
        }

        // The base show runs before UpdateUI, so the list fills after the panel is active.
        base.ShowUI(_params);
        UpdateUI();
    }

    /// <summary>
    /// Rebuilds m_itemDatas from scratch for the current mode and tab, orders it, and resets the
    /// detail panels to the unselected state.
    /// </summary>
    private void UpdateUI()
    {
        m_itemDatas.Clear();

        if (m_OpenType == eOpenType.Extraction)
        {
            //아이템 타입 3 장비만 있다 
            //아이템 수집의 경우 데이터값의 크기가 FILTER_MIN_COUNT 보다 작을 경우 고목정수 추출 중지 
            foreach (var item_data in SoulzData.mainData.t_item.Values.ToList())
            {
                // Entries with negative tids are skipped before the table lookup.
                if (item_data.tid < 0)
                    continue;
                var _tbl_item = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(item_data.tid);
                if (_tbl_item.SectionType != (int)eSectionType.EQUIP) // 장비가 아닌 아이템은 추출 불가. 
                    continue;

                m_itemDatas.Add(item_data);
            }
        }
        else if (m_OpenType == eOpenType.Crafting)
        {
            // Each tab hides its own button's layout and shows the other one, so the visible
            // button is always the tab the user can switch to.
            if (m_CraftType == eCraftType.Item)
            {
                m_itemBtn.SetLayoutActive(false);
                m_skillBtn.SetLayoutActive(true);

                m_Craft_Grail.SetActive(false);

                // Walks every table row, not the inventory, so craftable items with zero owned
                // still appear with cnt 0.
                foreach (var _tbl_item in TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.list)
                {
                    //장비만 리스트에 생성
                    if (_tbl_item.SectionType != (int)eSectionType.EQUIP)
                        continue;

                    //활성화 유무를 보는 항목 
                    if (_tbl_item.ActivatedItem != 1) //bool php디비의 1,0을 인식함 
                        continue;

                    //추출 가능한 아이템이 아닐 경우 제조 불가능한 아이템 
                    if (_tbl_item.Able2Craft != 1)
                        continue;

                    m_itemDatas.Add(new ItemData() { tid = _tbl_item.ID, cnt = SoulzData.GetItemCount(_tbl_item.ID) });
                }
            }
            else if (m_CraftType == eCraftType.Skill)
            {
                m_itemBtn.SetLayoutActive(true);
                m_skillBtn.SetLayoutActive(false);

                m_Craft_Grail.SetActive(true);
                // The medal count is refreshed only when the Skill tab is rebuilt.
                m_Craft_GrailCount.text = SoulzData.mainData.t_user.soul_medal.ToString();
                foreach (var _tbl_item in TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.list)
                {
                    //기술만 리스트에 생성 
                    if (_tbl_item.SectionType != (int)eSectionType.SKILL)
                    {
                        continue;
                    }

                    //활성화 유무를 보는 항목 
                    if (_tbl_item.ActivatedItem != 1) //bool php디비의 1,0을 인식함 
                        continue;

                    //추출 가능한 아이템이 아닐 경우 제조 불가능한 아이템 
                    if (_tbl_item.Able2Craft != 1)
                        continue;

                    m_itemDatas.Add(new ItemData() { tid = _tbl_item.ID, cnt = SoulzData.GetItemCount(_tbl_item.ID) });
                }
            }
        }

        //보유 수량에 대해서 내림차순 정렬상테 
        if (m_OpenType == eOpenType.Crafting && m_CraftType == eCraftType.Skill)
        {
            // Orders skills by ascending SkillClass1, then by descending owned count. For example,
            // (class 1, 0), (class 2, 9), (class 1, 5) becomes (1,5), (1,0), (2,9). List.Sort is
            // not stable, so entries that tie on both keys may come in any order.
            m_itemDatas.Sort((ItemData l, ItemData r) =>
            {
                var l_skill_class = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(l.tid).SkillClass1;
                var r_skill_class = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(r.tid).SkillClass1;
                if (l_skill_class != r_skill_class)
                {
                    return l_skill_class.CompareTo(r_skill_class); 
                }

                return r.cnt.CompareTo(l.cnt); 
            });
        }
        else
        {
            // Highest owned count first; items with equal counts have no fixed order.
            m_itemDatas.Sort((ItemData l, ItemData r) =>
            {
                return r.cnt.CompareTo(l.cnt); // 상위권으로 
            });
        }

        // During a tutorial whose clip targets this popup's cells, the tid in TouchCommand_Value_1
        // is moved to index 0 so that the tutorial can point at the first cell. The other entries
        // keep their sorted order, and if the tid is not listed the list is just rebuilt
        // unchanged.
        var tutorialClip = TutorialManager.Instance.GetCurrentClip(); 
        if (TutorialManager.Instance.IsPlaying() 
            && tutorialClip != null)
        {
            if (Util.EqualIgnoreCase(eTutBtnID_Arg0.UIPopUp_ItemSelect_Cell.ToString(), tutorialClip.TouchCommand_Value_0)
                && !string.IsNullOrEmpty(tutorialClip.TouchCommand_Value_1))
            {
                var value = Util.ConvertToInt32(tutorialClip.TouchCommand_Value_1);
                ItemData _sel_item = null;  
                List<ItemData> _not_sel_items = new List<ItemData>(); 
                foreach (var item in m_itemDatas)
                {
                    if (item.tid == value)
                        _sel_item = item;
                    else
                        _not_sel_items.Add(item); 
                }

                m_itemDatas.Clear(); 
                if (_sel_item != null)
                    m_itemDatas.Add(_sel_item);
                m_itemDatas.AddRange(_not_sel_items);
            }
        }

        {
            // A rebuild always returns to the unselected panel, whatever was selected before.
            m_Unselect.SetActive(true);
            // Shows the owned count of tid 4005, the same count UpdateCraftingInfo compares with
            // each grade's CraftCount.
            m_Unselect_ItemCount.text = SoulzData.GetItemCount(4005).ToString();
            m_Extract.SetActive(false);
            m_Craft.SetActive(false);

            SetScrollerCount(m_itemDatas.Count); 
        }
    }

    /// <summary>
    /// Turns an item count into a row count by rounding up; for example, 12 items give ceil(2.4) =
    /// 3 rows and 0 items give 0 rows.
    /// </summary>
    private void SetScrollerCount(int _count)
    {
        int _cells = Mathf.CeilToInt(_count / 5.0f);
        m_scroller.SetCount(Mathf.CeilToInt(_cells));
    }

    /// <summary>
    /// _item_tid for Array of m_itemDatas to move the _array_index
    /// 
    /// 하... 어쩔 수 없이 튜토리얼 때문에 넣었어요... 
    /// </summary>
    public void RelocationItemList(int _item_tid, int _array_index)
    {
        if (m_itemDatas.Count < _array_index + 1)
            return;

        int source_index = m_itemDatas.FindIndex((ItemData it) => { return it.tid == _item_tid; });
        if (source_index < 0)
            return;

        ItemData data = m_itemDatas[source_index];
        m_itemDatas.RemoveAt(source_index);
        m_itemDatas.Insert(_array_index, data);

        // 최신 Reload 
        m_scroller.SetCount(0);
        SetScrollerCount(m_itemDatas.Count);
    }
    //추출 아이템 선택 후 갱신 
    private void UpdateExtractionInfo(ItemData _item_data, TBL.DataTable.SkillAndItem _tbl_item, TBL.StringTable.SkillAndItem _tbl_item_string)
    {
        if (_item_data == null)
            return;

        m_Extract_ItemName.text = _tbl_item_string.Name;
        m_Extract_ItemCount.text = _item_data.cnt.ToString();

        foreach (var extbtn in m_ExtractDic.Values)
        {
            var tbl_grade = TBL.Container<TBL.DataTable.GradeManager, TBL.DataTable.Grade, int>.GetData(extbtn.grade_tid);
            if (tbl_grade == null)
                continue;

            extbtn.btn_root.SetActive(true);

            // The grade's CraftCount is also what OnClick_Menu_Extraction reports, so an enabled
            // button never asks for more than is owned.
            if (tbl_grade.CraftCount <= _item_data.cnt)
            {
                extbtn.btn_area.enabled = true;
                extbtn.btn_area.SetLayoutNormal();
            }
            else
            {
                extbtn.btn_area.enabled = false;
                extbtn.btn_area.SetLayoutDisable();
            }

            //게임 시간 기준으로 몇 시간인지 계산
            extbtn.hour.text = Util.Format(TableUtil.GetString(1100003033), (tbl_grade.CraftRequestedHour / 60).ToString());
            // The hour text above uses integer division, so a CraftRequestedHour of 150 shows as
            // 2.
            extbtn.cost.text = tbl_grade.ExtractRequestedGold.ToString();

            // Both ends of the range are floored; for example, a CraftCount of 10 with rates 0.55
            // and 1.25 shows 5 and 12.
            int min = Mathf.FloorToInt(tbl_grade.CraftCount * tbl_grade.ExtractRateMin);
            int max = Mathf.FloorToInt(tbl_grade.CraftCount * tbl_grade.ExtractRateMax);
            extbtn.extractCount.text = Util.Format(TableUtil.GetString(1100003035), min, max);
        }
    }

    /// <summary>
    /// Unlike extraction, this gates each grade on the owned count of tid 4005 and not on the
    /// selected item's own count. The gold or medal cost is chosen by item section.
    /// </summary>
    private void UpdateCraftingInfo(ItemData _item_data, TBL.DataTable.SkillAndItem _tbl_item, TBL.StringTable.SkillAndItem _tbl_item_string)
    {
        if (_item_data == null)
            return;

        int crafting_base_item_count = SoulzData.GetItemCount(4005);
        m_Craft_ItemName.text = _tbl_item_string.Name;
        m_Craft_ItemCount.text = crafting_base_item_count.ToString();

        foreach (var cftingbtn in m_CraftingDic.Values)
        {
            var tbl_grade = TBL.Container<TBL.DataTable.GradeManager, TBL.DataTable.Grade, int>.GetData(cftingbtn.grade_tid);
            if (tbl_grade == null)
                continue;

            cftingbtn.btn_root.SetActive(true);

            if (tbl_grade.CraftCount <= crafting_base_item_count)
            {
                cftingbtn.btn_area.enabled = true;
                cftingbtn.btn_area.SetLayoutNormal();
            }
            else
            {
                cftingbtn.btn_area.enabled = false;
                cftingbtn.btn_area.SetLayoutDisable();
            }

            //게임 시간 기준으로 몇 시간인지 계산
            cftingbtn.hour.text = Util.Format(TableUtil.GetString(1100003033), (tbl_grade.CraftRequestedHour / 60).ToString());
            // Shows CraftCount as the required amount; this is the same value that gates the
            // button and that is sent on Yes.
            cftingbtn.costEssence.text = tbl_grade.CraftCount.ToString();
            // Every grade shows the selected item's own icon as the output.
            cftingbtn.craftItemIcon.sprite = GameUtil.GetItemIcon(_tbl_item);

            int min = Mathf.FloorToInt(tbl_grade.CraftCount * tbl_grade.CraftRateMin);
            int max = Mathf.FloorToInt(tbl_grade.CraftCount * tbl_grade.CraftRateMax);
            cftingbtn.craftItemCount.text = Util.Format(TableUtil.GetString(1100003035), min, max);

            // Equipment costs gold (CraftRequestedGold); any other section costs medals, with
            // SkillClass1 6 priced by GrailRequested4SpecialSkill and all other classes by
            // GrailRequested4BasicSkill.
            if (_tbl_item.SectionType == (int)eSectionType.EQUIP)
            {
                cftingbtn.cost.text = tbl_grade.CraftRequestedGold.ToString();
                cftingbtn.costGoldBG.SetActive(true);
                cftingbtn.costGrailBG.SetActive(false);

                cftingbtn.costIcon.sprite = GameUtil.GetPriceIcon(PriceType.Gold);
            }
            else
            {
                cftingbtn.costGoldBG.SetActive(false);
                cftingbtn.costGrailBG.SetActive(true);

                cftingbtn.costIcon.sprite = GameUtil.GetPriceIcon(PriceType.Medal);

                if (_tbl_item.SkillClass1 == 6) //자기장
                {
                    cftingbtn.cost.text = tbl_grade.GrailRequested4SpecialSkill.ToString();
                }
                else
                {
                    cftingbtn.cost.text = tbl_grade.GrailRequested4BasicSkill.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Hides the popup before it invokes the callback, then closes the item info popup if it is
    /// still open.
    /// </summary>
    private void HideProcess(eSelectResult _select_result, int _selected_item_tid, int _selected_item_count)
    {
        HideUISelf();
        if (m_OnClick_Event != null)
            m_OnClick_Event(_select_result, _selected_item_tid, _selected_item_count);

        if (UIManager.Instance.IsActiveUI<UIPopUp_ItemSelect_ItemInfo>())
            UIManager.Instance.HideUI_N<UIPopUp_ItemSelect_ItemInfo>();
    }

    void OnClick_Close()
    {
        HideProcess(eSelectResult.Cancel, -1, -1);
    }

    void OnClick_Exit()
    {
        HideProcess(eSelectResult.Cancel, -1, -1);
        // Besides cancelling, this makes the crafting panel run its own exit.
        UIManager.Instance.GetUI_N<UICraftPanel_new>().ExitProcess();
    }

    public override void OnEscapeKeyPress()
    {
        HideProcess(eSelectResult.Cancel, -1, -1);
    }

    /// <summary>
    /// Works only when both a selection and a cell exist. The info popup's close callback clears
    /// the selection and puts the Unselect panel back.
    /// </summary>
    void OnClick_ExtractionInfo()
    {
        if (m_selectItem != null && m_selectCell != null)
        {
            m_selectCell.SetSelect(false);
            UIPopUp_ItemSelect_ItemInfo.ShowUIHelper(m_selectItem, () =>
            {
                m_selectItem = null;
                UpdateUI_SelectItem(m_selectItem);
            });
        }
    }

    /// <summary>
    /// Same flow as OnClick_ExtractionInfo, wired to the crafting panel's info button.
    /// </summary>
    void OnClick_CraftingInfo()
    {
        if (m_selectItem != null && m_selectCell != null)
        {
            m_selectCell.SetSelect(false);
            UIPopUp_ItemSelect_ItemInfo.ShowUIHelper(m_selectItem, () =>
            {
                m_selectItem = null;
                UpdateUI_SelectItem(m_selectItem);
            });
        }
    }

    /// <summary>
    /// Binds scroller row _bundleIndex to list indices _bundleIndex*5 to _bundleIndex*5+4 and hides
    /// the slots past the end. For example, with 12 items, row 2 shows indices 10 and 11 and hides
    /// slots 2 to 4.
    /// </summary>
    void SetCellView(GameObject _Go, int _bundleIndex)
    {
        if (_Go == null)
            return;

        UICell_ItemWindowGroup _cell = _Go.GetComponent<UICell_ItemWindowGroup>();
        _Go.SetActive(true);

        int _begin = _bundleIndex * 5;
        for (int i = 0; i < 5; ++i)
        {
            // Declared inside the loop, so each click handler captures its own index.
            int dataIndex = _begin + i;
            UIItemBase_N uiItem = _cell.m_Items[i];
            ItemData data = null;

            if (dataIndex < m_itemDatas.Count)
            {
                data = m_itemDatas[dataIndex];
                uiItem.gameObject.SetActive(true);
                uiItem.SetData(data);

                // The Block overlay applies only to extraction, and every slot sets it on or off
                // explicitly because bound cells may be reused.
                if (m_OpenType == eOpenType.Extraction && data.cnt < FILTER_MIN_COUNT)
                {
                    uiItem.transform.Find("Block").gameObject.SetActive(true);
                }
                else
                {
                    uiItem.transform.Find("Block").gameObject.SetActive(false);
                }

                // Replaced on every bind, so a reused cell always selects the index it shows at
                // that moment.
                uiItem.m_OnClick_Event = () =>
                {
                    OnClick_Select(dataIndex, uiItem);
                };

                
                // Registers each cell by tid so that the tutorial can target a specific item's
                // button.
                TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopUp_ItemSelect_Cell, m_itemDatas[dataIndex].tid, uiItem.GetBtnArea());

                // The highlight is found by reference equality with m_selectItem, and
                // RefreshActiveCellViews calls back into this method when the selection changes.
                uiItem.SetSelect(m_itemDatas[dataIndex] == m_selectItem);
            }
            else
            {
                uiItem.gameObject.SetActive(false);
            }
        }
    }

    void OnClick_Prev()
    {
        m_scroller.JumpToPage_Prev(0.1f);
    }

    void OnClick_Next()
    {
        m_scroller.JumpToPage_Next(0.1f);
    }

    /// <summary>
    /// Takes the index bound in SetCellView and reads the entry from the current list.
    /// </summary>
    public void OnClick_Select(int _index, UIItemBase_N _selectCell)
    {
        m_selectCell = _selectCell;
        m_selectItem = m_itemDatas[_index];
        UpdateUI_SelectItem(m_selectItem);
    }

    /// <summary>
    /// Refreshes the visible cells so the highlight follows the selection, hides all three panels,
    /// then shows one. With a selection whose tid has no item table row, all three panels stay
    /// hidden.
    /// </summary>
    void UpdateUI_SelectItem(ItemData _selected_item)
    {
        m_scroller.RefreshActiveCellViews();

        m_Unselect.SetActive(false);
        m_Extract.SetActive(false);
        m_Craft.SetActive(false);

        if (_selected_item == null)
        {
            m_Unselect.SetActive(true);
        }
        else
        {
            int tid = _selected_item.tid;

            var _tbl_item = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(tid);
            if (_tbl_item == null)
            {
                // 기예 추출이 가능한 항목은 DB에 있어야 하는 데 현재 없므. 
            }

            TBL.StringTable.SkillAndItem _tbl_item_string = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData(tid);
            if (_tbl_item_string == null)
            {
                // 기예 추출이 가능한 항목은 DB에 있어야 하는 데 현재 없므. 
            }

            if (m_OpenType == eOpenType.Extraction && _tbl_item != null)
            {
                m_Extract.SetActive(true);
                UpdateExtractionInfo(_selected_item, _tbl_item, _tbl_item_string);
            }
            else if (m_OpenType == eOpenType.Crafting && _tbl_item != null)
            {
                m_Craft.SetActive(true);
                UpdateCraftingInfo(_selected_item, _tbl_item, _tbl_item_string);
            }
        }
    }

    //기예 추출 버튼 
    void OnClick_Menu_Extraction(int _grade_tid)
    {
        // Stops silently if the grade row is missing. No cost is checked here; the button is
        // enabled only when the owned count reaches CraftCount, and with a selection it reports
        // Yes.
        TBL.DataTable.Grade tbl_grade = TBL.Container<TBL.DataTable.GradeManager, TBL.DataTable.Grade, int>.GetData(_grade_tid);
        if (tbl_grade == null)
            return;

        if (m_selectItem != null)
            HideProcess(eSelectResult.Yes, m_selectItem.tid, tbl_grade.CraftCount);
    }

    //제조 버튼 
    void OnClick_Menu_Crafting(int _grade_tid)
    {
        // Checks that the user can afford the grade's cost before reporting Yes; the currency and
        // amount follow the same choice UpdateCraftingInfo shows.
        TBL.DataTable.Grade tbl_grade = TBL.Container<TBL.DataTable.GradeManager, TBL.DataTable.Grade, int>.GetData(_grade_tid);
        if (tbl_grade == null)
            return;

        bool _IsOpen = true;

        //제조비용 체크 
        TBL.DataTable.SkillAndItem tbl_skillItem = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(m_selectItem.tid);
        if (tbl_skillItem.SectionType == (int)eSectionType.EQUIP)
        {
            _IsOpen = GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Gold, tbl_grade.CraftRequestedGold, PopUp_SoulCashPanel);
        }
        else if (tbl_skillItem.SkillClass1 == 6)
        {
            _IsOpen = GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Medal, tbl_grade.GrailRequested4SpecialSkill, PopUp_SoulCashPanel);
            
        }
        else
        {
            _IsOpen = GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Medal, tbl_grade.GrailRequested4BasicSkill, PopUp_SoulCashPanel);
        }

        // Stops when the user cannot afford the cost; the popup stays open and the check call
        // handles any shop prompt.
        if (_IsOpen == false)
            return;

        if (m_selectItem != null)
            HideProcess(eSelectResult.Yes, m_selectItem.tid, tbl_grade.CraftCount);
    }
}

/*
 * Shows a popup for swapping the skill on a card for one from a candidate list, then reports the
 * player's choice through a callback. ShowUIHelper passes the tier, current skill tid and level,
 * candidate list and callback as positional parameters, and ShowUI unpacks them in that same
 * order. Tapping a cell changes the selected tid and redraws both panels. The Change and Equip
 * buttons both open a confirmation panel and differ only in the use_medal flag. A confirmed
 * choice, or -1 on close, reaches the callback at most once per showing, guarded by m_Closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using TBL;
using TBL.DataTable;
using static Net;

using EnhancedUI.EnhancedScroller;

/// <summary>
/// Ingame에서 보이는 스킬 변경창.
/// </summary>
public class UIPopUp_SkillChanger : UIPopupBase
{
    /// <summary>
    /// Gets -1 and false when the popup is closed; otherwise it gets the selected candidate's tid,
    /// with use_medal true only when confirmed from the Change button.
    /// </summary>
    public delegate void OnResult_Delegate(
        int _selected_change_skill_tid,
        bool use_medal
    );

    /// <summary>
    /// Only forwarded to the confirmation panel; nothing in this popup reads it for display.
    /// </summary>
    int m_Curr_Card_Tier = 0;       // 스킬을 사용할 카드 등급 (해당 등급만큼만 핀수조절기가 해금된다.)
    int m_Curr_Skill_Tid = 0;       // 현재 카드에 장착된 스킬..
    int m_Curr_Skill_level = 0;     // 현재 카드에 장착된 스킬의 카드 레벨..

    // 바꿀 수 있는 스킬 후보 리스트
    List<Net.ItemData> m_DataList = new List<ItemData>();

    const int CELL_SIZE = 130;
    SoulzScrollerController m_scroller;

    /// <summary>
    /// -1 means no candidate is selected. Cells compare their own tid against this, so duplicate
    /// tids in the list would all show as selected.
    /// </summary>
    int m_Select_Skill_Tid = -1;   // DataList중에 토글 상태인것..

    Image m_TopBG;
    Text m_Ttile_SkillCategory;

    public UISkillIcon m_curr_skill_icon;           // 기존 스킬 
    public Text m_currSkillTitleText;
    public Text m_currSkillLevelText;
    public Text m_currSkillDescText;

    public UISkillIcon m_change_skill_icon;         // 바꿀 스킬
    public Text m_Avail_text;
    public Text m_changeSkillTitleText;
    public Text m_changeSkillLevelText;
    public Text m_changeSkillDescText;

    Text m_Help01;
    Text m_Help02;

    OnResult_Delegate m_OnResult_Event;

    /// <summary>
    /// Makes InitOnce idempotent. A second run would add another scroller and icon components and
    /// register every button listener twice.
    /// </summary>
    bool m_Inited = false;
    /// <summary>
    /// Set by the close and confirm paths before the callback runs, and cleared again in ShowUI.
    /// </summary>
    bool m_Closing = false;

    public override bool IsParantClose() { return true; }
    public override void InitOnce()
    {
        if (m_Inited == true)
            return;

        // Both the close and lobby actions go through OnClick_Close, so either one reports -1 to
        // the caller.
        CreateTitleTop().InitOnce(
            () => { OnClick_Close(); },      // Close
            () => { OnClick_Close(); },    // Go to Lobby
            delegate { PopUp_SoulCashPanel(); },     // Go to Cash Shop
            delegate { PopUp_HelpPanel(); },               // Help
            null
        );


         var bg = base.transform.FindChild<ScrollRect>("ScrollRect");
        var scroller = bg.GetComponent<EnhancedScroller>();    
        
        // The hidden template cell goes to the scroller together with SetCellView, which fills and
        // activates each cell shown.
        var cell = SoulzFactory.Instance.CreateUIItem_N (this.transform);
        cell.gameObject.SetActive (false);

        m_scroller = bg .gameObject.AddComponent<SoulzScrollerController> ();
        m_scroller.Set(0, CELL_SIZE, cell.gameObject, SetCellView);

        m_TopBG = base.transform.FindChild<Image>("TopBG");
        m_Ttile_SkillCategory = base.transform.FindChild<Text>("SkillCategory_text");
        m_Ttile_SkillCategory.text = string.Empty;

        // UISkillIcon is added at runtime to existing scene objects, which is one reason this
        // block must not run twice.
        m_curr_skill_icon = base.transform.Find("CurrentSkill/SkillIcon").gameObject.AddComponent<UISkillIcon>();         // 기존 스킬 
        m_currSkillTitleText = base.transform.FindChild<Text>("CurrentSkill/SkillTiltle_text");
        m_currSkillLevelText = base.transform.FindChild<Text>("CurrentSkill/SkillLv_text");
        m_currSkillDescText = base.transform.FindChild<Text>("CurrentSkill/Des_text");

        m_change_skill_icon = base.transform.Find("AvailSkill/SkillIcon").gameObject.AddComponent<UISkillIcon>();         // 바꿀 스킬
        m_Avail_text = base.transform.FindChild<Text>("AvailSkill/Avail_text");
        m_changeSkillTitleText = base.transform.FindChild<Text>("AvailSkill/SkillTiltle_text");
        m_changeSkillLevelText = base.transform.FindChild<Text>("AvailSkill/SkillLv_text");
        m_changeSkillDescText = base.transform.FindChild<Text>("AvailSkill/Des_text");

        m_Help01 = base.transform.FindChild<Text>("Des/Help01_text");
        m_Help01.text = string.Empty;
        GameUtil.SetDisableUITextLocalize( m_Help01.gameObject );

        m_Help02 = base.transform.FindChild<Text>("Buttons/Change_button/Help02_text");
        GameUtil.SetDisableUITextLocalize( m_Help02.gameObject );

        // button
        var btn_close = base.transform.FindChild<UISoulzButton>("Close_button/btn_Area");
        btn_close.onClick.AddListener(OnClick_Close);

        var btn_change = base.transform.FindChild<UISoulzButton>("Buttons/Change_button/btn_area");
        btn_change.onClick.AddListener(OnClick_SkillChange);

        var btn_equip = base.transform.FindChild<UISoulzButton>("Buttons/Equip_button/btn_area");
        btn_equip.onClick.AddListener(OnClick_SkillEquip);

        m_Inited = true;
    }

    static public void ShowUIHelper(
        int _curr_card_tier,

        int _curr_skill_tid,
        int _curr_skill_level,

        List<Net.ItemData> _change_skill_list,       // 장착할 수 있는 스킬들..
        OnResult_Delegate _OnResult_Event

    )
    {
        UIManager.Instance.ShowUI_N<UIPopUp_SkillChanger>(
              _curr_card_tier
            , _curr_skill_tid
            , _curr_skill_level
            , _change_skill_list
            , _OnResult_Event
        );
    }


    /// <summary>
    /// InitOnce must run before the fields below are used. The casts throw InvalidCastException if
    /// the parameters are not tier, tid, level, list and callback in that order.
    /// </summary>
    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);

        // Moving to last sibling draws the popup above the other children of its parent.
        base.transform.SetAsLastSibling();

        int param_index = 0;

        m_Curr_Card_Tier = (int)_params[param_index++];

        // 현재 스킬 정보이다..
        m_Curr_Skill_Tid = (int)_params[param_index++];
        m_Curr_Skill_level = (int)_params[param_index++];

        m_DataList = (List<Net.ItemData>)_params[param_index++];

        m_OnResult_Event = (OnResult_Delegate)_params[param_index++];

        // The popup object is reused, so the selection and closing flag are reset on every
        // showing. With an empty list the selection stays -1, and the confirmation panel will
        // refuse it.
        m_Select_Skill_Tid = -1;
        m_Closing = false;
        if (m_DataList.Count > 0)
        {
            m_Select_Skill_Tid = m_DataList[0].tid;
        }

        UpdateUI();
    }

    /// <summary>
    /// Returns before touching anything if the level row or skill row is missing, which also leaves
    /// the scroller count from the previous showing. The current skill is shown at its real level,
    /// and the candidate always at level 1.
    /// </summary>
    void UpdateUI ()
    {
        var curr_skill_level_table = HeroGradeManager.GetData(m_Curr_Skill_level);
        if (curr_skill_level_table == null)
        {
            return;
        }

        var curr_skill_table = SkillAndItemManager.GetData(m_Curr_Skill_Tid);
        if (curr_skill_table == null)
        {
            return;
        }

        m_TitleTopPanel.SetData(eTitleMenuID.Popup_Train_Result);

        m_scroller.SetCount(m_DataList.Count);

        m_Ttile_SkillCategory.text = TableUtil.GetSkillCategoryText((eSkillClass)curr_skill_table.SkillClass1);

        m_curr_skill_icon.SetIcon(m_Curr_Skill_Tid, m_Curr_Skill_level, true);         // 기존 스킬
        m_currSkillTitleText.text = TableLocalize.Text_Name(curr_skill_table);
        m_currSkillLevelText.text = Util.Format(TableUtil.GetString(eStringID.Level_Arg0), m_Curr_Skill_level);
        m_currSkillDescText.text = GameUtil.GetItemDetailDesc(m_Curr_Skill_Tid, DataTableExtention.LevelToGradeValue(curr_skill_table, m_Curr_Skill_level));

        // 바꿀 스킬
        var change_skill_table = SkillAndItemManager.GetData(m_Select_Skill_Tid);
        // With no row for the selected tid (for example -1 from an empty list), the change panel
        // keeps whatever it showed before.
        if (change_skill_table != null)
        {
            m_change_skill_icon.SetIcon(m_Select_Skill_Tid, 1, true);       // change 스킬의 1레벨..
            m_changeSkillTitleText.text = TableLocalize.Text_Name(change_skill_table);

            // WORLD-class skills show no level text, while other classes show level 1.
            if (change_skill_table.SkillClass1 == (int)eSkillClass.WORLD)
            {
                m_changeSkillLevelText.text = string.Empty;
            }
            else
            {
                m_changeSkillLevelText.text = Util.Format(TableUtil.GetString(eStringID.Level_Arg0), 1);
            }

            m_changeSkillDescText.text = GameUtil.GetItemDetailDesc(m_Select_Skill_Tid, DataTableExtention.LevelToGradeValue(change_skill_table, 1));

            // A single class colour tints the top background and every text on the change panel.
            var color = GameUtil.GetSkillClassColor(change_skill_table);
            m_TopBG.color = color;
            m_Avail_text.color = color;
            m_changeSkillTitleText.color = color;
            m_changeSkillLevelText.color = color;
            m_changeSkillDescText.color = color;
        }

        // 스킬 교체...
        // w번 스킬의 레벨을 x레벨 이상 요구하며, 교체시 y그랄 라벤을 돌려줍니다.
        m_Help01.text = Util.Format(TableUtil.GetString(1100000204) ,GameUtil.GetSkillChangeRequirement(m_Curr_Skill_level));
        m_Help02.text = Util.Format(TableUtil.GetString(1100000205) ,GameUtil.GetSkillChangeReturn(m_Curr_Skill_level));

        // The medal amount is the ceiling of SkillChangeReturn times ReternRate4Grail; for
        // example, 30 * 0.25 = 7.5 gives 8. The Change button is hidden when the result is 0 or
        // less. ShowAskPanel repeats this formula, so the two must stay in step.
        int reternMedal = (int)Mathf.Ceil(curr_skill_level_table.SkillChangeReturn * curr_skill_level_table.ReternRate4Grail);
        base.transform.Find("Buttons/Change_button").gameObject.SetActive(reternMedal > 0);
        base.transform.FindChild<Text>("Buttons/Change_button/Cost_num").text = Util.Format(TableUtil.GetString(1100000214), reternMedal);

    }

    //-------------------------------------------------------
    void SetCellView(GameObject _Go, int _dataIndex)
    {
        // Renames the cell to its index and assigns (rather than adds) the click handler, so a
        // reused cell reports only its current index.
        if (_Go == null)
        {
            return;
        }

        _Go.SetActive(true);
        _Go.name = _dataIndex.ToString();

        var data = m_DataList[_dataIndex];

        UIItemBase_N item = _Go.GetComponent<UIItemBase_N>();
        item.SetData(data);

        item.m_OnClick_Event = () => { OnClick_Cell(_dataIndex); };

        item.SetSelect(m_Select_Skill_Tid == data.tid);
    }

    /// <summary>
    /// Refreshing the active cells moves the highlight, and UpdateUI then redraws both panels and
    /// the cost for the new selection.
    /// </summary>
    void OnClick_Cell(int _index)
    {
        // _index번 스킬을 선택했다.
        m_Select_Skill_Tid = m_DataList[_index].tid;
        m_scroller.RefreshActiveCellViews();

        // 스킬의 설명을 변경해야 한다.
        UpdateUI();
    }

    //-------------------------------------------------------
    public override void HideUI()
    {
        base.HideUI();
    }

    /// <summary>
    /// m_Closing is set before the delay, so a second confirm or a Close during the 1.1-second wait
    /// does nothing. The popup hides first and then reports the result.
    /// </summary>
    void HideProcess(
        int select_skill_tid,
        bool use_medal
    )
    {
        if (m_Closing)
            return;
        m_Closing = true;
        // effect 표시 해주고..
        SingletonDestroy<EffectInstance>.Instance.FireLocal(
            935,
            UIManager.Instance.transform,
            Vector2.zero,
            false
        );

        SoulzMain.Instance.WaitCoroutine(1.1f, () =>
        {
            HideUISelf();
            m_OnResult_Event(select_skill_tid, use_medal);
        });
    }

    /// <summary>
    /// Reports no choice.
    /// </summary>
    void OnClick_Close()
    {
        if (m_Closing)
            return;
        m_Closing = true;
        HideUISelf();
        m_OnResult_Event(-1, false);
    }

    void OnClick_SkillChange()
    {
        //.. 현장에서 토큰으로 스킬을 변경하는가..?
        ShowAskPanel(true);
    }

    void OnClick_SkillEquip()
    {
        //.. 현장에서 그린라벤으로 스킬을 교체하는가..?
        ShowAskPanel(false);
    }

    /// <summary>
    /// Rejects a selection that is not positive or not a skill tid. The selected candidate goes to
    /// the confirmation panel with a new level of 1, alongside the current skill's tid and level.
    /// </summary>
    void ShowAskPanel(bool use_medal)
    {
        if (m_Select_Skill_Tid <= 0 || DefineValue.IsSkillTid(m_Select_Skill_Tid) == false)
        {
            return;
        }

        int old_skill_tid = m_Select_Skill_Tid;     // 기존에 장착된 스킬..
        int new_skill_level = 1;                    // 새롭게 장착될 스킬 레벨..

        // 비용이 충분한지 확인해 보자..
        if (use_medal == true)
        {
            // The cost check applies only to the medal path. If the player cannot afford it, a
            // system message appears and no panel opens.
            var curr_skill_level_table = HeroGradeManager.GetData(m_Curr_Skill_level);

            int reternMedal = (int)Mathf.Ceil(curr_skill_level_table.SkillChangeReturn * curr_skill_level_table.ReternRate4Grail);
            bool can_buy = GameUtil.CanBuy(PriceType.Medal, reternMedal);
            if (can_buy == false)
            {
                UIManager.Instance.LogSystemMsg (TableUtil.GetString (1200001563)); //그레일 라벤이 부족해요
                return ;
            }
        }

        UIPopUp_AskPanel_SkillChange.ShowUIHelper(
            m_Curr_Card_Tier,
            m_Curr_Skill_Tid,
            m_Curr_Skill_level,

            old_skill_tid,
            new_skill_level,

            use_medal,
            (UIPopUp_AskPanel_SkillChange.eAskResult _ask_result) =>
            {
                // Any other result leaves this popup open. m_Select_Skill_Tid is read when the
                // answer arrives, not when the panel opened.
                if (UIPopUp_AskPanel_SkillChange.eAskResult.OK == _ask_result)
                {
                    HideProcess(m_Select_Skill_Tid, use_medal);
                }
            }
        );
    }

}

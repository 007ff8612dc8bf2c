/*
 * Fills a skill detail panel with the icon, name, activation type, timing, target, extra cost and
 * an effect text previewed at a chosen grade. SetData reads the SkillAndItem row and its
 * SkillGuide row, resets the grade to 1 and hides the level preview for passive skills. The plus
 * and minus buttons move m_selectGrade between 1 and TableUtil.InitData.CurrentMaxTier.
 * UpdateGradeInfo then formats the guide's effect string with the row's value for that grade.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL.DataTable;


public class UISkillInfo : MonoBehaviour
{

    //스킬 아이콘
    protected UISkillIcon m_Skill_Icon;

    //스킬 이름
    protected Text m_SkillName;

    //발동 방식
    protected Text m_ActiveType;

    //발동 시간
    protected Text m_ActiveTime;

    //적용 대상
    protected Text m_Target;

    //추가 비용
    protected Text m_AddCost;

    //상세 설명
    protected Text m_Detail;

    //레벨 미리보기
    [SerializeField]
    protected int m_selectGrade;
    protected Text m_Level;
    protected GameObject m_LevelPreview;

    //데이터 클래스
    public SkillAndItem m_data;
    protected bool m_inited = false;

    public virtual void InitOnce()
    {
        if (m_inited == true)
            return;

        m_Skill_Icon = transform.Find("BG").gameObject.AddComponent<UISkillIcon>();
        m_SkillName = transform.FindChild<Text>("ItemName");
        m_ActiveType = transform.FindChild<Text>("ActiveType/Detail_text");
        m_ActiveTime = transform.FindChild<Text>("ActiveTime/Detail_text");
        m_Target = transform.FindChild<Text>("Target/Detail_text");
        m_AddCost = transform.FindChild<Text>("AddCost/Detail_text");
        m_Detail = transform.FindChild<Text>("Detail/Detail_text");

        m_Level = transform.FindChild<Text>("LevelPreview/TestLV)num");
        // Listeners are added only inside the init guard, so each click calls its handler once no
        // matter how often SetData runs.
        transform.FindChild<UISoulzButton>("LevelPreview/Plus/btn_Area").onClick.AddListener(OnClick_Plus);
        transform.FindChild<UISoulzButton>("LevelPreview/Minus/btn_Area").onClick.AddListener(OnClick_Minus);
        m_LevelPreview = transform.Find("LevelPreview").gameObject;

        m_inited = true;
    }

    public virtual void SetData(SkillAndItem _data)
    {
        InitOnce();

        m_data = _data;
        // A null row is stored and then returns here, so every text keeps showing the previous
        // skill.
        if (m_data == null)
            return;

        m_Skill_Icon.SetIcon(m_data.ID, 0, false);
        m_SkillName.text = TableLocalize.Text_Name(m_data);

        TBL.SkillGuideTable.SkillGuide GID = TBL.Container<TBL.SkillGuideTable.SkillGuideManager, TBL.SkillGuideTable.SkillGuide, int>.GetData(m_data.ID);
        // Without a guide row, the three guide texts keep whatever they showed before.
        if (GID != null)
        {
            m_ActiveType.text = TableUtil.GetSkillGuideString(GID.TypeStringID) ;
            m_ActiveTime.text = TableUtil.GetSkillGuideString(GID.ConditionStringID) ;
            m_Target.text = TableUtil.GetSkillGuideString(GID.TargetStringID) ;
        }

        m_AddCost.text = m_data.AdditionalCost.ToString();
        // Both branches reset the grade to 1. Only the preview's visibility differs, and it is
        // hidden for PASSIVE.
        if (m_data.SkillClass1 == (int)TBL.Enum.Skill.SkillClass1.PASSIVE)
        {
            m_LevelPreview.SetActive(false);
            m_selectGrade = 1;
        }
        else
        {
            m_LevelPreview.SetActive(true);
            m_selectGrade = 1;
        }
        UpdateGradeInfo();


    }


    protected void OnClick_Plus()
    {
        // With CurrentMaxTier 5, pressing plus at grade 5 steps to 6, which is clamped back to 5.
        m_selectGrade++;
        if (m_selectGrade > TableUtil.InitData.CurrentMaxTier)
            m_selectGrade = TableUtil.InitData.CurrentMaxTier;

        UpdateGradeInfo();
    }

    protected void OnClick_Minus()
    {
        // The lower bound is 1, so pressing minus at grade 1 leaves the grade unchanged.
        m_selectGrade--;
        if (m_selectGrade < 1)
            m_selectGrade = 1;

        UpdateGradeInfo();
    }

    /// <summary>
    /// This reads m_data.ID, so it depends on SetData having stored a row. When no guide row
    /// exists, the detail and level texts are left unchanged.
    /// </summary>
    void UpdateGradeInfo()
    {
        TBL.SkillGuideTable.SkillGuide GID = TBL.Container<TBL.SkillGuideTable.SkillGuideManager, TBL.SkillGuideTable.SkillGuide, int>.GetData(m_data.ID);
        if (GID == null)
            return;
        // The effect string is used as a format, with the grade's value from LevelToGradeValue as
        // its single argument.
        m_Detail.text = string.Format(TableUtil.GetSkillGuideString(GID.EffectStringID), m_data.LevelToGradeValue(m_selectGrade));
        m_Level.text = m_selectGrade.ToString();
    }
}

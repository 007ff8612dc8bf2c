/*
 * Shows a ladder grade as an icon, an optional star and an optional title text, taken from the
 * grade record that GameUtil.GetBattleGrade returns. Setup is lazy, so SetBattleGrade can be
 * called before InitOnce.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL.MatchingTable;

public class UIBattleGrade : MonoBehaviour
{
    #region 내부 컴포넌트
    //등급 텍스트
    private Text m_BattleGradeNum;

    //등급 이미지
    private Image m_BattleGradeIcon;
    private Image m_BattleGradeStar;
    #endregion

    private bool m_Inited = false;

    #region 초기화
    public void InitOnce()
    {
        if (m_Inited)
            return;

        // The title text is optional in the prefab. When it is missing, m_BattleGradeNum stays
        // null and SetBattleGrade skips the text.
        if (transform.Find("GradeTitle_text") != null)
            m_BattleGradeNum = transform.FindChild<Text>("GradeTitle_text");

        m_BattleGradeIcon = transform.FindChild<Image>("GradeIcon");
        m_BattleGradeStar = transform.FindChild<Image>("GradeStar");

        m_Inited = true;
    }
    #endregion

    public void SetBattleGrade(int _ladder_grade)
    {
        InitOnce();

        BattleGrade battle_grade = GameUtil.GetBattleGrade(_ladder_grade);

        this.m_BattleGradeIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, battle_grade.GradeIcon);

        // An empty star icon name hides the star; otherwise its sprite and tint come from the
        // grade record.
        if (string.IsNullOrEmpty(battle_grade.StarIcon))
        {
            this.m_BattleGradeStar.gameObject.SetActive(false);
        }
        else
        {
            this.m_BattleGradeStar.gameObject.SetActive(true);
            this.m_BattleGradeStar.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, battle_grade.StarIcon);
            this.m_BattleGradeStar.color = Util.GetColor(battle_grade.StarColor);
        }

        if (m_BattleGradeNum != null)
        {
            m_BattleGradeNum.text = TableUtil.GetString(battle_grade.TextString);
        }
    }
}

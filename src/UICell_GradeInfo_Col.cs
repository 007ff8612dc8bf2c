/*
 * Shows one star column of a battle grade: the star icon, the minimum and start MMR, the basic
 * grade reward and a reward range from the rank table. SetData runs InitOnce itself, so no
 * separate setup call is needed, and a null row hides the whole column object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICell_GradeInfo_Col : MonoBehaviour
{
    Image m_starIcon;
    Text m_gradePoint;
    GameObject m_startPointRoot;
    Text m_startPoint;
    Text m_gradeReward;
    Text m_rankReward;

    bool is_inited;

    public void InitOnce()
    {
        if (is_inited) return;

        m_starIcon = this.transform.FindChild<Image>("StarIcon");
        m_gradePoint = this.transform.FindChild<Text>("GradePoint/Title");

        m_startPointRoot = this.transform.Find("StartPoint").gameObject;
        m_startPoint = this.transform.FindChild<Text>("StartPoint/Title");

        m_gradeReward = this.transform.FindChild<Text>("GradeReward/Title");
        m_rankReward = this.transform.FindChild<Text>("RankReward/Title");
        is_inited = true;
    }

    public void SetData(TBL.MatchingTable.BattleGrade _tbl)
    {
        InitOnce();

        if (_tbl == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);

        // An empty StarIcon hides the icon instead of loading a sprite; the color is applied only
        // when a sprite is set.
        if (string.IsNullOrEmpty(_tbl.StarIcon))
        {
            m_starIcon.gameObject.SetActive(false);
        }
        else
        {
            m_starIcon.gameObject.SetActive(true);
            m_starIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, _tbl.StarIcon);

            m_starIcon.color = Util.GetColor(_tbl.StarColor);
        }

        m_gradePoint.text = string.Format(TableUtil.GetString(1000013449), _tbl.MinMMR);
        m_startPoint.text = string.Format(TableUtil.GetString(1000013450), _tbl.StartMMR);

        // The rank reward row is looked up with the same key as the grade's ID.
        var reward_tbl = TBL.Container<TBL.RewardTable.RankManager, TBL.RewardTable.Rank, int>.GetData(_tbl.ID);

        m_gradeReward.text = reward_tbl.GradeBasicReward.ToString();
        // The text runs from the 51–100 reward to the 1–10 reward; e.g. values 50 and 300 give "50
        // ~ 300".
        m_rankReward.text = reward_tbl.Rank51to100 + " ~ " + reward_tbl.Rank1to10;

        // Uses the same rule as the parent row's start-point marker, but per grade ID: visible
        // when the first rank-reset entry's ResetTo exceeds this ID.
        m_startPointRoot.SetActive(TBL.Container<TBL.RewardTable.RankResetManager, TBL.RewardTable.RankReset, int>.list[0].ResetTo > _tbl.ID);
    }
}

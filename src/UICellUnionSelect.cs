/*
 * Shows one union entry in a selection list. SetData first calls InitOnce to cache the child
 * references, then stores the table row and sets its illustration and logo sprites. UpdateUI then
 * reads player data for that union and fills in the locked or active state, the selected marker,
 * the name, the tier total and the soul total. UpdateUI does nothing until SetData has given it a
 * row. Clicking the cell opens the union info popup for the stored row.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;

public class UICellUnionSelect : MonoBehaviour
{
    TBL.UnionTable.UnionBuff m_tbl;

    GameObject m_Activated;
    GameObject m_Block;
    GameObject m_Selected;

    Image m_Grade_icon;
    Text m_UnionName;
    Image m_UnionImage;
    Image m_UnionIcon;
    Text m_totalTier;            // 통합군 승급 티어
    Text m_totalSoul;            // 통합군 승급 영혼석수

    /// <summary>
    /// Guards InitOnce, so the click listener is added only once however often SetData runs.
    /// </summary>
    bool is_inited = false;

    public virtual void InitOnce()
    {
        if (is_inited)
        {
            return;
        }

        transform.FindChild<UISoulzButton>("btn_Area").onClick.AddListener(OnClick);

        // icon

        m_Activated = this.transform.Find("Activated").gameObject;
        m_Block = this.transform.Find("Block").gameObject;
        m_Selected = this.transform.Find("BG/Selected").gameObject;

        m_Grade_icon = transform.FindChild<Image>("Activated/Grade_icon");
        m_UnionName = transform.FindChild<Text>("UnionName");
        m_UnionImage = transform.FindChild<Image>("UnionImage/Image");
        m_UnionIcon = transform.FindChild<Image>("InfoGrid/Logo/Icon");
        m_totalTier = transform.FindChild<Text>("InfoGrid/HeroTrainCount/Num");
        m_totalSoul = transform.FindChild<Text>("InfoGrid/UnionSoulCount/Num");

        is_inited = true;
    }
    public void SetData(TBL.UnionTable.UnionBuff _tbl)
    {
        // SetData can be the first call, so it looks up the child references here before using
        // them.
        InitOnce();

        m_tbl = _tbl;
        m_UnionImage.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Union, m_tbl.UnionIllustA);
        m_UnionIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Union, m_tbl.UnionIcon);
    }

    public void UpdateUI()
    {
        // Without a row there is no union to look up, so the cell keeps whatever it showed before.
        if (m_tbl == null)
            return;

        eUnion union = GetUnion();
        int level = SoulzData.GetUnionLevel(union);

        SetLevel(level);

        // The marker shows when the union's numeric ID equals the user's selected union buff ID.
        m_Selected.SetActive(((int)union) == SoulzData.mainData.t_user.selected_union_buff);

        int totalTier = SoulzData.GetUnionHeroTotalTier(union);
        int totalSoul = SoulzData.GetUnionTotalSoul(union);
        m_UnionName.text = TBL.Container<TBL.StringTable.UnionsManager, TBL.StringTable.Unions, int>.GetData(m_tbl.ID).Union;

        m_totalTier.text = totalTier.ToString();
        m_totalSoul.text = totalSoul.ToString();
    }

    void SetLevel(int _level)
    {
        // Any level below 1, including 0 and negatives, counts as locked: the Block overlay shows
        // and the grade icon is left unchanged.
        if (_level < 1)
        {
            m_Activated.SetActive(false);
            m_Block.SetActive(true);
        }
        else
        {
            m_Activated.SetActive(true);
            m_Block.SetActive(false);

            var data = TBL.Container<TBL.UnionTable.UnionLevelingManager, TBL.UnionTable.UnionLeveling, int>.GetData(_level);
            // If there is no leveling row for this level, the grade icon keeps its previous
            // sprite.
            if (data != null)
            {
                m_Grade_icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, data.LV_icon);
            }
        }
    }

    void OnClick()
    {
        UIPopUp_UnionInfo.ShowUIHelper(m_tbl);
    }

    public eUnion GetUnion()
    {
        if (m_tbl != null)
        {
            // The table ID is cast straight to eUnion, so row IDs must equal the enum values.
            return (eUnion)m_tbl.ID;
        }
        // With no row, None is returned, and UpdateUI would never reach this case because it
        // returns early.
        return eUnion.None;
    }
}

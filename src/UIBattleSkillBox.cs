/*
 * Shows one skill entry. Show fills in the skill name and icon for a skill id and hides the box
 * again after m_duration (2.3) seconds. UIBattleSkillGridCard treats a hidden box as free.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.StringTable;
using Edelweiss.Coroutine;
using TBL.DataTable;

public class UIBattleSkillBox : MonoBehaviour
{
    const float m_duration = 2.3f;

    private Text m_skillTitle = null;
    private Image m_skillIcon = null;

    bool is_inited = false;

    public void InitOnce()
    {
        if (is_inited)
            return;

        m_skillTitle = transform.FindChild<Text>("text");
        m_skillIcon = transform.FindChild<Image>("SkillIcon/Skill_icon");

        is_inited = true;
    }

    public void Show(int _skillTid)
    {
        InitOnce();

        // Both tables use the same skill id as the key; the icon comes from the data table and the
        // name from the string table.
        TBL.DataTable.SkillAndItem data_tbl = Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(_skillTid);
        TBL.StringTable.SkillAndItem sTbl = Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData(_skillTid);

        m_skillTitle.text = sTbl.Name;
        m_skillIcon.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, data_tbl.Icon);

        gameObject.SetActive(true);
        // Deactivation frees this box, and the owning card closes once none of its boxes is
        // active.
        this.WaitCoroutine(m_duration, () => { this.gameObject.SetActive(false); });
    }
}

/*
 * Drives the battle status row: an attack indicator, a move indicator and a pool of buff icons.
 * InitOnce must run first, because it caches the child objects, hides the buff template, wires the
 * attack and move buttons and keeps the three click callbacks. UpdateUI then toggles the
 * indicators and maps each BuffData to a pooled icon by index. It clones the template when the
 * pool is too small and hides icons left over. Clicks are forwarded to the stored callbacks, and
 * GetPointOver hit-tests a screen point against the row and its icons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIBattleBuffGrid : MonoBehaviour
{
    public delegate void OnClickBuff_Delegate(UIBattleBuffIcon _icon);
    public delegate void OnClickAttack_Delegate(GameObject _go);
    public delegate void OnClickMove_Delegate(GameObject _go);

    Transform m_grid = null;

    /// <summary>
    /// Hidden template that is cloned for each new buff icon.
    /// </summary>
    GameObject m_buff_Org = null;
    public GameObject m_Attack_Root = null;
    public GameObject m_Move_Root = null;

    GameObject m_Attack_Able = null;
    GameObject m_Move_Able = null;

    /// <summary>
    /// Icon pool; index i shows the i-th BuffData from the last UpdateUI call. The pool only grows.
    /// </summary>
    List<UIBattleBuffIcon> m_buffs = new List<UIBattleBuffIcon>();

    OnClickBuff_Delegate m_OnClickBuff_Event = null;
    OnClickAttack_Delegate m_OnClickAttack_Event = null;
    OnClickMove_Delegate m_OnClickMove_Event = null;

    bool m_inited = false;

    //초기화
    public void InitOnce(OnClickBuff_Delegate _OnClickBuff_Event, OnClickAttack_Delegate _OnClickAttack_Event, OnClickMove_Delegate _OnClickMove_Event)
    {
        // Prevents the button listeners from being added twice.
        if (m_inited)
            return;

        m_OnClickBuff_Event = _OnClickBuff_Event;
        m_OnClickAttack_Event = _OnClickAttack_Event;
        m_OnClickMove_Event = _OnClickMove_Event;

        m_grid = transform.Find("IconGrid");
        m_buff_Org = transform.Find("IconGrid/Buff01").gameObject;
        m_buff_Org.SetActive(false);

        m_Attack_Able = transform.Find("IconGrid/Attack/Able").gameObject;
        m_Move_Able = transform.Find("IconGrid/Move/Able").gameObject;

        m_Attack_Root = transform.FindChild<Transform>("IconGrid/Attack").gameObject;
        // The lambda reads m_Attack_Root at click time, so the callback receives whatever the
        // field holds then.
        transform.FindChild<UISoulzButton>("IconGrid/Attack/btn_Area").onClick.AddListener(() => { OnClick_Attack(m_Attack_Root); });
        m_Move_Root = transform.FindChild<Transform>("IconGrid/Move").gameObject;
        transform.FindChild<UISoulzButton>("IconGrid/Move/btn_Area").onClick.AddListener(() => { OnClick_Move(m_Move_Root); });

        m_inited = true;
    }

    public bool GetPointOver(Vector2 _point)
    {
        // Screen points are tested against the camera that renders the UI, so the rect test uses
        // the same space the row is drawn in.
        Camera camera_for_screenpoint = SoulzMain.Instance.GetUICamera();

        if (RectTransformUtility.RectangleContainsScreenPoint(gameObject.GetRectTransform(), _point, camera_for_screenpoint))
        {
            return true;
        }

        // After the row's own rect, each pooled icon's rect is checked, and the first hit returns
        // true.
        foreach (UIBattleBuffIcon item in m_buffs)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(item.GetRectTransform(), _point, camera_for_screenpoint))
            {
                return true;
            }
        }

        return false;
    }

    //버프 ID를 업데이트 시킴
    public void UpdateUI(bool _can_attack, bool _can_move, List<BuffData> _newDataList)
    {
        //공격/이동가능 업데이트
        m_Attack_Able.SetActive(_can_attack);
        m_Move_Able.SetActive(_can_move);

        //ListData -> UIData 체크
        for (int i = 0; i < _newDataList.Count; ++i)
        {
            UIBattleBuffIcon buff_icon = null;

            //리스트가 이미 만들어져 있으면 켜주기.
            if (i < m_buffs.Count)
            {
                buff_icon = m_buffs[i];
            }
            //리스트가 Count보다 많으면 새로 만들어 추가.
            else
            {
                // New icons are placed after the move entry, in order, so buffs follow the attack
                // and move entries. For example, with 2 icons pooled and the move entry at sibling
                // 3, the third icon goes to sibling 6.
                int cnt = m_buffs.Count;

                // The template is inactive, so the clone stays hidden until SetActive below.
                GameObject buff_go = GameObject.Instantiate(m_buff_Org);
                buff_go.transform.SetParent(this.m_grid, false);
                buff_go.transform.SetSiblingIndex(m_Move_Root.transform.GetSiblingIndex() + 1 + cnt);

                // The component is added at runtime; SetID runs its InitOnce on first use.
                buff_icon = buff_go.AddComponent<UIBattleBuffIcon>();
                m_buffs.Add(buff_icon);
            }

            buff_icon.gameObject.SetActive(true);
            // Rebinds the icon to the new data even if it was already showing an older buff at
            // this index.
            buff_icon.SetID(_newDataList[i], i, OnClick_Buff);
        }

        // Leftover icons are hidden, not destroyed. For example, with 5 pooled icons and 2 buffs,
        // icons 2 to 4 are deactivated and kept for reuse.
        if (_newDataList.Count < m_buffs.Count)
        {
            for (int i = _newDataList.Count; i < m_buffs.Count; ++i)
            {
                m_buffs[i].gameObject.SetActive(false);
            }
        }
    }

    void OnClick_Buff(UIBattleBuffIcon _icon)
    {
        if (m_OnClickBuff_Event != null)
            m_OnClickBuff_Event(_icon);
    }

    void OnClick_Attack(GameObject _go)
    {
        if (m_OnClickAttack_Event != null)
            m_OnClickAttack_Event(_go);
    }

    void OnClick_Move(GameObject _go)
    {
        if (m_OnClickMove_Event != null)
            m_OnClickMove_Event(_go);
    }

    public UIBattleBuffIcon GetIcon(int _index)
    {
        // Returns null for an index outside the pool and for a hidden icon that holds no current
        // buff.
        if (_index < 0 || m_buffs.Count <= _index)
        {
            return null;
        }

        if (m_buffs[_index].gameObject.activeSelf == false)
        {
            return null;
        }

        return this.m_buffs[_index];
    }
}

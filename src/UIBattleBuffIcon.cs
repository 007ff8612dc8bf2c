/*
 * Represents one buff icon in the battle row. SetID initialises it on first use, stores the buff,
 * its index and a click callback, and sets the sprite from the buff table. A click passes the icon
 * itself to that callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIBattleBuffIcon : MonoBehaviour
{
    //아이콘 이미지
    Image m_buffIcon;

    public BuffData m_buffData = null;
    public int m_index = -1;

    Action<UIBattleBuffIcon> m_clickAction = null;

    bool m_inited = false;

    public void InitOnce()
    {
        if (m_inited)
            return;

        m_buffIcon = transform.FindChild<Image>("icon");
        transform.FindChild<UISoulzButton>("btn_Area").onClick.AddListener(OnClick_Buff);

        m_inited = true;
    }

    public void SetID(BuffData _buffData, int _index, Action<UIBattleBuffIcon> _clickAction)
    {
        // Null data leaves the previous data, index, callback and sprite in place.
        if (_buffData == null)
            return;

        InitOnce();

        m_buffData = _buffData;
        m_index = _index;
        m_clickAction = _clickAction;

        var tbl = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(_buffData.buffTid);

        // Without a table row, the new data and callback are kept but the old sprite stays.
        if (tbl == null)
        {
            return;
        }

        m_buffIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Battle_Icon, tbl.Icon);
    }

    void OnClick_Buff()
    {
        if (m_clickAction != null)
            m_clickAction(this);
    }
}

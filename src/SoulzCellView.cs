/*
 * Relays the scroller's refresh to an assigned callback with this cell's object and data index;
 * nothing happens without one.
 */
using System;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class SoulzCellView : EnhancedScrollerCellView
{
    public Action<GameObject, int> m_RefreshCellViewEvent;

    public override void RefreshCellView()
    {
        if (m_RefreshCellViewEvent != null)
        {
            m_RefreshCellViewEvent(gameObject, dataIndex);
        }
    }
}

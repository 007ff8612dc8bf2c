/*
 * Builds a fixed row of BUNDLE_COUNT (5) item cells under this transform through the factory, only
 * once, so repeated InitOnce calls never grow m_Items past five.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using static Net;

public class UICell_ItemWindowGroup : MonoBehaviour {
    public const int BUNDLE_COUNT = 5;

    private bool is_inited = false;
    public List<UIItemBase_N> m_Items = new List<UIItemBase_N>();

    public void InitOnce () {
        if ( is_inited ) {
            return;
        }

        for ( var i = 0 ; i < BUNDLE_COUNT ; ++i ) {
            UIItemBase_N bundle = SoulzFactory.Instance.CreateUIItem_N( base.transform );
            m_Items.Add( bundle );
        }

        is_inited = true;
    }

}

/*
 * Pairs two item cells: InitOnce adds UIItemBase_N to the ItemCell0 and ItemCell1 children once,
 * replacing whatever the two public fields held.
 */
using UnityEngine;
using UnityEngine.UI;

using static Net;

public class UIInventoryItemBucket_N : MonoBehaviour {
    private bool is_inited = false;

    public UIItemBase_N m_Item_0;
    public UIItemBase_N m_Item_1;

    public void InitOnce () {
        if ( is_inited ) {
            return;
        }

        m_Item_0 = this.transform.Find( "ItemCell0" ).gameObject.AddComponent<UIItemBase_N>();
        m_Item_1 = this.transform.Find( "ItemCell1" ).gameObject.AddComponent<UIItemBase_N>();

        is_inited = true;
    }
}

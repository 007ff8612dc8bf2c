/*
 * Shows one item's details in a child info widget and runs a caller's callback when the popup
 * closes. ShowUIHelper ignores null item data and otherwise asks UIManager to open the popup with
 * the item and callback as params. ShowUI builds the widget once, stores both params and fills the
 * widget. HideUI runs the stored callback after the base hide.
 */
using UnityEngine;
using static Net;

public class UIPopUp_ItemSelect_ItemInfo : UIPanelBase
{
    #region member variabls
    [SerializeField]
    private ItemData m_ItemData;

    private UIInventoryItemInfo_N m_ItemInfo;

    private System.Action m_OnClose_Event;
    bool m_Inited;
    #endregion

    #region UIBase cycle
    public override void InitOnce()
    {
        if (m_Inited)
            return;

        var _Root = transform.FindChild<Transform>("UIItemInfoWindow_Root");
        // HideUISelf is handed to the widget as a callback, so the widget can close this popup.
        m_ItemInfo = SoulzFactory.Instance.CreateUIInventoryItemInfoSelect_N(_Root, HideUISelf, null);
        m_ItemInfo.gameObject.SetActive(false);

        m_Inited = true;
    }

    public static void ShowUIHelper( ItemData _item_data, System.Action _OnClose_Event )
    {
        if (_item_data == null)
            return;

        UIManager.Instance.ShowUI_N<UIPopUp_ItemSelect_ItemInfo>(_item_data, _OnClose_Event);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);

        // Index 0 must hold ItemData and index 1 the close callback; fewer than two params throws.
        m_ItemData = (ItemData)_params[0];
        m_OnClose_Event = (System.Action)_params[1];

        UpdateUI();
    }

    void UpdateUI()
    {
        m_ItemInfo.gameObject.SetActive(true);

        m_ItemInfo.SetData(m_ItemData);
    }

    public override void HideUI()
    {
        base.HideUI();
        if (m_OnClose_Event != null)
            m_OnClose_Event();
    }
    #endregion
}

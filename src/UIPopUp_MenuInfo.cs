/*
 * Shows one localized text as a tooltip at a given position, using one of four layouts: default,
 * left, top or bottom. InitOnce maps each layout to its outer text object and that object's child
 * Info_text. ShowUI turns on only the chosen layout's object, sets both of its texts from the same
 * text id and turns the other layouts off. HideUI blanks every text component before the base
 * hide. Update closes the popup on the next pointer press.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UIPopUp_MenuInfo : UIPopupBase
{
    public enum eInfoType
    {
        Default = 0,
        Left,
        Top,
        Bottom,
    }
    private eInfoType m_info_type = eInfoType.Default;

	private UITextLocalize m_info_text;
	private UITextLocalize m_info_text_size;

    /// <summary>
    /// Holds one layout's outer text, whose GameObject is switched on and off, and its child
    /// Info_text; both get the same text id.
    /// </summary>
    private class TEXT_SIZE_INFO
    {
        public UITextLocalize text_size;
        public UITextLocalize text_info;
    }
    private Dictionary<eInfoType, TEXT_SIZE_INFO> m_info_dic = new Dictionary<eInfoType, TEXT_SIZE_INFO>();

    bool isInited = false;
    #region UIBase cycle
    public override void InitOnce()
    {
        if (isInited) return;

        TEXT_SIZE_INFO textPair = null;
        textPair = new TEXT_SIZE_INFO();
        textPair.text_size = transform.FindChild<UITextLocalize>("TextSize");
        textPair.text_info = transform.FindChild<UITextLocalize>("TextSize/Info_text");
        // Dictionary.Add throws on a duplicate key, so the isInited guard keeps a second call from
        // reaching here.
        m_info_dic.Add(eInfoType.Default, textPair);

        textPair = new TEXT_SIZE_INFO();
        textPair.text_size = transform.FindChild<UITextLocalize>("TextSize_Left");
        textPair.text_info = transform.FindChild<UITextLocalize>("TextSize_Left/Info_text");
        m_info_dic.Add(eInfoType.Left, textPair);

        textPair = new TEXT_SIZE_INFO();
        textPair.text_size = transform.FindChild<UITextLocalize>("TextSize_Top");
        textPair.text_info = transform.FindChild<UITextLocalize>("TextSize_Top/Info_text");
        m_info_dic.Add(eInfoType.Top, textPair);

        textPair = new TEXT_SIZE_INFO();
        textPair.text_size = transform.FindChild<UITextLocalize>("TextSize_Bottom");
        textPair.text_info = transform.FindChild<UITextLocalize>("TextSize_Bottom/Info_text");
        m_info_dic.Add(eInfoType.Bottom, textPair);

        isInited = true;
    }

	public static void ShowUIHelper( eInfoType _infoType, int _txtID, Vector3 _position )
	{
		UIManager.Instance.ShowUI_N<UIPopUp_MenuInfo>( _infoType, _txtID, _position );
	}

	public override void ShowUI( params object[] _params )
	{
        InitOnce();

		// The base gets an empty array; this method reads the params itself.
		base.ShowUI(new object[0]);

        // Expects the layout at index 0, an int text id at 1 and a Vector3 at 2; other types throw
        // an InvalidCastException.
        m_info_type = (eInfoType)_params[0];
        int txtID = (int)_params[1];

		transform.position = (Vector3)_params[2];

        foreach (var pair in m_info_dic)
        {
             if (pair.Key == m_info_type)
            {
                pair.Value.text_size.gameObject.SetActive(true);
                pair.Value.text_size.SetTextLocalize(txtID);
                pair.Value.text_info.SetTextLocalize(txtID);
            }
            else
            {
                // Only the outer object is turned off; its child Info_text is hidden along with
                // it.
                pair.Value.text_size.gameObject.SetActive(false);
            }
        }
     

	}

	public override void HideUI()
	{
        var textPairs = m_info_dic.Values.ToList();

        foreach (var textpair in textPairs)
        {
            // The text components are null-checked, so blanking skips any text that has none.
            if (textpair.text_size.txtComponent != null)
            {
                textpair.text_size.txtComponent.text = string.Empty;
            }
            if (textpair.text_info.txtComponent != null)
            {
                textpair.text_info.txtComponent.text = string.Empty;
            }
        }
        base.HideUI();
    }

    void Update()
    {
        // Any press that Util.GetPointDown reports closes the tooltip, wherever it lands.
        if (Util.GetPointDown())
        {
            UIManager.Instance.HideUI_N<UIPopUp_MenuInfo>();
        }
    }
    #endregion

}

/*
 * Shows a block of help text, and every frame copies the text's preferred height into the
 * LayoutElement's minimum height, so the parent layout grows or shrinks to fit the current string.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICell_HelpDetailText : MonoBehaviour
{
    LayoutElement m_layout;
    Text m_detailText;

    private bool m_inited = false;

    public void InitOnce()
    {

        if (m_inited)
            return;


        m_layout = GetComponent<LayoutElement>();
        m_detailText = transform.FindChild<Text>("Detail_text");
        m_inited = true;
    }

    public void SetData(string _str)
    {
        InitOnce();

        m_detailText.text = _str;
    }

    void Update()
    {
        // Both references stay null until InitOnce runs through SetData, so Update does nothing
        // before then.
        if (m_detailText != null && m_layout != null)
        {
            if(m_layout.minHeight != m_detailText.preferredHeight)
            {
                m_layout.minHeight = m_detailText.preferredHeight;
            }
        }


    }
}

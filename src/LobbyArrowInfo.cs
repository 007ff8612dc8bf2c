/*
 * Wraps the scene objects of one lobby arrow indicator, built through Create: an arrow root plus
 * an optional count text and an optional locked icon. ShowArrow decides visibility from the locked
 * icon's own active state, so a caller changing the lock should do that first and then call
 * ShowArrow.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyArrowInfo
{
    eLobbyArrowID m_arrowID;
    GameObject m_arrowRoot;
    Text m_arrowCount;
    GameObject m_lockedIcon;

    public static LobbyArrowInfo Create(eLobbyArrowID _arrow_id, GameObject _arrow_root, Text _arrow_count = null, GameObject _locked_icon = null)
    {
        LobbyArrowInfo newItem = new LobbyArrowInfo();

        newItem.m_arrowID = _arrow_id;
        newItem.m_arrowRoot = _arrow_root;
        newItem.m_lockedIcon = _locked_icon;
        newItem.m_arrowCount = _arrow_count;

        return newItem;
    }

    public eLobbyArrowID ArrowID
    {
        get
        {
            return m_arrowID;
        }
    }

    public void ShowArrow(int _count)
    {
        // An active locked icon wins over any count: the arrow is hidden and the text is left
        // untouched.
        if (m_lockedIcon != null && m_lockedIcon.activeSelf)
        {
            if (m_arrowRoot != null)
                m_arrowRoot.SetActive(false);
        }
        else
        {
            if (m_arrowRoot != null)
                m_arrowRoot.SetActive(true);

            if (m_arrowCount != null)
            {
                // A count of zero or below shows the arrow with blank text instead of a number.
                if (_count <= 0)
                    m_arrowCount.text = string.Empty;
                else
                    m_arrowCount.text = _count.ToString();
            }
        }
    }

    public void HideArrow()
    {
        if (m_arrowRoot != null)
            m_arrowRoot.SetActive(false);
    }

    public bool IsNullArrowRoot()
    {
        return m_arrowRoot == null;
    }

}

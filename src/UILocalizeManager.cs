/*
 * Keeps one lazily created instance that tracks registered text and image localize components in
 * two lists, and re-applies localization to them through a coroutine. The coroutine handles every
 * text entry first, then every image entry, skipping null entries and those whose GameObject is
 * inactive in the hierarchy. It spreads the work over frames by yielding whenever a 0.1 second
 * budget runs out. Add does not check for duplicates, and Remove drops only the first match.
 */
using System.Collections.Generic;
using TBL;
using UnityEngine.Serialization;

public class UILocalizeManager
{
    // 유일 객체
    static UILocalizeManager s_Instance;
    public static UILocalizeManager Instance
    {
        get
        {
            // Created on first access, so no setup call is needed before the first Add.
            if (s_Instance == null) s_Instance = new UILocalizeManager();
            return s_Instance;
        }
    }

    List<UITextLocalize> m_activeTextList = new List<UITextLocalize>();
    List<UIImageLocalize> m_activeImageList = new List<UIImageLocalize>();

    public void Add(UITextLocalize _comp)
    {
        m_activeTextList.Add(_comp);
    }

    public void Remove(UITextLocalize _comp)
    {
        m_activeTextList.Remove(_comp);
    }

    public void Add(UIImageLocalize _comp)
    {
        m_activeImageList.Add(_comp);
    }
    public void Remove(UIImageLocalize _comp)
    {
        m_activeImageList.Remove(_comp);
    }

    public System.Collections.IEnumerator coResetLocalizeAll(System.Action _endAction)
    {
        // A tick is 100 ns, so 1,000,000 ticks give this frame a budget of 0.1 seconds.
        var looptime = System.DateTime.UtcNow.Ticks + 1000000;
        for (int i = 0; i < m_activeTextList.Count; i ++)
        {
            // Unity reports a destroyed component as null, so destroyed entries that were never
            // removed are skipped.
            if (m_activeTextList[i] != null && m_activeTextList[i].gameObject.activeInHierarchy)
            {
                m_activeTextList[i].ResetTextLocalize();
            }
            // 한 프레임 당 0,1초이상이 걸릴 경우 다음 프레임에 다시 수행
            if(System.DateTime.UtcNow.Ticks >= looptime)
            {
                // The new deadline is taken before the yield, so the wait until the next frame
                // counts against the next budget.
                looptime = System.DateTime.UtcNow.Ticks + 1000000;
                yield return null;
            }
        }
        for (int i = 0; i < m_activeImageList.Count; i++)
        {
            if (m_activeImageList[i] != null && m_activeImageList[i].gameObject.activeInHierarchy)
            {
                m_activeImageList[i].ResetImageLocalize();
            }
            // 한 프레임 당 0,1초이상이 걸릴 경우 다음 프레임에 다시 수행
            if (System.DateTime.UtcNow.Ticks >= looptime)
            {
                looptime = System.DateTime.UtcNow.Ticks + 1000000;
                yield return null;
            }
        }
        // Runs only after both lists have been fully processed.
        if (_endAction != null)
        {
            _endAction();
        }
        yield return null;
    }
}

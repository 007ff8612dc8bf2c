/// <summary>
/// A singleton list of UISoulzText components, made on first use. Callers add and remove components
/// themselves. coResetTextFontAll goes through the list and calls ResetTextFont on each non-null,
/// active component. It yields a frame about every 0.1 seconds of real time (1,000,000 ticks), so
/// the work spreads over several frames, and then calls the end action.
/// </summary>
public class UITextFontManager{
    #region instance
    private static UITextFontManager s_Instance;
    public static UITextFontManager Instance{
        get{
            if(s_Instance==null){
                s_Instance = new UITextFontManager();
            }
            return s_Instance;
        }
    }

    public UITextFontManager() {
    }
    #endregion

    #region member

    private System.Collections.Generic.List<UISoulzText> m_activeList = new System.Collections.Generic.List<UISoulzText>();
    #endregion

    // このcomponentをリストに登録して管理
    public void Add(UISoulzText _comp){
        m_activeList.Add(_comp);
    }
    public void Remove(UISoulzText _comp){
        m_activeList.Remove(_comp);
    }


    /// <summary>
    /// 全部Reset
    /// </summary>
    public System.Collections.IEnumerator coResetTextFontAll
    (
        System.Action _endAction
    ){
        // If there is no AssetBundleManager, the coroutine ends without calling _endAction.
        if(AssetBundleManager.Instance == null){
            yield break;
        }

        // リストを回してTextfontを再セットする
        var provisionTime = System.DateTime.UtcNow.Ticks + 1000000;
        // Count is read again on each pass, so components added while the loop is yielding are
        // also handled.
        for(int i = 0; i < m_activeList.Count; ++i){
            if(m_activeList[i] != null && m_activeList[i].gameObject.activeInHierarchy){
                m_activeList[i].ResetTextFont();
            }
            if(System.DateTime.UtcNow.Ticks >= provisionTime){
                provisionTime = System.DateTime.UtcNow.Ticks + (1000000);
                yield return null;
            }
        }
        if(_endAction != null){
            _endAction();
        }

        yield return null;

    }

}

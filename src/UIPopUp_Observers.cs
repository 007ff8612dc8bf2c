/*
 * Lists a battle's observers and labels whether they watch the local user's team or the other
 * team. ShowUI ignores calls that do not pass exactly two params. _ShowUI writes the observer
 * string into both texts and picks the label by comparing the team with the local user's team from
 * BattlenetController. HideUI clears both texts, and Update closes the popup on a pointer press.
 */
using UnityEngine;

public class UIPopUp_Observers : UIPopupBase 
{
    #region member variables
    bool m_inited = false;
    UnityEngine.UI.Text m_TextSize;

    UnityEngine.UI.Text m_TextSize_Info_text;

    Transform m_MyObservers_text;
    Transform m_OtherObservers_text;
    #endregion

	#region UIBase cycle

    public override void InitOnce()
    {
        if (m_inited) return;

        m_TextSize = transform.FindChild<UnityEngine.UI.Text>("TextSize");

        m_TextSize_Info_text = transform.FindChild<UnityEngine.UI.Text>("TextSize/Info_text");
        m_MyObservers_text = transform.FindChild<Transform>("TextSize/MyObservers_text");
        m_OtherObservers_text = transform.FindChild<Transform>("TextSize/OtherObservers_text");

        m_inited = true;
    }

    public override void ShowUI(params object[] _params)
    {
        // With any other param count the popup is not shown and InitOnce does not run.
        if (_params.Length != 2)
           return;
        
        _ShowUI((int)_params[0], (string)_params[1]);
    }
    
    public void _ShowUI(int team, string observer_list)
    {
        InitOnce();

        // The base is called with no params, since this method has already unpacked them.
        base.ShowUI();

        m_TextSize.text = observer_list;
        m_TextSize_Info_text.text = observer_list;

        var battleController = BattlenetController.Instance;
        // For example, team 1 with a local user on team 1 shows MyObservers; any other team value
        // shows OtherObservers.
        if (battleController.m_myUser.Team == team)
        {
            m_MyObservers_text.gameObject.SetActive(true);
            m_OtherObservers_text.gameObject.SetActive(false);

        }
        else
        {
            m_MyObservers_text.gameObject.SetActive(false);
            m_OtherObservers_text.gameObject.SetActive(true);
        }
    }

    public override void HideUI()
    {     
        m_TextSize.text = string.Empty;
        m_TextSize_Info_text.text = string.Empty;

        base.HideUI();
    }

    #region Unity callbacks
    void Update()
    {
        if (Util.GetPointDown())
        {
            // The cast to UIBase picks the HideUI_N overload that takes this instance rather than
            // a type argument.
            UIManager.Instance.HideUI_N((UIBase)this);
        }
    }
    #endregion
    #endregion

}

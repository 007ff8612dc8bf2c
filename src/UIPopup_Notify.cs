/*
 * Shows a short message that dismisses itself. ShowUIHelper creates a new instance under the popup
 * root, SetData fills the text and starts the tweens, and an Invoke destroys the object once the
 * tween duration has passed. Null is returned, and nothing is shown, when the popup root or the
 * created instance is missing.
 */
using UnityEngine;

using UnityEngine.UI; // Required when using UI elements.
using UnityEngine.Events; // Required for UnityEvent



public class UIPopup_Notify : UnityEngine.MonoBehaviour
{
    public UITweenActivator m_tweenActivator;

    Text m_questionText;

    bool m_inited = false;
    public void InitOnce()
    {
        if (m_inited) return;

        m_questionText = SoulzUnityExtention.FindChild<Text>(this.transform, "root/Question_text");
        m_questionText.text = string.Empty;
        // The tween component is added here rather than looked up, so any value already in the
        // public field is replaced.
        m_tweenActivator = this.gameObject.AddComponent<UITweenActivator>();
        m_tweenActivator.ResetToBeginningAll();



        m_inited = true;
    }

    public static UIPopup_Notify ShowUIHelper(string _content)
    {
        Transform popup_root = UIManager.Instance.GetUIRootPopup();
        if (popup_root == null)
            return null;

        var ui = SoulzFactory.Instance.CreateUIPopup_Notify(popup_root);
        if (ui == null)
            return null;

        // Passing false keeps the prefab's local position, rotation and scale under the new
        // parent.
        ui.transform.SetParent(popup_root, false);

        ui.SetData(_content);
        return ui;
    }

    void SetData( string _content )
    {
        InitOnce();

        this.gameObject.SetActive(true);

        UIBase.ChangeBlurBg(SoulzUnityExtention.FindChild<Transform>(this.transform, "root"));
        

        m_tweenActivator.ResetToBeginningAll();
        m_tweenActivator.PlayForwardAll();

        // Cancelling first stops an earlier scheduled HideUI from ending this display early.
        CancelInvoke();
        Invoke("HideUI", m_tweenActivator.GetDuration());

        m_questionText.text = _content;
    }

    public void HideUI()
    {
        this.gameObject.SetActive(false);

        // The object is destroyed, so each message needs a new instance from ShowUIHelper.
        Destroy(this.gameObject);
    }

}

/*
 * Confirmation dialog. ShowUI stores a callback, activates the dialog and sets its text. The OK
 * and Cancel handlers start a coroutine that waits 0.5 seconds, deactivates the dialog and then
 * calls OnOK or OnCancel. Those pass OKPress (0) or CancelPress (1) to the stored callback, if one
 * was given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIComfirm : SingletonDestroy<UIComfirm>
{
    public const int OKPress = 0;
    public const int CancelPress = 1;

    public void OnMessageBoxOK()
    {
        FadeOutUI( new Util.Delegate(OnOK));
    }

    public void OnMessageBoxCancel()
    {
        FadeOutUI(new Util.Delegate(OnCancel));
    }

    void OnOK()
    {
        if( msgDelegate != null  )
        {
            msgDelegate( OKPress );
        }
    }

    void OnCancel()
    {
        if( msgDelegate != null  )
        {
            msgDelegate( CancelPress );
        }
    }

    /// <summary>
    /// Holds only one callback at a time; each ShowUI replaces it, even with null.
    /// </summary>
    private Util.DelegateInt1 msgDelegate;
    public void ShowUI(string str, Util.DelegateInt1 dg = null)
    {
        msgDelegate = dg;
        FadeInUI();

        // The dialog needs a direct child named "Text" with a Text component.
        transform.Find("Text").GetComponent<Text>().text = str;
    }

    public void FadeInUI()
    {
        gameObject.SetActive(true);
    }

    public void FadeOutUI(Util.Delegate dele = null)
    {
        Util.StartSafeCoroutine( this, this.realFadeOutUI( dele ) );
    }

    IEnumerator realFadeOutUI( Util.Delegate dele = null  )
    {
        yield return new WaitForSeconds(0.5f);
        // Deactivation happens before the callback, so a callback that calls ShowUI reopens the
        // dialog rather than having it closed afterward.
        gameObject.SetActive(false);

        if (dele != null )
        {
            dele();
        }
    }
}

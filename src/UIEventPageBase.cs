/*
 * Base for event tab pages: ShowUI runs InitOnce before activating, and HideUI only deactivates.
 */
using UnityEngine;

public class UIEventPageBase : MonoBehaviour {
    public virtual void InitOnce() { }
    public virtual void ShowUI() {
        InitOnce();

        gameObject.SetActive( true );
    }
    public virtual void HideUI() {
        gameObject.SetActive( false );
    }
}

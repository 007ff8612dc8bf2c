/*
 * Base for clan panel pages: ShowUI runs InitOnce and then activates the object, and HideUI
 * deactivates it.
 */
using UnityEngine;
using TBL;

public class UIClanPageBase : MonoBehaviour
{
   
    public virtual void InitOnce()
    {
       
    }
    public virtual void ShowUI()
    {
        InitOnce();
        gameObject.SetActive(true);
    }
    public virtual void HideUI()
    {     
        gameObject.SetActive(false);
    }
	
    public virtual void UpdateClanInfo()
    {

    }
}

/*
 * Keeps a UISoulzText showing the table string for txtID: it registers with UILocalizeManager for
 * its lifetime and rewrites the text on enable and start.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISoulzText))]
public class UITextLocalize : MonoBehaviour
{
    public UISoulzText		txtComponent = null;
	public int				txtID = 0;

	private void Awake()
	{
		UILocalizeManager.Instance.Add(this);
	}

	private void OnDestroy()
	{
		UILocalizeManager.Instance.Remove(this);
	}
	
	void OnEnable () {
		ResetTextLocalize();
	}

	// Use this for initialization
	void Start () {
		ResetTextLocalize();
	}
	
	public void ResetTextLocalize()
	{
		SetTextLocalize (txtID);
	}

	/// <summary>
	/// Stores the id first so later ResetTextLocalize calls reuse it.
	/// </summary>
	public void SetTextLocalize(int _txtID)
	{
		txtID = _txtID;
		GetTextComp ().text = TableUtil.GetString (txtID);
	}

	public UISoulzText GetTextComp()
	{
		if(txtComponent == null)
		{
			txtComponent = gameObject.GetComponent<UISoulzText>();
		}

		if(txtComponent == null)
			return null;

		return txtComponent;
	}
}

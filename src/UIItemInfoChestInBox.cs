/*
 * Popup listing the contents of a usable box. ShowUI activates it, initializes once, destroys the
 * previous award icons and creates one per filled box slot from the use-item table. Its close
 * button only hides it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using static Net;

public class UIItemInfoChestInBox : MonoBehaviour
{
	int m_tid = -1;

	Transform m_itemRoot;

	List<UIAwardItem_N> m_uiItems = new List<UIAwardItem_N>();

	[System.NonSerialized]
	protected bool is_inited = false;
	public virtual void InitOnce()
	{
		if (is_inited)
		{
			return;
		}
		m_itemRoot = transform.Find("Grid");
		transform.FindChild<UISoulzButton>("bg/Close_button/btnClose").onClick.AddListener(OnClick_Close);
		is_inited = true;
	}

	public void ShowUI(int _tid)
	{
		gameObject.SetActive(true);
		InitOnce();

		m_tid = _tid;
		m_uiItems.ClearAndDestroy();

		TBL.DataTable.UseItem use = TBL.DataTable.UseItemManager.GetData(_tid);
		if(use != null)
		{
			// Slots 1 to 7 are read, and a slot is shown only when both its tid and count are
			// positive; probValue is not used. A tid with no use-item row leaves the grid empty.
			for (int i = 1; i <= 7; ++i)
			{ 
				int inBoxitemTid, inBoxCount, probValue;
				use.GetInBox(i, out inBoxitemTid, out inBoxCount, out probValue);
				if (inBoxitemTid > 0 && inBoxCount > 0)
				{
					UIAwardItem_N item = SoulzFactory.Instance.CreateUIAwardItem_N(m_itemRoot, inBoxitemTid);
					item.SetData(inBoxitemTid, null);
					item.SetCount(inBoxCount);
					m_uiItems.Add(item);
				}
			}
		}
	}

	void OnClick_Close()
	{
		gameObject.SetActive(false);
	}
}

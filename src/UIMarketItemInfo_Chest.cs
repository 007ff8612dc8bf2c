/*
 * Market info panel for boxes that adds a text list of contents below the base market fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMarketItemInfo_Chest : UIMarketItemInfo_N
{
	Text m_itemList;
	public override void InitOnce()
	{
		if (is_inited)
		{
			return;
		}
		base.InitOnce();

		m_itemList = transform.FindChild<Text>("NameClass/InBox/Item");
	}

	public override void SetUI()
	{
		base.SetUI();

		string itemListStr = string.Empty;

		TBL.DataTable.UseItem use = TBL.DataTable.UseItemManager.GetData(m_tid);
		if (use != null)
		{
			// Reads slots 1 to 6 and appends one line per slot with positive tid and count: the
			// item name, then X and the count, e.g. X3 for a count of 3.
			for (int i = 1; i <= 6; ++i)
			{
				int inBoxitemTid, inBoxCount, probValue;
				use.GetInBox(i, out inBoxitemTid, out inBoxCount, out probValue);
				if (inBoxitemTid > 0 && inBoxCount > 0)
				{
					itemListStr += TBL.StringTable.SkillAndItemManager.GetData(inBoxitemTid).Name;
					itemListStr += "X" + inBoxCount;
					itemListStr += "\n";
				}
			}
		}
		m_itemList.text = itemListStr;
	}
}

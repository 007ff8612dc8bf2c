
public partial class Net 
{
	/// <summary>
	/// Comparison for List.Sort that puts higher table Grade first; e.g. grades 5 and 3 return -1,
	/// so the grade-5 item sorts ahead, and equal grades return 0.
	/// </summary>
	public static int Sorter_Item(ItemData a, ItemData b) {
        var item_a = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(a.tid);
		var item_b = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(b.tid);
        
		int rarity_a = item_a.Grade;
		int rarity_b = item_b.Grade;
		if (rarity_a < rarity_b)
			return 1;
		if (rarity_a > rarity_b)
			return -1;
		
		return 0;
	}
}

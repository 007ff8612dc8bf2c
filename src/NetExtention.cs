using System.Collections.Generic;

public static class NetExtention
{
	// The rank list comes as one JSON string holding the array of rank rows.
	public static List<Net.RankData> ToRankList(this string _rank_list, Net.RankName _rank_name)
	{
		if (string.IsNullOrEmpty(_rank_list))
		{
			return new List<Net.RankData>();
		}

		List<Net.RankData> list = SoulzJson.FromJson<List<Net.RankData>>(_rank_list);
		return list != null ? list : new List<Net.RankData>();
	}
}

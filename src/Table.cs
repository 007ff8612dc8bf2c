/*
 * Gives typed lookups of rows by int id for three data tables. Each static Rows instance sends
 * GetData and its indexer to the static members of Container, closed over the same manager and row
 * types. Because of that, every Rows of one type pair reads the same shared rows.
 */
namespace TBL
{
	public static class Table
	{
		public class Rows<T, T_TBL>
			where T : class, new()
			where T_TBL : class, ITBL<int>, new()
		{
			public T_TBL GetData(int _id)
			{
				return Container<T, T_TBL, int>.GetData(_id);
			}

			public T_TBL this[int _id]
			{
				get { return Container<T, T_TBL, int>.map[_id]; }
			}
		}

		public static readonly Rows<DataTable.CardManager, DataTable.Card> cardList = new Rows<DataTable.CardManager, DataTable.Card>();
		public static readonly Rows<DataTable.HeroGradeManager, DataTable.HeroGrade> heroGradeList = new Rows<DataTable.HeroGradeManager, DataTable.HeroGrade>();
		public static readonly Rows<DataTable.InitDataManager, DataTable.InitData> initData = new Rows<DataTable.InitDataManager, DataTable.InitData>();
	}
}

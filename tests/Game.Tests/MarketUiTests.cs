using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The logic inside the deck editor's and the hero list's panels, on a bare panel whose children are the parts
	// the logic reads (the prefabs are never written).
	public class MarketUiTests
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		static void Set(object target, string field, object value) { target.GetType().GetField(field, Any).SetValue(target, value); }
		static object Get(object target, string field) { return target.GetType().GetField(field, Any).GetValue(target); }

		[Fact]
		public void TheDeckEditorsCollectionRowsUseThePrefabOfTheirCategory()
		{
			// InitOnce lists the collection prefabs Hero, Magic, Unit (indexes 0..2): each tab's rows take its own.
			var editor = new GameObject("editor").AddComponent<UIDeckEditorN>();
			MethodInfo prefabType = typeof(UIDeckEditorN).GetMethod("GetCardPrefabType", Any);
			foreach (var (category, index) in new[] { (CardCategory.Hero, 0), (CardCategory.Magic, 1), (CardCategory.Unit, 2) })
			{
				Set(editor, "m_cardFilter", category);
				Assert.Equal(index, (int)prefabType.Invoke(editor, new object[] { 0 }));
			}
		}

		[Fact]
		public void TheHeroCollectionsAllTabListsTheHeroesNotYetOwned()
		{
			var rows = new Dictionary<Type, object[]> {
				{ typeof(TBL.DataTable.Card), new object[] {
					new TBL.DataTable.Card { ID = 101, HeroCategory = 1 }, new TBL.DataTable.Card { ID = 102, HeroCategory = 2 },
					new TBL.DataTable.Card { ID = 103, HeroCategory = 3 } } } };
			using (var world = World.Start(rows))
			{
				world.LoginWith("collector", u => world.Servers.Lobby.GiveCard(u, 101));

				var go = new GameObject("herolist");
				go.SetActive(false);
				var list = go.AddComponent<UIPopUp_HeroList>();
				Set(list, "m_GridType", UIPopUp_HeroList.eGridType.HeroCollectionList);
				Set(list, "m_scroller", go.AddComponent<SoulzScrollerController>());
				Set(list, "m_unionSelector", go.AddComponent<UIPart_HeroUnionSelector>());
				Set(list, "m_TitleTopPanel", go.AddComponent<UITitleTop_Panel>());

				Func<eUnion, int[]> shown = union =>
				{
					list.ChangeUnionTab(union);
					return ((System.Collections.IEnumerable)Get(list, "m_scrollDataList")).Cast<HeroCardDataWrapper>().Select(w => w.tid).ToArray();
				};
				// The owned hero first, then the unowned ones: every faction's on the All tab, the tab's own otherwise.
				int[] all = shown(eUnion.All);
				Assert.Equal(101, all[0]);
				Assert.Equal(new[] { 102, 103 }, all.Skip(1).OrderBy(t => t));
				Assert.Equal(new[] { 102 }, shown(eUnion.Eastern));
				Assert.Equal(new[] { 101 }, shown(eUnion.Western));
			}
		}
	}
}

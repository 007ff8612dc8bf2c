// The start's data tables: writes every table file that InitTable loads (Resources/ScriptTable/<name>.bytes) in the
// binary layout that TBL.Container and each table's Loader read: an Int32 header, then each manager's rows in the
// Loader's order (an Int32 row count, then each row's public fields in declaration order: int, float, double as
// themselves, a string as an Int32 character count and its characters, a list as an Int32 count and its elements).
// Every table is empty except the rows the start needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Host
{
	public static class TableData
	{
		// The language the start reads its strings in (LanguageTable row "English", the fallback of InitTable).
		public const string ClientID = "en";

		// Each file InitTable loads, with its managers in the order its Loader reads them.
		static readonly (string file, Type[] managers)[] s_Files =
		{
			("DataTable", new[] {
				typeof(TBL.DataTable.CardManager), typeof(TBL.DataTable.UnionsManager), typeof(TBL.DataTable.BuffManager),
				typeof(TBL.DataTable.DamageFactorManager), typeof(TBL.DataTable.SkillAndItemManager), typeof(TBL.DataTable.SoulItemManager),
				typeof(TBL.DataTable.SoulItemActiveManager), typeof(TBL.DataTable.MarketManager), typeof(TBL.DataTable.PriceManager),
				typeof(TBL.DataTable.UseItemManager), typeof(TBL.DataTable.UseItem_GachaManager), typeof(TBL.DataTable.InitDataManager),
				typeof(TBL.DataTable.HeroGradeManager), typeof(TBL.DataTable.BoxGradeManager), typeof(TBL.DataTable.GradeManager),
				typeof(TBL.DataTable.UserGradeManager), typeof(TBL.DataTable.StageManager), typeof(TBL.DataTable.QuestManager),
				typeof(TBL.DataTable.CashShopManager), typeof(TBL.DataTable.SpecialOfferManager), typeof(TBL.DataTable.LobbyBuffManager),
				typeof(TBL.DataTable.ActionManager), typeof(TBL.DataTable.EmotionManager), typeof(TBL.DataTable.PushManager),
				typeof(TBL.DataTable.FriendsManager), typeof(TBL.DataTable.MailBoxManager) }),
			("ClientTable", new[] {
				typeof(TBL.ClientTable.DefineManager), typeof(TBL.ClientTable.ClassDefineManager), typeof(TBL.ClientTable.SkillCategoryManager),
				typeof(TBL.ClientTable.DefineNotifyManager), typeof(TBL.ClientTable.MenuTitleManager), typeof(TBL.ClientTable.DefineArenaManager),
				typeof(TBL.ClientTable.MapFactorManager), typeof(TBL.ClientTable.LoadingPathManager), typeof(TBL.ClientTable.DefineEffectManager),
				typeof(TBL.ClientTable.DefineSoundManager), typeof(TBL.ClientTable.DefineNameManager), typeof(TBL.ClientTable.GoldEffectManager),
				typeof(TBL.ClientTable.StoneEffectManager), typeof(TBL.ClientTable.FlowDefineManager), typeof(TBL.ClientTable.DefineCardManager),
				typeof(TBL.ClientTable.DefineDurationManager), typeof(TBL.ClientTable.DefineAutoDeckManager), typeof(TBL.ClientTable.DefineEventSystemManager),
				typeof(TBL.ClientTable.DefineGuideSequenceManager), typeof(TBL.ClientTable.DefineTacticRecommendManager), typeof(TBL.ClientTable.DefineTacticTargetManager),
				typeof(TBL.ClientTable.DefineFieldUnitGuideManager), typeof(TBL.ClientTable.DefineGuideUnitSelectManager) }),
			("ChallengeTable", new[] {
				typeof(TBL.ChallengeTable.SingleCardManager), typeof(TBL.ChallengeTable.ChallengeManager),
				typeof(TBL.ChallengeTable.UnitPlacementManager), typeof(TBL.ChallengeTable.AIOrderManager) }),
			("ClanTable", new[] {
				typeof(TBL.ClanTable.ClanFactorManager), typeof(TBL.ClanTable.DonationListManager),
				typeof(TBL.ClanTable.DonationLimitManager), typeof(TBL.ClanTable.ClanCardExpManager) }),
			("MatchingTable", new[] { typeof(TBL.MatchingTable.BattleGradeManager), typeof(TBL.MatchingTable.MatchingFlowManager) }),
			("LanguageTable", new[] { typeof(TBL.LanguageTable.LanguageManager) }),
			("TextChecker", new[] {
				typeof(TBL.TextChecker.NamesManager), typeof(TBL.TextChecker.Chat_sendManager), typeof(TBL.TextChecker.Chat_GetManager) }),
			("GuideTable", new[] { typeof(TBL.GuideTable.GuideManager) }),
			("SkillGuideTable", new[] { typeof(TBL.SkillGuideTable.SkillGuideManager) }),
			("GeneralCard", new[] { typeof(TBL.GeneralCard.TacticGuideManager), typeof(TBL.GeneralCard.ClassGuideManager) }),
			("FXTable", new[] {
				typeof(TBL.FXTable.EffectManager), typeof(TBL.FXTable.CameraDirectionManager),
				typeof(TBL.FXTable.SkillManager), typeof(TBL.FXTable.CardManager) }),
			("RewardTable", new[] {
				typeof(TBL.RewardTable.ArenaManager), typeof(TBL.RewardTable.RankManager),
				typeof(TBL.RewardTable.RankResetManager), typeof(TBL.RewardTable.WinQuestManager) }),
			("SceneTable", new[] { typeof(TBL.SceneTable.DefaultResourcesManager) }),
			("EventTable", new[] { typeof(TBL.EventTable.LevelUpManager), typeof(TBL.EventTable.OpenManager), typeof(TBL.EventTable.Days28Manager) }),
			("ArenaTable", new[] { typeof(TBL.ArenaTable.ArenaOpenManager) }),
			("TutorialTable", new[] {
				typeof(TBL.TutorialTable.TutorialManager), typeof(TBL.TutorialTable.LobbyTriggerManager), typeof(TBL.TutorialTable.ChallengeTriggerManager),
				typeof(TBL.TutorialTable.TutorialStepManager), typeof(TBL.TutorialTable.TutorialStratDefineManager) }),
			("ResourceTable", new[] {
				typeof(TBL.ResourceTable.DefineManager), typeof(TBL.ResourceTable.UnitPrefabManager),
				typeof(TBL.ResourceTable.AnimatorManager), typeof(TBL.ResourceTable.TriggerTimeManager) }),
			("TermGoods", new[] { typeof(TBL.TermGoods.Days14PackManager) }),
			("UnionTable", new[] { typeof(TBL.UnionTable.UnionLevelingManager), typeof(TBL.UnionTable.UnionBuffManager) }),
			("StringTable_" + ClientID, new[] {
				typeof(TBL.StringTable.StringTableManager), typeof(TBL.StringTable.CardManager), typeof(TBL.StringTable.UnionsManager),
				typeof(TBL.StringTable.BuffManager), typeof(TBL.StringTable.SkillAndItemManager), typeof(TBL.StringTable.HeroTrainManager),
				typeof(TBL.StringTable.GradeManager), typeof(TBL.StringTable.UserGradeManager), typeof(TBL.StringTable.StageManager),
				typeof(TBL.StringTable.ChallengeManager), typeof(TBL.StringTable.QuestManager), typeof(TBL.StringTable.CashShopManager),
				typeof(TBL.StringTable.ClanManager), typeof(TBL.StringTable.PushManager), typeof(TBL.StringTable.FriendsManager),
				typeof(TBL.StringTable.MailBoxManager), typeof(TBL.StringTable.ImageLocalManager), typeof(TBL.StringTable.GuideManager),
				typeof(TBL.StringTable.SkillGuideManager), typeof(TBL.StringTable.TacticGuideManager) }),
			("ServerStringTable_" + ClientID, new[] {
				typeof(TBL.ServerStringTable.ServerMessageManager), typeof(TBL.ServerStringTable.BattleLogManager),
				typeof(TBL.ServerStringTable.HiveItemReasonManager) }),
		};

		// The rows the start needs, by row type.
		static Dictionary<Type, object[]> StartRows()
		{
			return new Dictionary<Type, object[]>
			{
				// InitTable falls back to the English row, which must be supported; its ClientID names the string tables.
				{ typeof(TBL.LanguageTable.Language), new object[] {
					new TBL.LanguageTable.Language { ID = "English", Support = 1, isoCode = ClientID, ClientID = ClientID, LanguageName = "English" } } },
				// One-row define tables that TableUtil reads as list[0] during the start (ID "1" as the scripts look
				// the Define row up); their values are left at zero/empty.
				{ typeof(TBL.ClientTable.DefineSound), new object[] { new TBL.ClientTable.DefineSound { ID = 1 } } },				// SoundManager's field initializer
				{ typeof(TBL.ClientTable.DefineEventSystem), new object[] { new TBL.ClientTable.DefineEventSystem { ID = "1" } } },	// SoulzMain.Awake
				{ typeof(TBL.ClientTable.DefineDuration), new object[] { new TBL.ClientTable.DefineDuration { ID = "1" } } },		// the splash (SoulzMain.coCheckSplashGooglePlayService)
				{ typeof(TBL.ClientTable.Define), new object[] { new TBL.ClientTable.Define { ID = "1" } } },						// UICheat_Button.InitOnce
				// The player's grade after login (TableUtil.GetPlayerGrade reads list[0] for grade 0).
				{ typeof(TBL.DataTable.UserGrade), new object[] { new TBL.DataTable.UserGrade { ID = 1, UserGradeNum = 1 } } },
			};
		}

		// Writes every table file into the folder (e.g. <run>/Resources/ScriptTable) and returns the files written.
		// Rows given by the caller replace the start's rows of their type.
		public static List<string> WriteAll(string folder, IDictionary<Type, object[]> extraRows = null)
		{
			Directory.CreateDirectory(folder);
			var rows = StartRows();
			if (extraRows != null)
				foreach (var kv in extraRows)
					rows[kv.Key] = kv.Value;
			var written = new List<string>();
			foreach (var (file, managers) in s_Files)
			{
				string path = Path.Combine(folder, file + ".bytes");
				using (var stream = File.Create(path))
				using (var writer = new BinaryWriter(stream, new UTF8Encoding(false)))
				{
					writer.Write(0);	// header (version), skipped by the loaders
					foreach (Type manager in managers)
					{
						Type rowType = RowType(manager);
						rows.TryGetValue(rowType, out object[] list);
						WriteRows(writer, rowType, list ?? new object[0]);
					}
				}
				written.Add(path);
			}
			return written;
		}

		// The row type of a manager: T_TBL of its TBL.Container<T, T_TBL, T_ID_TYPE> base.
		static Type RowType(Type manager)
		{
			for (Type t = manager; t != null; t = t.BaseType)
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(TBL.Container<,,>))
					return t.GetGenericArguments()[1];
			throw new ArgumentException(manager + " is not a table manager");
		}

		// The writing twin of Container.Load / LoadTBL / ReadData.
		static void WriteRows(BinaryWriter writer, Type rowType, object[] rows)
		{
			writer.Write(rows.Length);
			foreach (object row in rows)
			{
				foreach (FieldInfo field in rowType.GetFields())
				{
					Type type = field.FieldType;
					object value = field.GetValue(row);
					if (type.GetGenericArguments().Length > 0)
					{
						Type element = type.GetGenericArguments()[0];
						var items = value as IEnumerable;
						var list = new List<object>();
						if (items != null) foreach (object item in items) list.Add(item);
						writer.Write(list.Count);
						foreach (object item in list) WriteValue(writer, element, item);
					}
					else WriteValue(writer, type, value);
				}
			}
		}

		static void WriteValue(BinaryWriter writer, Type type, object value)
		{
			if (type == typeof(int)) writer.Write((int)value);
			else if (type == typeof(float)) writer.Write((float)value);
			else if (type == typeof(double)) writer.Write((double)value);
			else if (type == typeof(string))
			{
				string s = (string)value ?? "";
				writer.Write(s.Length);
				writer.Write(s.ToCharArray());
			}
			// Other types are not in the layout (the reader consumes no bytes for them).
		}
	}
}

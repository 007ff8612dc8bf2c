/*
 * Loads the game's script data tables from text assets once per process, with a forced reload
 * path, and then loads the string tables for the chosen language. Both public entry points go
 * through the private TableLoad, which sets the static initTbl flag and hands each asset to its
 * table's loader. LocalTableLoad chooses the language with GetLanguageTable, loads the two string
 * tables named after that language's ClientID, and tells the tutorial and contents managers to
 * rebuild. LoadTextAsset decides whether each asset comes from an asset bundle or from Resources.
 * LocalTableLoad reads LanguageTable, so LanguageTable must already be loaded when it runs.
 */
using System;
using Debuger = NLib.Log;
using System.IO;
using UnityEngine;
using TBL;
using LanguageTable = TBL.LanguageTable;

public class InitTable
{
	/// <summary>
	/// Set on the first load so that later non-forced calls return at once; nothing shown here sets
	/// it back to false.
	/// </summary>
	static public bool initTbl = false;

	public InitTable()
	{
	}

	static public void TableLoad ()
	{
		TableLoad(false);
	}

	static public void TableReload ()
	{
		TableLoad(true);
	}

	static private void TableLoad (bool _forceReload)
	{
		if (!_forceReload)
		{
			if(initTbl) return;
		}

		// The flag is set before any loader runs, so if a loader throws, later non-forced calls
		// still skip loading.
		initTbl = true;

		// Each loader receives whatever LoadTextAsset returns, which is null when the asset is
		// missing; in that case an error has already been logged, and the loader decides what to
		// do with null.
		TBL.DataTable.Loader.Load(				LoadTextAsset("DataTable"));
		TBL.ClientTable.Loader.Load(			LoadTextAsset("ClientTable"));
		TBL.ChallengeTable.Loader.Load(			LoadTextAsset("ChallengeTable"));
		TBL.ClanTable.Loader.Load(				LoadTextAsset("ClanTable"));
		TBL.MatchingTable.Loader.Load(			LoadTextAsset("MatchingTable"));
		TBL.LanguageTable.Loader.Load(			LoadTextAsset("LanguageTable"));
		TBL.TextChecker.Loader.Load(			LoadTextAsset("TextChecker"));
		
		TBL.GuideTable.Loader.Load(				LoadTextAsset("GuideTable"));
		TBL.SkillGuideTable.Loader.Load(		LoadTextAsset("SkillGuideTable"));
		TBL.GeneralCard.Loader.Load(			LoadTextAsset("GeneralCard"));
		TBL.FXTable.Loader.Load(				LoadTextAsset("FXTable"));
		TBL.RewardTable.Loader.Load(			LoadTextAsset("RewardTable"));
		TBL.SceneTable.Loader.Load(				LoadTextAsset("SceneTable"));
		
		TBL.EventTable.Loader.Load(				LoadTextAsset("EventTable"));
		TBL.ArenaTable.Loader.Load(				LoadTextAsset("ArenaTable"));
		TBL.TutorialTable.Loader.Load(			LoadTextAsset("TutorialTable"));
		TBL.ResourceTable.Loader.Load(			LoadTextAsset("ResourceTable"));
		TBL.TermGoods.Loader.Load(				LoadTextAsset("TermGoods"));
		TBL.UnionTable.Loader.Load(				LoadTextAsset("UnionTable"));
		

		// These three TableUtil calls run while the TextChecker managers still hold the data just
		// loaded; the Clear calls below come after them.
		TableUtil.GetTextCheckerNames();
		TableUtil.GetTextCheckerChat_send();
		TableUtil.GetTextCheckerChat_Get();
		TBL.TextChecker.NamesManager.Instance.Clear();
		TBL.TextChecker.Chat_sendManager.Instance.Clear();
		TBL.TextChecker.Chat_GetManager.Instance.Clear();

		// Runs last because GetLanguageTable looks the language up in the LanguageTable loaded
		// above.
		LocalTableLoad();
	}

	/// <summary>
	/// Falls back to English when the saved language has no row or its Support is 0 or less. For
	/// example, a saved language whose Support is 0 resolves to the English row. If English is also
	/// missing, the method logs an error and returns null.
	/// </summary>
	static private LanguageTable.Language GetLanguageTable()
	{
		// 초기화시 리소스 번들 로드전이라 option data 파싱에 실패하므로 하드코딩
		SystemLanguage id = PlayerPrefsManager.Option.GetLanguage();
		// Rows are keyed by the SystemLanguage enum name, such as "English".
		LanguageTable.Language lang = TBL.LanguageTable.LanguageManager.GetData(id.ToString());

		if (lang == null || lang.Support <= 0)
		{
			id = SystemLanguage.English;
			lang = TBL.LanguageTable.LanguageManager.GetData(id.ToString());
		}

		if (lang == null)
		{
			Debuger.Error(new System.Exception("StringTable has no "+id));
		}

		return lang;
	}

	static public void LocalTableLoad()
	{
		LanguageTable.Language lang = GetLanguageTable();

		// The asset name is the prefix plus the ClientID, so a ClientID of X loads "StringTable_X"
		// and "ServerStringTable_X".
		TBL.StringTable.Loader.Load(			LoadTextAsset("StringTable_"+lang.ClientID));
		TBL.ServerStringTable.Loader.Load(		LoadTextAsset("ServerStringTable_"+lang.ClientID));

		// The managers may not exist yet during startup, which is why they are null-checked. On a
		// reload they rebuild their state from the new tables.
		if (TutorialManager.Instance != null)
		{
			TutorialManager.Instance.ResetFromTable();
		}
		if (ContentsManager.Instance != null)
		{
			ContentsManager.Instance.ResetFromTable();
		}
	}

	/// <summary>
	/// Resolves the language again on every read; nothing is cached.
	/// </summary>
	static public string IsoCode
	{
		get
		{
			LanguageTable.Language lang = GetLanguageTable();
			return lang.isoCode;
		}
	}

	/// <summary>
	/// In the editor, assets always come from AssetBundleManager. On a device they come from the
	/// ScriptTable bundle if it is loaded, and otherwise from Resources under a folder named after
	/// the enum, for example "ScriptTable/DataTable". A missing asset is logged and null is
	/// returned.
	/// </summary>
	static public TextAsset LoadTextAsset(string _assetName)
	{
		TextAsset asset = null;
		AssetBundleType abType = AssetBundleType.ScriptTable;

		if (Application.isEditor)
		{
			asset = AssetBundleManager.Instance.Load<TextAsset>(abType, _assetName);
		}
		else
		{
			if (AssetBundleManager.Instance.IsLoadedAssetBundle(abType))
			{
				asset = AssetBundleManager.Instance.Load<TextAsset>(abType, _assetName);
			}
			else
			{
				asset = Resources.Load<TextAsset>(Path.Combine(abType.ToString(), _assetName));
			}
		}

		if (asset == null)
		{
			Debuger.Error(new System.Exception("Not found asset - " + _assetName));
		}
		return asset;
	}
}

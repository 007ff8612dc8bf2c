/*
 * Defines twenty text record types keyed by int, a Container-based manager for each, and a Loader
 * that reads a leading int32 and then every table in the order LoadBinary lists. Every record
 * except Friends is an int ID followed only by length-prefixed strings. Each manager is its own
 * closed Container type, so the SkillGuide and TacticGuide tables here keep their storage apart
 * from the same-named types in the SkillGuideTable and TacticGuideTable namespaces.
 */
namespace TBL.StringTable
{
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class StringTable : ITBL<int>
{
	/// <summary>
	/// Read as an int32 ID, then Text as an int32 length plus that many chars.
	/// </summary>
	public int ID;
	public string Text;

	public int TBL_ID
	{
		get { return ID; }
	}

	public StringTable ShallowCopy()
	{
		// MemberwiseClone copies field values, so the copy shares string references with the
		// original.
		return (StringTable)this.MemberwiseClone();
	}
}

/// <summary>
/// StringTableManager.GetData returns null for an ID that was not loaded.
/// </summary>
public class StringTableManager : Container<StringTableManager, StringTable, int>
{
}

[Serializable]
public class Card : ITBL<int>
{
	/// <summary>
	/// Four strings follow ID. A length of 0 reads as an empty string and consumes no chars, so
	/// later fields stay aligned.
	/// </summary>
	public int ID;
	public string Name;
	public string SoulGradeItem;
	public string AbillityDesc;
	public string CardDescDetail;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Card ShallowCopy()
	{
		return (Card)this.MemberwiseClone();
	}
}

public class CardManager : Container<CardManager, Card, int>
{
}

[Serializable]
public class Unions : ITBL<int>
{
	public int ID;
	public string Union;
	public string AbilityTitle;
	public string SetAbility;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Unions ShallowCopy()
	{
		return (Unions)this.MemberwiseClone();
	}
}

public class UnionsManager : Container<UnionsManager, Unions, int>
{
}

[Serializable]
public class Buff : ITBL<int>
{
	/// <summary>
	/// DevDesc precedes Name here, unlike in Card and SkillAndItem, so the file must carry it
	/// first.
	/// </summary>
	public int ID;
	public string DevDesc;
	public string Name;
	public string AbillityDesc;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Buff ShallowCopy()
	{
		return (Buff)this.MemberwiseClone();
	}
}

public class BuffManager : Container<BuffManager, Buff, int>
{
}

[Serializable]
public class SkillAndItem : ITBL<int>
{
	public int ID;
	public string Name;
	public string AbillityDesc;
	public string ItemDetailText;
	public string AbillitySub;

	public int TBL_ID
	{
		get { return ID; }
	}

	public SkillAndItem ShallowCopy()
	{
		return (SkillAndItem)this.MemberwiseClone();
	}
}

public class SkillAndItemManager : Container<SkillAndItemManager, SkillAndItem, int>
{
}

[Serializable]
public class HeroTrain : ITBL<int>
{
	public int ID;
	/// <summary>
	/// Only one string follows the ID. HeroTrain, Grade and UserGrade share this two-field layout
	/// but are separate tables with separate key spaces.
	/// </summary>
	public string TierName;

	public int TBL_ID
	{
		get { return ID; }
	}

	public HeroTrain ShallowCopy()
	{
		return (HeroTrain)this.MemberwiseClone();
	}
}

public class HeroTrainManager : Container<HeroTrainManager, HeroTrain, int>
{
}

[Serializable]
public class Grade : ITBL<int>
{
	public int ID;
	public string GradeName;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Grade ShallowCopy()
	{
		return (Grade)this.MemberwiseClone();
	}
}

public class GradeManager : Container<GradeManager, Grade, int>
{
}

[Serializable]
public class UserGrade : ITBL<int>
{
	public int ID;
	public string UserGradeName;

	public int TBL_ID
	{
		get { return ID; }
	}

	public UserGrade ShallowCopy()
	{
		return (UserGrade)this.MemberwiseClone();
	}
}

public class UserGradeManager : Container<UserGradeManager, UserGrade, int>
{
}

[Serializable]
public class Stage : ITBL<int>
{
	public int ID;
	/// <summary>
	/// Two strings, Map_Path then MapTitle, follow the ID.
	/// </summary>
	public string Map_Path;
	public string MapTitle;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Stage ShallowCopy()
	{
		return (Stage)this.MemberwiseClone();
	}
}

public class StageManager : Container<StageManager, Stage, int>
{
}

[Serializable]
public class Challenge : ITBL<int>
{
	public int ID;
	public string StageName;
	public string BriefText;
	public string WinCondition;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Challenge ShallowCopy()
	{
		return (Challenge)this.MemberwiseClone();
	}
}

public class ChallengeManager : Container<ChallengeManager, Challenge, int>
{
}

[Serializable]
public class Quest : ITBL<int>
{
	public int ID;
	public string Name;
	public string Detail;
	public string Completed;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Quest ShallowCopy()
	{
		return (Quest)this.MemberwiseClone();
	}
}

public class QuestManager : Container<QuestManager, Quest, int>
{
}

[Serializable]
public class CashShop : ITBL<int>
{
	public int ID;
	public string CashItem_Title;
	public string CashItem_Desc;

	public int TBL_ID
	{
		get { return ID; }
	}

	public CashShop ShallowCopy()
	{
		return (CashShop)this.MemberwiseClone();
	}
}

public class CashShopManager : Container<CashShopManager, CashShop, int>
{
}

[Serializable]
public class Clan : ITBL<int>
{
	public int ID;
	public string Text;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Clan ShallowCopy()
	{
		return (Clan)this.MemberwiseClone();
	}
}

public class ClanManager : Container<ClanManager, Clan, int>
{
}

[Serializable]
public class Push : ITBL<int>
{
	public int ID;
	public string Text;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Push ShallowCopy()
	{
		return (Push)this.MemberwiseClone();
	}
}

public class PushManager : Container<PushManager, Push, int>
{
}

[Serializable]
public class Friends : ITBL<int>
{
	/// <summary>
	/// AwardID is read as a second int32 right after ID and before Title and Des, which makes
	/// Friends the only record here with two leading ints.
	/// </summary>
	public int ID;
	public int AwardID;
	public string Title;
	public string Des;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Friends ShallowCopy()
	{
		return (Friends)this.MemberwiseClone();
	}
}

public class FriendsManager : Container<FriendsManager, Friends, int>
{
}

[Serializable]
public class MailBox : ITBL<int>
{
	public int ID;
	public string Text;

	public int TBL_ID
	{
		get { return ID; }
	}

	public MailBox ShallowCopy()
	{
		return (MailBox)this.MemberwiseClone();
	}
}

public class MailBoxManager : Container<MailBoxManager, MailBox, int>
{
}

[Serializable]
public class ImageLocal : ITBL<int>
{
	public int ID;
	public string AssetBundleTag;
	public string Image;

	public int TBL_ID
	{
		get { return ID; }
	}

	public ImageLocal ShallowCopy()
	{
		return (ImageLocal)this.MemberwiseClone();
	}
}

public class ImageLocalManager : Container<ImageLocalManager, ImageLocal, int>
{
}

[Serializable]
public class Guide : ITBL<int>
{
	/// <summary>
	/// Guide, Clan, Push and MailBox all share the ID-plus-Text layout, but each is a separate
	/// table.
	/// </summary>
	public int ID;
	public string Text;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Guide ShallowCopy()
	{
		return (Guide)this.MemberwiseClone();
	}
}

public class GuideManager : Container<GuideManager, Guide, int>
{
}

[Serializable]
public class SkillGuide : ITBL<int>
{
	/// <summary>
	/// This type shares its name with TBL.SkillGuideTable.SkillGuide but has a different layout, an
	/// int ID plus Text; a reference to SkillGuide resolves by namespace.
	/// </summary>
	public int ID;
	public string Text;

	public int TBL_ID
	{
		get { return ID; }
	}

	public SkillGuide ShallowCopy()
	{
		return (SkillGuide)this.MemberwiseClone();
	}
}

/// <summary>
/// Closing Container over this manager gives it its own static map and list, apart from the
/// SkillGuideTable manager of the same name.
/// </summary>
public class SkillGuideManager : Container<SkillGuideManager, SkillGuide, int>
{
}

[Serializable]
public class TacticGuide : ITBL<int>
{
	/// <summary>
	/// Likewise distinct from TBL.TacticGuideTable.TacticGuide, which keys on TacticTID.
	/// </summary>
	public int ID;
	public string Text;

	public int TBL_ID
	{
		get { return ID; }
	}

	public TacticGuide ShallowCopy()
	{
		return (TacticGuide)this.MemberwiseClone();
	}
}

public class TacticGuideManager : Container<TacticGuideManager, TacticGuide, int>
{
}

public class Loader
{
    /// <summary>
    /// Creates a reader over the asset bytes, runs LoadBinary, and closes both streams before
    /// returning the result.
    /// </summary>
    public static bool Load(TextAsset _textAsset)
    {
        Stream stream = new MemoryStream(_textAsset.bytes);
        BinaryReader stream_reader = new BinaryReader(stream);
        bool isSuccess = LoadBinary(stream_reader);
        stream.Close();
        stream_reader.Close();
        return isSuccess;
    }


	/// <summary>
	/// Tables appear in the asset in exactly this order, so a change to these calls or to the
	/// writer's order shifts every later table. A false return stops loading and leaves later
	/// managers as they were.
	/// </summary>
	public static bool LoadBinary(BinaryReader _br)
	{
		// A leading int32 is consumed before the first table.
		int version = _br.ReadInt32();
		if(!StringTableManager.Instance.Load(_br))
			return false;
		if(!CardManager.Instance.Load(_br))
			return false;
		if(!UnionsManager.Instance.Load(_br))
			return false;
		if(!BuffManager.Instance.Load(_br))
			return false;
		if(!SkillAndItemManager.Instance.Load(_br))
			return false;
		if(!HeroTrainManager.Instance.Load(_br))
			return false;
		if(!GradeManager.Instance.Load(_br))
			return false;
		if(!UserGradeManager.Instance.Load(_br))
			return false;
		if(!StageManager.Instance.Load(_br))
			return false;
		if(!ChallengeManager.Instance.Load(_br))
			return false;
		if(!QuestManager.Instance.Load(_br))
			return false;
		if(!CashShopManager.Instance.Load(_br))
			return false;
		if(!ClanManager.Instance.Load(_br))
			return false;
		if(!PushManager.Instance.Load(_br))
			return false;
		if(!FriendsManager.Instance.Load(_br))
			return false;
		if(!MailBoxManager.Instance.Load(_br))
			return false;
		if(!ImageLocalManager.Instance.Load(_br))
			return false;
		if(!GuideManager.Instance.Load(_br))
			return false;
		if(!SkillGuideManager.Instance.Load(_br))
			return false;
		if(!TacticGuideManager.Instance.Load(_br))
			return false;
	return true;
	}
}
}

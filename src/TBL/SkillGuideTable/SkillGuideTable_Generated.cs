/*
 * Defines skill guide records keyed by SkillTID, their manager, and a Loader that reads a leading
 * int32 and then this one table.
 */
namespace TBL.SkillGuideTable
{
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class SkillGuide : ITBL<int>
{
	/// <summary>
	/// Fields are read in the order GetFields returns them: five ints, the GuidePrefab string, then
	/// two more ints. SkillTID is what TBL_ID returns.
	/// </summary>
	public int SkillTID;
	public int TypeStringID;
	public int ConditionStringID;
	public int TargetStringID;
	public int EffectStringID;
	public string GuidePrefab;
	public int AdditionalCost;
	public int ActiveStringID;

	public int TBL_ID
	{
		get { return SkillTID; }
	}

	public SkillGuide ShallowCopy()
	{
		return (SkillGuide)this.MemberwiseClone();
	}
}

/// <summary>
/// This type is separate from TBL.StringTable.SkillGuideManager, so the two managers keep separate
/// storage.
/// </summary>
public class SkillGuideManager : Container<SkillGuideManager, SkillGuide, int>
{
}

public class Loader
{
    public static bool Load(TextAsset _textAsset)
    {
        Stream stream = new MemoryStream(_textAsset.bytes);
        BinaryReader stream_reader = new BinaryReader(stream);
        bool isSuccess = LoadBinary(stream_reader);
        stream.Close();
        stream_reader.Close();
        return isSuccess;
    }


	public static bool LoadBinary(BinaryReader _br)
	{
		int version = _br.ReadInt32();
		if(!SkillGuideManager.Instance.Load(_br))
			return false;
	return true;
	}
}
}

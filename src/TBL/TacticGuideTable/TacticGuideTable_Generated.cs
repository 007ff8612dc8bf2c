/*
 * Defines tactic guide records keyed by TacticTID, their manager, and a Loader that reads a
 * leading int32 and then this one table from a binary asset.
 */
namespace TBL.TacticGuideTable
{
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class TacticGuide : ITBL<int>
{
	/// <summary>
	/// Each record is read as five ints and then the TacticPrefab string; TacticTID is what TBL_ID
	/// returns.
	/// </summary>
	public int TacticTID;
	public int TacticTypeStringID;
	public int DurationStringID;
	public int TargetStringID;
	public int TacticStringID;
	public string TacticPrefab;

	public int TBL_ID
	{
		get { return TacticTID; }
	}

	public TacticGuide ShallowCopy()
	{
		return (TacticGuide)this.MemberwiseClone();
	}
}

/// <summary>
/// This manager is distinct from TBL.StringTable.TacticGuideManager and has its own storage.
/// </summary>
public class TacticGuideManager : Container<TacticGuideManager, TacticGuide, int>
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
		if(!TacticGuideManager.Instance.Load(_br))
			return false;
	return true;
	}
}
}

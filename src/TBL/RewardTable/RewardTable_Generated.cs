/*
 * Defines four reward record types keyed by int, with one manager each. Its Loader reads a leading
 * int32, then the Arena, Rank, RankReset and WinQuest tables from one binary asset, in that order.
 */
namespace TBL.RewardTable
{
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class Arena : ITBL<int>
{
	/// <summary>
	/// All fields are 4-byte ints, so each Arena record takes 24 bytes: ID followed by five ints.
	/// </summary>
	public int ID;
	public int RewardNameID;
	public int RewardItem01;
	public int RewardCount01;
	public int RewardItem02;
	public int RewardCount02;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Arena ShallowCopy()
	{
		return (Arena)this.MemberwiseClone();
	}
}

public class ArenaManager : Container<ArenaManager, Arena, int>
{
}

[Serializable]
public class Rank : ITBL<int>
{
	/// <summary>
	/// Five ints make 20 bytes per record.
	/// </summary>
	public int ID;
	public int GradeBasicReward;
	public int Rank51to100;
	public int Rank11to50;
	public int Rank1to10;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Rank ShallowCopy()
	{
		return (Rank)this.MemberwiseClone();
	}
}

public class RankManager : Container<RankManager, Rank, int>
{
}

[Serializable]
public class RankReset : ITBL<int>
{
	public int ID;
	public int ResetTo;
	public int ResetCurrency;
	/// <summary>
	/// Read as a 4-byte float between ResetCurrency and RewardLimit, so each RankReset record is
	/// four ints and one float, 20 bytes.
	/// </summary>
	public float CurrencyRate;
	public int RewardLimit;

	public int TBL_ID
	{
		get { return ID; }
	}

	public RankReset ShallowCopy()
	{
		return (RankReset)this.MemberwiseClone();
	}
}

public class RankResetManager : Container<RankResetManager, RankReset, int>
{
}

[Serializable]
public class WinQuest : ITBL<int>
{
	public int ID;
	public int BasicBoxID;
	public int DoubleBoxID;
	/// <summary>
	/// WinQuest likewise places one 4-byte float among four ints, 20 bytes per record.
	/// </summary>
	public float DoubleRate;
	public int RewardStringID;

	public int TBL_ID
	{
		get { return ID; }
	}

	public WinQuest ShallowCopy()
	{
		return (WinQuest)this.MemberwiseClone();
	}
}

public class WinQuestManager : Container<WinQuestManager, WinQuest, int>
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
		if(!ArenaManager.Instance.Load(_br))
			return false;
		if(!RankManager.Instance.Load(_br))
			return false;
		if(!RankResetManager.Instance.Load(_br))
			return false;
		if(!WinQuestManager.Instance.Load(_br))
			return false;
	return true;
	}
}
}

/*
 * Defines Days14Pack records keyed by int ID, their manager, and a Loader that reads a leading
 * int32 and then this one table.
 */
namespace TBL.TermGoods
{
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class Days14Pack : ITBL<int>
{
	/// <summary>
	/// All eleven fields are 4-byte ints, so each record is 44 bytes. PackID and DayNo are plain
	/// data and only ID is the map key, so two days of one pack need distinct IDs.
	/// </summary>
	public int ID;
	public int PackID;
	public int DayNo;
	public int AwardItem01ID;
	public int AwardAmount01;
	public int AwardItem02ID;
	public int AwardAmount02;
	public int ShowItem01ID;
	public int ShowAmount01;
	public int ShowItem02ID;
	public int ShowAmount02;

	public int TBL_ID
	{
		get { return ID; }
	}

	public Days14Pack ShallowCopy()
	{
		return (Days14Pack)this.MemberwiseClone();
	}
}

public class Days14PackManager : Container<Days14PackManager, Days14Pack, int>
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
		if(!Days14PackManager.Instance.Load(_br))
			return false;
	return true;
	}
}
}

/*
 * Defines server message, battle log and item reason records with a manager each. Its Loader reads
 * a leading int32, then the three tables in that order. ServerMessage is keyed by int; the other
 * two are keyed by string.
 */
namespace TBL.ServerStringTable
{
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class ServerMessage : ITBL<int>
{
	/// <summary>
	/// The int ID is read first, then StringID and Message as length-prefixed strings; StringID is
	/// data, not the key.
	/// </summary>
	public int ID;
	public string StringID;
	public string Message;

	public int TBL_ID
	{
		get { return ID; }
	}

	public ServerMessage ShallowCopy()
	{
		return (ServerMessage)this.MemberwiseClone();
	}
}

public class ServerMessageManager : Container<ServerMessageManager, ServerMessage, int>
{
}

[Serializable]
public class BattleLog : ITBL<string>
{
	public string ID;
	public string Text;

	public string TBL_ID
	{
		get { return ID; }
	}

	public BattleLog ShallowCopy()
	{
		return (BattleLog)this.MemberwiseClone();
	}
}

public class BattleLogManager : Container<BattleLogManager, BattleLog, string>
{
}

[Serializable]
public class HiveItemReason : ITBL<string>
{
	/// <summary>
	/// With ID as its only field, each record is a single length-prefixed string that serves as
	/// both data and key.
	/// </summary>
	public string ID;

	public string TBL_ID
	{
		get { return ID; }
	}

	public HiveItemReason ShallowCopy()
	{
		return (HiveItemReason)this.MemberwiseClone();
	}
}

public class HiveItemReasonManager : Container<HiveItemReasonManager, HiveItemReason, string>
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
		if(!ServerMessageManager.Instance.Load(_br))
			return false;
		if(!BattleLogManager.Instance.Load(_br))
			return false;
		if(!HiveItemReasonManager.Instance.Load(_br))
			return false;
	return true;
	}
}
}

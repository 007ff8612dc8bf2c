/*
 * Loads the matching tables from one binary asset. It reads a leading int32, then runs the battle
 * grade and matching flow managers in that order, stopping when either Load returns false.
 */
namespace TBL.MatchingTable
{
using System.IO;
using UnityEngine;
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
		if(!BattleGradeManager.Instance.Load(_br))
			return false;
		if(!MatchingFlowManager.Instance.Load(_br))
			return false;
	return true;
	}
}
}

/*
 * Defines the ArenaOpen table row, which holds start and end hour, minute and time values keyed by
 * ID, along with its Container manager. Loader skips one leading Int32 in the TextAsset bytes and
 * hands the reader to the manager.
 */
using System.IO;
using TBL;
using UnityEngine;

namespace TBL.ArenaTable
{
	[System.Serializable]
	public class ArenaOpen : ITBL<int>
	{
		public int ID;

		public int StartHour;

		public int StartMin;

		public int StartTime;

		public int EndHour;

		public int EndMin;

		public int EndTime;

		public int TBL_ID
		{
			get
			{
				return ID;
			}
		}

		/// <summary>
		/// Gives an independent copy of the row's int fields, so changes to the copy leave the
		/// managed row unchanged.
		/// </summary>
		public ArenaOpen ShallowCopy()
		{
			return (ArenaOpen)MemberwiseClone();
		}
	}

	public class ArenaOpenManager : Container<ArenaOpenManager, ArenaOpen, int>
	{
	}

	public class Loader
	{
		public static bool Load(TextAsset _textAsset)
		{
			Stream input = new MemoryStream(_textAsset.bytes);
			BinaryReader binaryReader = new BinaryReader(input);
			bool result = LoadBinary(binaryReader);
			input.Close();
			binaryReader.Close();
			return result;
		}

		public static bool LoadBinary(BinaryReader _br)
		{
			_br.ReadInt32();
			if (!ArenaOpenManager.Instance.Load(_br))
			{
				return false;
			}
			return true;
		}
	}
}

/*
 * Defines the AiSetDeck table row, keyed by ID through ITBL, and its Container-based manager.
 * Loader wraps a TextAsset's bytes in a BinaryReader, reads and discards one leading Int32, and
 * then lets the manager read the rows.
 */
using System.IO;
using TBL;
using UnityEngine;

namespace TBL.AiSetDeck
{
	[System.Serializable]
	public class AiSetDeck : ITBL<int>
	{
		public int ID;

		public string GameCount;

		public int DeckType;

		public string AttendingCard_Enemy;

		public int TBL_ID
		{
			get
			{
				return ID;
			}
		}

		/// <summary>
		/// MemberwiseClone copies the field values, so the copy shares its string instances with
		/// the source.
		/// </summary>
		public AiSetDeck ShallowCopy()
		{
			return (AiSetDeck)MemberwiseClone();
		}
	}

	public class AiSetDeckManager : Container<AiSetDeckManager, TBL.AiSetDeck.AiSetDeck, int>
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
			if (!AiSetDeckManager.Instance.Load(_br))
			{
				return false;
			}
			return true;
		}
	}
}

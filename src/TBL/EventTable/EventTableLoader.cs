/*
 * Defines three serializable row types for an event data set (level-up rewards, open entries and
 * per-day rewards), each keyed by its ID through TBL_ID, with a Container-derived manager for
 * each. Loader wraps a TextAsset's bytes in a BinaryReader and skips one leading 32-bit value. It
 * then has the LevelUp, Open and Days28 managers read their sections from that same reader in that
 * fixed order, which has to match the data layout. The first manager whose Load fails stops the
 * sequence and makes loading return false.
 */
using System;
using System.IO;
using UnityEngine;

namespace TBL.EventTable
{
	#region LevelUp
	[Serializable]
	public class LevelUp : ITBL<int>
	{
		public int		ID;		// 고유값
		public int		RequiredLV;		// 필요 레벨
		public int		AwardItemID;		// 보상 아이템 ID
		public int		AwardAmount;		// 보상 개수
		
		public int TBL_ID { get { return ID; } }
		
		/// <summary>
		/// MemberwiseClone copies the fields into a new row, so edits to the copy leave the stored
		/// row as it was.
		/// </summary>
		public LevelUp ShallowCopy()
		{
			return (LevelUp)this.MemberwiseClone();
		}
	}
	
	public class LevelUpManager : Container<LevelUpManager, LevelUp, int> {}
	#endregion
	#region Open
	[Serializable]
	public class Open : ITBL<int>
	{
		public int		ID;		// 고유값
		
		public int TBL_ID { get { return ID; } }
		
		public Open ShallowCopy()
		{
			return (Open)this.MemberwiseClone();
		}
	}
	
	public class OpenManager : Container<OpenManager, Open, int> {}
	#endregion
	#region Days28
	[Serializable]
	public class Days28 : ITBL<int>
	{
		public int		ID;		// 고유값
		public int		GroupID;		// Day No의 그룹 ID
		public int		DayNo;		// 몇 째날인가
		public int		AwardItemID;		// 보상 아이템 ID
		public int		AwardAmount;		// 보상 개수
		public int		ShowItemID;		// 보상으로 표시되는 아이템 ID
		public int		ShowAmount;		// 보상으로 표시되는 아이템 개수
		
		public int TBL_ID { get { return ID; } }
		
		public Days28 ShallowCopy()
		{
			return (Days28)this.MemberwiseClone();
		}
	}
	
	public class Days28Manager : Container<Days28Manager, Days28, int> {}
	#endregion
	
	public class Loader
	{
		public static bool Load(TextAsset _textAsset)
		{
			Stream		stream = new MemoryStream(_textAsset.bytes);
			BinaryReader	reader = new BinaryReader(stream);
			
			bool	bRet = LoadBinary(reader);
			
			stream.Close();
			reader.Close();
			
			return bRet;
		}
		
		public static bool LoadBinary(BinaryReader _br)
		{
			// The leading 32-bit value is read and discarded so that the reader is positioned at
			// the first table.
			_br.ReadInt32();
			
			if(!LevelUpManager.Instance.Load(_br)) return false;
			if(!OpenManager.Instance.Load(_br)) return false;
			if(!Days28Manager.Instance.Load(_br)) return false;
			
			return true;
		}
	}

}

/*
 * Defines two union table row types with integer IDs and a Container-derived manager for each,
 * plus a Loader that reads both tables from one binary asset. LoadBinary skips a leading 32-bit
 * integer, then lets UnionLevelingManager and UnionBuffManager read from the shared reader in that
 * order. A false from the first skips the second.
 */
using UnityEngine;
using System.IO;
using System;

using System.Collections.Generic;



using TBL;



namespace TBL.UnionTable
{
	[System.Serializable]
	public class UnionLeveling : ITBL<int>
	{
		public int ID;
		public int SetGrade;
		public int RequierdSouLV;
		public int RequieredTrainCount;
		public int RequieredSoulCount;
		public int PaymentD;
		public int PaymenAmount;
		public int ChangePaymenAmount;
		public string LV_icon;
		/// <summary>
		/// A new row starts with an empty list, not null.
		/// </summary>
		public List<string> IllustEffect = new List<string>();

		#region ITBL
		//	FROM ITBL
		public int TBL_ID { get { return ID; } }
		/// <summary>
		/// MemberwiseClone shares the IllustEffect list, so adding to or removing from the copy's
		/// list also changes the original row.
		/// </summary>
		public UnionLeveling ShallowCopy()
		{
			return (UnionLeveling)this.MemberwiseClone();
		}
		#endregion
	}
}

namespace TBL.UnionTable
{
	public class UnionLevelingManager : Container<UnionLevelingManager, UnionLeveling, int>
	{
	}

}



namespace TBL.UnionTable
{
	[System.Serializable]
	public class UnionBuff : ITBL<int>
	{
		public int ID;
		public int UnionNameID;
		public int UnitBuff1Lv;
		public int UnitBuff2Lv;
		public int UnitBuff3Lv;
		public int UnitBuff4Lv;
		public int UnitBuff5Lv;
		public int UnitBuff6Lv;
		public int HeroBuff1Lv;
		public int HeroBuff2Lv;
		public int HeroBuff3Lv;
		public int HeroBuff4Lv;
		public int HeroBuff5Lv;
		public int HeroBuff6Lv;
		public int UnitBuffNextStringID;
		public int HeroBuffNextStringID;
		public string UnitBuff_Icon;
		public string HeroBuff_Icon;
		public string UnionIllustF;
		public string UnionIllustQ;
		public string UnionIllustA;
		public string UnionIcon;
		public string BattleUI;
		public string SimbolModel;

		#region ITBL
		//	FROM ITBL
		public int TBL_ID { get { return ID; } }
		/// <summary>
		/// UnionBuff has only int and string fields, so its shallow copy can be changed without
		/// touching the original.
		/// </summary>
		public UnionBuff ShallowCopy()
		{
			return (UnionBuff)this.MemberwiseClone();
		}
		#endregion
	}
}

namespace TBL.UnionTable
{

	public class UnionBuffManager : Container<UnionBuffManager, UnionBuff, int>
	{
	}

}



namespace TBL.UnionTable
{
	public class Loader
	{
		public static bool Load(TextAsset _textAsset)
		{
			Stream stream = new MemoryStream(_textAsset.bytes);
			BinaryReader br = new BinaryReader(stream);

			bool ret = LoadBinary(br);

			stream.Close();
			br.Close();

			return ret;
		}

		public static bool LoadBinary(BinaryReader _br)
		{
			int check = _br.ReadInt32();

			// Leveling must be read first; the UnionBuff data follows it in the same stream.
			if (TBL.UnionTable.UnionLevelingManager.Instance.Load(_br) == false)
			{
				return false;
			}
			if (TBL.UnionTable.UnionBuffManager.Instance.Load(_br) == false)
			{
				return false;
			}

			return true;
		}

	}
}

/*
 * Defines three table row types, each an integer ID with one string value, and a manager for each
 * type that derives from Container and is reached through Instance. Loader wraps a TextAsset's
 * bytes in a reader and lets the managers read their tables in turn from that one stream. The
 * order of the Load calls must therefore match the layout of the data. Loading stops at the first
 * manager that reports failure.
 */
using UnityEngine;
using System.IO;
using System;




using TBL;



namespace TBL.TextChecker
{
	[System.Serializable]
	public class Names : ITBL<int>
	{
		public int ID;
		public string ValueString;

		#region ITBL
		//	FROM ITBL
		public int TBL_ID { get { return ID; } }
		/// <summary>
		/// Copies every field; the string is shared, which is harmless because strings are
		/// immutable.
		/// </summary>
		public Names ShallowCopy()
		{
			return (Names)this.MemberwiseClone();
		}
		#endregion
	}
}

namespace TBL.TextChecker
{
	public class NamesManager : Container<NamesManager, Names, int>
	{
	}

}



namespace TBL.TextChecker
{
	[System.Serializable]
	public class Chat_send : ITBL<int>
	{
		public int ID;
		public string ValueString;

		#region ITBL
		//	FROM ITBL
		public int TBL_ID { get { return ID; } }
		public Chat_send ShallowCopy()
		{
			return (Chat_send)this.MemberwiseClone();
		}
		#endregion
	}
}

namespace TBL.TextChecker
{

	public class Chat_sendManager : Container<Chat_sendManager, Chat_send, int>
	{
	}

}



namespace TBL.TextChecker
{
	[System.Serializable]
	public class Chat_Get : ITBL<int>
	{
		public int ID;
		public string ValueString;

		#region ITBL
		//	FROM ITBL
		public int TBL_ID { get { return ID; } }
		public Chat_Get ShallowCopy()
		{
			return (Chat_Get)this.MemberwiseClone();
		}
		#endregion
	}
}

namespace TBL.TextChecker
{

	public class Chat_GetManager : Container<Chat_GetManager, Chat_Get, int>
	{
	}

}



namespace TBL.TextChecker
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
			// Consumes the leading 32-bit integer so that the first table is read from the right
			// offset.
			int check = _br.ReadInt32();

			if (TBL.TextChecker.NamesManager.Instance.Load(_br) == false)
			{
				return false;
			}
			if (TBL.TextChecker.Chat_sendManager.Instance.Load(_br) == false)
			{
				return false;
			}
			if (TBL.TextChecker.Chat_GetManager.Instance.Load(_br) == false)
			{
				return false;
			}

			return true;
		}

	}
}

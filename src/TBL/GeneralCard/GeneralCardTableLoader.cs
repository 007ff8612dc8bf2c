/*
 * Defines two serializable row types for tactic and class guide text, each holding string-table
 * IDs and, for class guides, icon paths, plus a Container-derived manager for each. Both types are
 * keyed by TacticTID through TBL_ID rather than by a field named ID. Loader skips one leading
 * 32-bit value and then loads TacticGuide before ClassGuide from the same reader, which has to
 * match the data layout. A failing manager stops the load and returns false.
 */
using System;
using System.IO;
using UnityEngine;

namespace TBL.GeneralCard
{
	#region TacticGuide
	[Serializable]
	public class TacticGuide : ITBL<int>
	{
		public int		TacticTID;		// ID
		public int		TacticTypeStringID;		// 내용 노출 발동조건 설명(밀림 공격 등)
		public int		DurationStringID;		// 내용 노출 지속시간 설명
		public int		TargetStringID;		// 내용 노출 대상 범위 설명
		public int		TacticStringID;		// 내용 노출 결과 설명
		
		/// <summary>
		/// The container keys these rows by TacticTID, so a TacticGuide and a ClassGuide with the
		/// same TacticTID describe the same tactic.
		/// </summary>
		public int TBL_ID { get { return TacticTID; } }
		
		public TacticGuide ShallowCopy()
		{
			return (TacticGuide)this.MemberwiseClone();
		}
	}
		
	public class TacticGuideManager : Container<TacticGuideManager, TacticGuide, int> {}
	#endregion
	#region ClassGuide
	[Serializable]
	public class ClassGuide : ITBL<int>
	{
		public int		TacticTID;		// ID
		public string		IconPath0;		// 아이콘1 경로
		public string		IconPath1;		// 아이콘2 경로
		public string		IconPath2;		// 아이콘3 경로
		public int		DetailString0;		// 상세설명1
		public int		DetailString1;		// 상세설명2
		public int		DetailString2;		// 상세설명3
		public int		HelpString;		// 도움말 스트링
		
		public int TBL_ID { get { return TacticTID; } }
		
		public ClassGuide ShallowCopy()
		{
			return (ClassGuide)this.MemberwiseClone();
		}
	}
		
	public class ClassGuideManager : Container<ClassGuideManager, ClassGuide, int> {}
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
			// The leading 32-bit value is discarded before the first table is read.
			_br.ReadInt32();
			
			if(!TacticGuideManager.Instance.Load(_br)) return false;
			if(!ClassGuideManager.Instance.Load(_br)) return false;
			
			return true;
		}
	}

}

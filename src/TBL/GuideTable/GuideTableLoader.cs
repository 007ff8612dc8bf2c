/*
 * Defines one serializable guide row, keyed by ID, that holds category, chapter, image and prefab
 * settings plus a list of detail-text IDs, together with its Container-derived manager. Loader
 * skips one leading 32-bit value and then has GuideManager read the single table from the reader.
 * It returns false if that load fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TBL.GuideTable
{
	#region Guide
	[Serializable]
	public class Guide : ITBL<int>
	{
		public int		ID;		// ID
		public int		CategoryID;		// 카테고리ID
		public int		CategoryStringID;		// 카테고리명
		public string		IconAtlasPath;		// 아이콘 이미지경로
		public string		CategoryIconPath;		// 카테고리 아이콘경로
		public int		ChapterID;		// 소분류ID
		public int		ChaterStringID;		// 소분류명
		public int		GuideType;		// 가이드타입
		public string		GuideImagePath;		// 가이드 리스트 이미지경로
		public string		GuidePrefab;		// guideType이 프리팹타입일 경우 경로
		public int		BriefStringID;		// 짧은 설명
		/// <summary>
		/// Each row starts with its own empty list. ShallowCopy copies only the list reference, so
		/// the copy and the original share and modify the same DetailText list.
		/// </summary>
		public List<int>	 DetailText = new List<int>();
		
		public int TBL_ID { get { return ID; } }
		
		public Guide ShallowCopy()
		{
			return (Guide)this.MemberwiseClone();
		}
	}
		
	public class GuideManager : Container<GuideManager, Guide, int> {}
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
			_br.ReadInt32();
			
			if(!GuideManager.Instance.Load(_br)) return false;
			
			return true;
		}
	}

}

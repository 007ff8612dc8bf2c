using System;
using System.IO;
using UnityEngine;

namespace TBL.LanguageTable
{
	#region Language
	/// <summary>
	/// A string-keyed language row.
	/// </summary>
	[Serializable]
	public class Language : ITBL<string>
	{
		public string		ID;		// 화면노출Key
		public int		Support;		// 지원 안할시 최신 버젼에서 Basic으로 변경
		public string		isoCode;		// 언어에 대한 ISO 코드
		public string		ClientID;		// HLS서버가 보내주는 Iso Code 값을 매치시킴.
		public string		FontType_1;		// 각언어별 지원 폰트
		public string		FontType_2;		// 지원 폰트
		public string		FontType_3;		// 지원 폰트
		public string		FontType_4;		// 지원 폰트
		public string		LanguageName;		// 해당언어명(옵션창 팝업에서 보여짐)
	
		public string TBL_ID { get { return ID; } }
		
		public Language ShallowCopy()
		{
			return (Language)this.MemberwiseClone();
		}
	}
		
	public class LanguageManager : Container<LanguageManager, Language, string> {}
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
		
		/// <summary>
		/// The header Int32 is skipped before the language table is read.
		/// </summary>
		public static bool LoadBinary(BinaryReader _br)
		{
			_br.ReadInt32();
		
			if(!LanguageManager.Instance.Load(_br)) return false;
			
			return true;
		}
	}

}

/*
 * Defines one serializable row, keyed by a string ID, that holds an iOS app display name and
 * permission usage descriptions, together with its Container-derived manager. Loader skips one
 * leading 32-bit value and then loads IosManager from the reader.
 */
using System;
using System.IO;
using UnityEngine;

namespace TBL.HiveLocalize
{
	#region Ios
	[Serializable]
	public class Ios : ITBL<string>
	{
		public string		ID;		// 화면노출Key
		public string		CFBundleDisplayName;		// 앱 명칭
		public string		NSContactsUsageDescription;		// 연락처
		public string		NSCameraUsageDescription;		// 카메라
		public string		NSPhotoLibraryUsageDescription;		// 사진
		
		/// <summary>
		/// The key type is string, matching the Container's third type argument.
		/// </summary>
		public string TBL_ID { get { return ID; } }
		
		public Ios ShallowCopy()
		{
			return (Ios)this.MemberwiseClone();
		}
	}
		
	public class IosManager : Container<IosManager, Ios, string> {}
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
			
			if(!IosManager.Instance.Load(_br)) return false;
			
			return true;
		}
	}

}

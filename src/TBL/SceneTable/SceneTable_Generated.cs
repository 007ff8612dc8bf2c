/*
 * Defines the default scene resource record, keyed by string, with its manager and a Loader that
 * reads a leading int32 and then this single table.
 */
namespace TBL.SceneTable
{
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class DefaultResources : ITBL<string>
{
	public string ID;
	public string AmbientLight;
	/// <summary>
	/// The lists are created here because Container.LoadTBL appends to the existing list through
	/// its Add method. Each list is stored as an int32 count followed by that many length-prefixed
	/// strings.
	/// </summary>
	public List<string> Resources = new List<string>();
	public List<string> AssetBundleTag = new List<string>();
	public List<string> AssetBundlePath = new List<string>();

	public string TBL_ID
	{
		get { return ID; }
	}

	public DefaultResources ShallowCopy()
	{
		return (DefaultResources)this.MemberwiseClone();
	}
}

public class DefaultResourcesManager : Container<DefaultResourcesManager, DefaultResources, string>
{
}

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
		if(!DefaultResourcesManager.Instance.Load(_br))
			return false;
	return true;
	}
}
}

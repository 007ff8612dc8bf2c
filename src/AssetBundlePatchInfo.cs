/*
 * Records one asset bundle's patch metadata (type name, tag, Unity hash, CRC and size) in
 * serializable fields, filled by Create and read back through getters. The type and the hash are
 * stored as strings and converted back on every call to GetAssetBundleType and GetHash128. GetKey
 * combines tag, hash and CRC into one identifier, and GetUrl appends the tag to the download base
 * URL that AssetBundleManager builds from Net's current system message.
 */
using System.Text;
using UnityEngine;

[System.Serializable]
public class AssetBundlePatchInfo
{
    // AssetBundleType(string)
    [SerializeField]
    private string      bundle_type;
    [SerializeField]
    private string      bundle_tag;
    // bundle.hash128.ToString()
    [SerializeField]
    private string      hash_128_string;
    // bundle.crc
    [SerializeField]
    private uint        crc;
    // AssetBundle file size
    [SerializeField]
    private long        file_size;

    public static AssetBundlePatchInfo Create(string _bundle_type, string _bundle_tag, Hash128 _hash_128, uint _crc, long _file_size)
    {
        AssetBundlePatchInfo ret = new AssetBundlePatchInfo();

        ret.bundle_type         =_bundle_type;
        ret.bundle_tag          =_bundle_tag;
        ret.hash_128_string     =_hash_128.ToString();
        ret.crc                 =_crc;
        ret.file_size           =_file_size;

        return ret;
    }

    /// <summary>
    /// With tag "ui" and CRC 42 the key is "ui_" followed by the hash string and "_42", so a change
    /// of either hash or CRC gives a different key.
    /// </summary>
    public string               GetKey()                                        { return string.Format("{0}_{1}_{2}", this.bundle_tag, this.hash_128_string, this.crc); }
    public AssetBundleType      GetAssetBundleType()                            { return (AssetBundleType)Util.StringToEnum<AssetBundleType>(this.bundle_type); }
    public string               GetAssetBundleTag()                             { return this.bundle_tag; }
    public Hash128              GetHash128()                                    { return Hash128.Parse(this.hash_128_string); }
    public uint                 GetCrc()                                        { return this.crc; }
    public string               GetUrl()                                        
    { 
        StringBuilder sb = new StringBuilder();

        Net.SysMsgAck sys_msg_ack = Net.Instance.m_SysMsgAck;

             // The tag serves as the file name under the base URL.
             sb.AppendFormat("{0}/{1}", AssetBundleManager.Instance.GetAssetBundleDownloadUrl(sys_msg_ack), this.bundle_tag);

        return sb.ToString(); 
    }
    public long                 GetFileSize()                                   { return this.file_size; }
}

/// <summary>
/// Four implicitly numbered values 0 to 3; LINE, at 0, is the default.
/// </summary>
public enum eHiveAcquisitionShareType : int
{
	LINE,
	linkShare,
	qrcodeShare,
	qrcodeSave,
}

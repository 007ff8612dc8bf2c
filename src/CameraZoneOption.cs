/// <summary>
/// Four camera zone options, numbered 0 to 3; None is 0, the default value.
/// </summary>
public enum CameraZoneOption : int
{
	None,
	Immediately,
	InitZone2,
	InitZone3,
}

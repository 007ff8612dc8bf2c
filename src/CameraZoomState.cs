/// <summary>
/// Two zoom states: Zoom_In is 0, the default value, and Zoom_Out is 1.
/// </summary>
public enum CameraZoomState : int
{
	Zoom_In,
	Zoom_Out,
}

/// <summary>
/// Three lobby camera zones; BootScene.Build adds one sky colour and one fog colour to the
/// LobbyController for each zone.
/// </summary>
public enum CameraZone : int
{
	Zone1,
	Zone2,
	Zone3,
}

// ToString() gives the scene name.
public enum SceneName : int
{
	none,
	login,
	lobby,
	loading,
	battleNet,
}

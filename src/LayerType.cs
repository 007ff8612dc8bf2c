// The names are the engine layer names and the values their indices.
public enum LayerType : int
{
	Default = 0,
	UI = 5,
	TrainCharacterLighting,
}

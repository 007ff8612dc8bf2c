/// <summary>
/// Three states numbered 0 to 2; Locked is another name for Lock (2).
/// </summary>
public enum eCraftState : int
{
	Empty,
	Crafting,
	Lock,
	Locked = Lock,
}

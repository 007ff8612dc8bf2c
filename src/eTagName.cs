/// <summary>
/// Names three battle-net scene objects by tag, numbered 0 to 2 in order.
/// </summary>
public enum eTagName : int
{
	BattlenetWorldManager,
	BattlenetUICamera,
	BattlenetUIManager,
}

/// <summary>
/// Fixed numbers shared by the shop screens: the currency item tids and the count of box slots.
/// </summary>
public static class SoulzConstValue
{
	public const int GOLD = 4001;
	public const int STONE = 4002;
	public const int ITEM_INBOX = 7;
}

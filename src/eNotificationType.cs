/// <summary>
/// Eleven values 0 to 10, numbered implicitly; Arena is the default.
/// </summary>
public enum eNotificationType : int
{
	Arena,
	Temple,
	Market,
	SoulTimer,
	Train_1,
	Train_2,
	Train_3,
	Craft_1,
	Craft_2,
	Craft_3,
	Rejoin,
}

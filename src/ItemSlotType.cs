/// <summary>
/// Slot flags are powers of two so that slots combine by bitwise OR; for example, Weapon |
/// Accessory is 5.
/// </summary>
[System.Flags]
public enum ItemSlotType : int
{
	Weapon = 1,
	Sheild = 2,
	Accessory = 4,
}

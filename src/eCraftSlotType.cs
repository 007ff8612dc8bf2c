/// <summary>
/// The values start at 1, so the default zero matches no named slot type.
/// </summary>
public enum eCraftSlotType : int
{
	FreeTreasure = 1,	// craft_index 1..3
	Extraction = 2,
	Crafting = 3,
}

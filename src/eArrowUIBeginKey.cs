// The names are the tutorial table strings.
public enum eArrowUIBeginKey : int
{
	hand_index,
	tile_index,
}

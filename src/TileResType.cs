/// <summary>
/// Five tile kinds numbered 0 to 4, with the two team bases at 3 and 4.
/// </summary>
public enum TileResType : int
{
	Tile_Default,
	Tile_AddResource,
	Tile_ForwardBase,
	Tile_TeamBase_1,
	Tile_TeamBase_2,
}

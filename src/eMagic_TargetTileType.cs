public enum eMagic_TargetTileType : int
{
	All_Tile = 1,	// the table value 0 means no tile targeting
	All_One_Tile,
	EmptyTile,
	EmptyTile_WithUnit_WithBaseTile,
	EmptyTile_WithUnit_WithBaseTile_2,
	BaseTile,
	ForwardTile,
	ResourceTile,
	OnPlayerTile,
	Without_EnemyBaseTile,
	SelectVertTile,
	SelectHoriTile,
}

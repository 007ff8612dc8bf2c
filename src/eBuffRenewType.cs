public enum eBuffRenewType : int
{
	eBUT_ReleaseBuff = 0,	// RenewType 0 replaces the older buff (Tile_N), 1 stacks
	Once = 2,
}

public enum eAroundNumber : int
{
	MooreNeighborhood1 = 8,	// FindAroundTile: 4 is the four sides, 8 adds the corners
}

public enum eDeckType : int
{
	Normal = 0,	// type - (0: normal, 1: arena)
}

public enum ItemListingType : int
{
	One = 1,	// ListingType 1..8, the grid types
	Two = 2,
	Three = 3,
	Four = 4,
	Five = 5,
	Six = 6,
	Seven = 7,
	Eight = 8,
}

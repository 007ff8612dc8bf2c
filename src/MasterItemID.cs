public enum MasterItemID : int
{
	CasualPassExp = 4006,	// the exp reward tid of the award cells
}

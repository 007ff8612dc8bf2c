public enum eTutTypeFlow : int
{
	Apply_1 = 1,	// FlowGroup_1
	Apply_2 = 2,	// FlowGroup_2
}

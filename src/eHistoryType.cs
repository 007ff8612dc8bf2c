// Template indices from Start to Turn_B, contiguous.
public enum eHistoryType : int
{
	Start = 0,
	Attack_B,
	Attack_Dual,
	Magic_A,
	Magic_B,
	Unit_A,
	Unit_B,
	Resource_A,
	Resource_B,
	Point_A,
	Point_B,
	Turn_A,
	Turn_B,
}

public enum eTroopType : int
{
	Hero = 0,
    Unit = 1,
	Squad = 2,
}

public enum eSoldierType : int
{ 
	None = 0,
	TroopNormal = 1,	// 일반병. 단일체.
	TroopHeader = 2,	// 병사 묶음. 1개의 몸체.
	/// <summary>
	/// A squad has ten bodies, while a header is one body that stands for the group.
	/// </summary>
	TroopSquad = 3,		// 병사 묶음. 10개의 몸체. 
}

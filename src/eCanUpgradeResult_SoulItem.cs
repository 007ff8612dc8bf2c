/// <summary>
/// Five results numbered 0 to 4, with None as the default zero.
/// </summary>
public enum eCanUpgradeResult_SoulItem : int
{
	None,
	IsNullData,
	NotActivatedCard,
	NotSoulItemTier,
	LowHeroTrainCount,
}

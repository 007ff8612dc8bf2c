/// <summary>
/// CanUpgrade is 0; the eight refusal reasons that follow are numbered 1 to 8.
/// </summary>
public enum eCanUpgradeResult_DefaultItem : int
{
	CanUpgrade,
	Unknown,
	NotActivatedCard,
	IsLockedSlot,
	AlreadyMaxLevel,
	NotEnoughGold,
	NotEnoughEssen,
	NotEnoughItemPieces,
	NotEnoughCardTier,
}

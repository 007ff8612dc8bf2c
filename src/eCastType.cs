public enum eCastType : int
{
	ct_Short = 4,	// ranges match the 4/8/12 range markers (BoardManager)
	ct_Long = 8,
	ct_AchChar = 12,
	ct_RidgerMove = 8,
	ct_RiderCharge = 12,
}

/// <summary>
/// Implicit values count up, with CRAFT_1 = 1 and ARENA = 11. MAX = 12 counts the members and is
/// not a use type.
/// </summary>
public enum eSoulTimeBaseUseType : int
{
	NONE = 0,
	CRAFT_1,
	CRAFT_2,
	CRAFT_3,
	TRAIN_1,
	TRAIN_2,
	TRAIN_3,
	SHOP_1,
	SHOP_2,
	SHOP_3,
	SHOP_4,
	ARENA,
	MAX,
}

/// <summary>
/// Slots are numbered from 1. None = 0 means no slot.
/// </summary>
public enum eTrainSlotNumber : int
{
	None = 0,
	_1st = 1,
	_2nd = 2,
	_3rd = 3,
}

/// <summary>
/// None = -1 keeps the default 0 as Lock.
/// </summary>
public enum eTrainState
{
	None = -1,
	Lock = 0,	//열리지 않은 슬롯.
	Empty = 1,	//열린 슬롯, 비어있어 훈련 진행 할 수 있음.
	Training = 2,	//열린 슬롯, 훈련 진행 중.
	Open = Lock,	// an unopened slot shows the open button or the lock
}

/// <summary>
/// Implicit values count up from 0. The order matters to anything that stores these numbers.
/// </summary>
public enum eTrainableState
{
	None = 0,
	CanTierUp,
	CanTrain,
	CardDataNull,
	AlreadyTraining,
	NotEnoughUserGrade,
	NotEnoughHeroPieces,
	NotActivatedCard,
}

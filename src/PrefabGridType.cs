// Indices into the template list UIMarketPanel_Cash.InitOnce builds: 7 grids, 8 infos, the offer wall.
public enum PrefabGridType : int
{
	Cmn_CashItemGrid_1,
	Cmn_CashItemGrid_2,
	Cmn_CashItemGrid_3,
	Cmn_CashItemGrid_4,
	Cmn_CashItemGrid_5,
	Cmn_CashItemGrid_6,
	Cmn_CashItemGrid_7,
	Cmn_CashItemInfo_1,
	Cmn_CashItemInfo_2,
	Cmn_CashItemInfo_3,
	Cmn_CashItemInfo_4,
	Cmn_CashItemInfo_5,
	Cmn_CashItemInfo_5_1,
	Cmn_CashItemInfo_6,
	Cmn_CashItemInfo_7,
	Cmn_CashOfferWall,
}

// The names are the atlas asset names.
public enum AtlasType : int
{
	None,
	Item_Icon,
	Card,
	CardHeroQuick,
	Card_illust,
	BattleGrade_Icon,
	General_Icon,
	Battle_Icon,
	Grade_Icon,
	Union,
	CashShop,
	All_Atlas,
}

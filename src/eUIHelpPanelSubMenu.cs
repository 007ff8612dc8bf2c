/// <summary>
/// Six values 0 to 5; Baireuk_Guide, at 0, is the default.
/// </summary>
public enum eUIHelpPanelSubMenu : int
{
	Baireuk_Guide,
	Knight_Guide,
	Raven_Guide,
	Witch_Guide,
	Hero_SlotSkill,
	Tactic,
}

public enum QuestRequirementType : int
{
	OneAbilityPower = 1,	// RequirementType 1 is scaled by RequirementRefValue
	WinningStreak,
}

/*
 * SectionType starts at the global eSectionType.SKILL value, and MAGIC is one above it.
 */
namespace TBL.Enum
{
	public static class Skill
	{
		public enum SectionType : int
		{
			SKILL = (int)global::eSectionType.SKILL,
			MAGIC,
		}

		public enum SkillClass1 : int
		{
			PASSIVE,
		}
	}
}

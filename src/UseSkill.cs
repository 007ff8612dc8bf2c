/// <summary>
/// A plain data holder: one unsigned 64-bit card uid and two int tids.
/// </summary>
public class UseSkill
{
	public ulong card_uid;

	public int skill_tid;

	public int card_tid;
}

/*
 * AuraData records an aura's owner, skill, grade, area and buff row; AuraEffectData pairs one with
 * a GameObject.
 */
using UnityEngine;

public class AuraData
{
	public ulong ownerUid;
	public int ownerBuffUid;
	public int skillTid;
	public int grade;
	public SkillAreaType areaType;

	public TBL.DataTable.Buff tblBuff;
}


public class AuraEffectData
{
	public AuraData auraData;
	public GameObject effect;
	public bool initEffect = false;
}

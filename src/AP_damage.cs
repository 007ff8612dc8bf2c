/*
 * Plays one attack result between pawns found by card uid. The flags come from the strong and
 * critical bits, plus Magical when no attacking pawn exists. With an attacker, the
 * highest-priority skill FX plays if skills are listed; otherwise a plain attack waits the fixed
 * attack time, or PlayAttack's returned delay when a replacement animation is set. Without an
 * attacker the target takes damage first and the wait follows. A block or none trigger left on the
 * target is cleared at the end.
 */
using UnityEngine;
using System.Collections;
using static TableUtil;
using System.Collections.Generic;
using TBL;
using FXTable = TBL.FXTable;

public class AP_damage : ActionPacketBase
{
	public BattleNet.AttackAck attack_info;
	
	public AP_damage() {}
	
	public override IEnumerator coExcute()
	{
		Pawn pawnAttacker = BoardManager.Instance.FindPawn(attack_info.attacker_card_uid);
		Pawn pawnTarget = BoardManager.Instance.FindPawn(attack_info.target_card_uid);
		// Flags combine by OR, so strong and critical together give Basic | Counter | Critical.
		eDamageFlag damage_type = eDamageFlag.Basic;
		
		if(attack_info.strong == true)
			damage_type |= eDamageFlag.Counter;
		if(attack_info.critical == true)
			damage_type |= eDamageFlag.Critical;

		if (pawnAttacker != null)
		{
			pawnTarget.SetAniTrigger(CharacterTrigger.block);
		}
		else
		{
			// 일단 마법 데미지
			damage_type |= eDamageFlag.Magical;
		}

		List<int> attack_skills = attack_info.skills;
		if(pawnAttacker != null && attack_skills.Count > 0)
		{
			List<FXTable.Skill> tblSkills = GameUtil.SortSkillFXFromSkillPriority(attack_skills, GameUtil.eSortSkillType.HighToLow);
			// Only the first entry of the high-to-low sort, the highest-priority skill, is played.
			int skillTid = tblSkills[0].ID;
			yield return Util.StartSafeCoroutine(BattleNetPacketManager.Instance, pawnAttacker.coPlaySkillAttack(pawnTarget, (eSkillTid)skillTid, damage_type, attack_info.damage, attack_info.target_hp));
		}
		else if (pawnAttacker != null)
		{
			if (string.IsNullOrEmpty(pawnAttacker.m_replaceAttackAni))
			{
				pawnAttacker.PlayAttack(pawnTarget, damage_type, true);
				yield return new WaitForSeconds(DefinePlayerParam.Instance.AttackAniTime);
				// The target can be removed during the wait, so it is checked again before damage
				// is shown.
				if (pawnTarget != null && pawnTarget.gameObject != null)
				{
					pawnTarget.PlayDamage(damage_type, attack_info.damage, attack_info.target_hp);
				}
			}
			else
			{
				float delay = pawnAttacker.PlayAttack(pawnTarget, damage_type, true);
				yield return new WaitForSeconds(delay);	//차지어택 달래
				if (pawnTarget != null && pawnTarget.gameObject != null)
				{
					pawnTarget.PlayDamage(damage_type, attack_info.damage, attack_info.target_hp);
				}
			}
		}
		else if(attack_info.attacker_card_tid == 1024)
		{
			pawnTarget.PlayDamage(damage_type, attack_info.damage, attack_info.target_hp);
			float delay = TBL.Container<TBL.FXTable.CardManager, TBL.FXTable.Card, int>.GetData(attack_info.attacker_card_tid).CastAfterDelay;
			yield return new WaitForSeconds(delay);	//차지어택 달래
		}
		else
		{
			pawnTarget.PlayDamage(damage_type, attack_info.damage, attack_info.target_hp);
			yield return new WaitForSeconds(DefinePlayerParam.Instance.AttackAniTime);
		}

		//임시방편
		if (pawnTarget.GetAniTrigger() == CharacterTrigger.block || pawnTarget.GetAniTrigger() == CharacterTrigger.none)
		{
			pawnTarget.StopAniTrigger();
		}
		yield break;
	}
}

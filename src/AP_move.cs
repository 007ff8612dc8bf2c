/*
 * Moves the pawn with move_info.card_uid to the given tile. For skill_tid 30 the pawn first awaits
 * the skill on itself, then fires the table's target effect, after its delay if one is set, and
 * moves with no further wait. Any other move waits the fixed MoveTime. A positive gain_item_grade
 * then grants an item at the destination.
 */
using UnityEngine;
using System.Collections;
using static TableUtil;
using TBL;
using FXTable = TBL.FXTable;

public class AP_move : ActionPacketBase
{
	public MoveInfo move_info;
	
	public AP_move() {}
	
	public override IEnumerator coExcute()
	{
		if(move_info.skill_tid == 30)
		{
			FXTable.Skill skillData = TBL.Container<TBL.FXTable.SkillManager, TBL.FXTable.Skill, int>.GetData(move_info.skill_tid);
			
			Pawn movePawn = BoardManager.Instance.FindPawn(move_info.card_uid);
			
			// self casting
			yield return Util.StartSafeCoroutine(BattleNetPacketManager.Instance, movePawn.coUseSkill(move_info.skill_tid, false));
			
			// target effect
			if( skillData.SkillAction_TargetEffectID > 0 )
			{
				if(skillData.SkillAction_TargetEffectDelay > 0)
				{
					// The delayed effect runs on the pawn's own timer, so the move below does not
					// wait for it.
					movePawn.WaitCoroutine(skillData.SkillAction_TargetEffectDelay, () => {
						movePawn.FireEffect(skillData.SkillAction_TargetEffectID);
					});
				}
				else
				{
					movePawn.FireEffect(skillData.SkillAction_TargetEffectID);
				}
			}
			
			BoardManager.Instance.MovePawn(move_info.card_uid, move_info.x, move_info.z, move_info.moveTurn);
		}
		else
		{
			BoardManager.Instance.MovePawn(move_info.card_uid, move_info.x, move_info.z, move_info.moveTurn);
			yield return new WaitForSeconds(DefinePlayerParam.Instance.MoveTime);
		}

		if(move_info.gain_item_grade > 0)
		{
			BattlenetController.Instance.GainItem(move_info.user_uid, move_info.x, move_info.z);
		}

		yield break;
	}
}

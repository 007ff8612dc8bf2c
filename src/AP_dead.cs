/*
 * Removes the pawn with card_uid from the board and, for an opposing pawn, shows its gold at the
 * tile it stood on. When the skill's table ActiveType is 6 and the pawn's m_rateDead is above
 * zero, DeadPawn gets false and the one-second wait is skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AP_dead : ActionPacketBase
{
	
	public ulong card_uid;
	public int gain_gold;
	public int skill_tid;

	public AP_dead() { }
	
	public override IEnumerator coExcute()
	{
		//라스트 틱의 전트는 따로 처리
		if(skill_tid == 55)
			yield break;
		
		
		int dead_x = -1;
		int dead_z = -1;
		
		Pawn deadPawn = BoardManager.Instance.FindPawn(card_uid);
		if(deadPawn == null)
			yield break;
		
		// Gold from the player's own pawns is zeroed, so only opposing deaths reach the HUD call
		// at the end.
		if (deadPawn.Team() == eTeam.MyTeam)
		{
			gain_gold = 0;
		}
		else if (gain_gold > 0)
		{
			dead_x = deadPawn.Data.x;
			dead_z = deadPawn.Data.z;
		}

		if (skill_tid != 0)
		{
			TBL.DataTable.SkillAndItem skillData = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(skill_tid);
			if (skillData.ActiveType == 6 && deadPawn.m_rateDead > 0)
			{
				BoardManager.Instance.DeadPawn(deadPawn, false);
			}
			else
			{
				BoardManager.Instance.DeadPawn(deadPawn, true);
				yield return new WaitForSeconds(1f);
			}
		}
		else
		{
			BoardManager.Instance.DeadPawn(deadPawn, true);
			yield return new WaitForSeconds(1f);
		}

		if (gain_gold > 0)
		{
			// SoulGauge
			UIBattleHudNew hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
			hud.AddGainGold(gain_gold, dead_x, dead_z);
		}
	}
}

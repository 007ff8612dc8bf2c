/*
 * Replaces the data of the pawn with card_uid by board_unit; an opposing pawn that yields gold
 * credits it first on the HUD at its tile.
 */
using UnityEngine;
using System.Collections;

public class AP_changeUnit : ActionPacketBase
{
	public ulong	card_uid;
	public int	skill_tid;
	public int	gain_gold;
	public Net.CardData	board_unit;
	
	public AP_changeUnit() {}
	
	public override IEnumerator coExcute()
	{
		BattlenetController battleController = BattlenetController.Instance;
		Pawn changePawn = BoardManager.Instance.FindPawn(card_uid);
		
		if (gain_gold > 0 && changePawn.Team() != eTeam.MyTeam)
		{
			// SoulGauge
			UIBattleHudNew hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
			hud.AddGainGold(gain_gold, changePawn.Data.x, changePawn.Data.z);
		}

		// The coroutine is started but not awaited, so this packet ends at once and the aura
		// refresh runs later from the coSetData callback.
		Util.StartSafeCoroutine(battleController, changePawn.coSetData(board_unit, ()=> {
			if(BoardManager.Instance != null)
			{
				BoardManager.Instance.UpdateAura();
			}
		}));

		yield break;
	}
}

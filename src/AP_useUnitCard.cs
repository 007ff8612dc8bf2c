/*
 * Plays a unit card: the cost is deducted and the HUD refreshed, the card-use animation is
 * awaited, the card leaves the hand, and the unit is added to the board. A local player without
 * auto guide, observer, replay or auto battle, and with nothing selected, gets the new pawn
 * selected. A couple that was not class-active before gets a class banner and effect. The summon
 * animation, or for a hero with a skill the skill, is awaited before any item gain at its tile.
 */
using UnityEngine;
using System.Collections;

public class AP_useUnitCard : ActionPacketBase
{
	public ulong user_uid;
	public ulong card_uid;
	public int use_card_tid;
	public int x;
	public int z;
	public int gain_item_grade;
	public Net.CardData board_unit;
	public Net.CardData	card_data;
	public int skill_tid;
	
	public AP_useUnitCard() {}
	
	public override IEnumerator coExcute()
	{
		BattlenetController battleController = BattlenetController.Instance;
		BattlenetUser user = battleController.FindUser_With_UserUid(user_uid, true);
		user.ResCount -= GameUtil.CalCost(card_data);
		
		UIManager.Instance.GetUI_N<UIBattleHudNew>().UpdateUI();

		UIBattleHudNew hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
		yield return Util.StartSafeCoroutine(battleController, hud.coUseCardAnimation(user.Team, x, z, card_data, false, false));


		if (user.IsLocalUser)
		{
			battleController.RemoveHand(card_uid);
		}
		else
		{
			hud.RemoveHandCardUI_Enemy();
		}
		user.HandCount -= 1;

		bool preClassActivate = false;
		// Class state is read before coAddPawn runs, searching by uid and then by tile, so the
		// banner shows only on a new activation.
		Pawn prePawn = BoardManager.Instance.FindPawn(board_unit.uid);
		if (prePawn == null)
		{
			prePawn = BoardManager.Instance.FindPawn(board_unit.x, board_unit.z);
		}
		if (prePawn != null)
		{
			preClassActivate = prePawn.IsClassActive();
		}

		float summonTime = 0;
		Pawn newPawn = null;

		// coAddPawn hands back the created pawn through the callback, and every step below relies
		// on newPawn being set.
		yield return Util.StartSafeCoroutine(battleController, BoardManager.Instance.coAddPawn(board_unit, (_pawn) => { newPawn = _pawn; } ));

		if(user.IsLocalUser)
		{
			if(battleController.m_selectedPawn == null && battleController.m_selectedCard == null)
			{
				if (!PlayerPrefsManager.Option.GetGuideAuto() &&
				    !BattleNet.Instance.IsObserver() &&
				    BattleNet.Instance.GetBattleNetMode() != BattleNetMode.replay &&
				    !BattleNet.Instance.IsAutoBattle())
				{
					battleController.SelectPickPawn(newPawn);
				}
			}
		}

		if (newPawn.IsCouple() && !preClassActivate)
		{
			//현재 출시된 카드 중 null class를 강화하는 카드가 사라졌으므로 조건 없이 출력해준다.
			if (user.IsLocalUser)
				UIBattleSkillGrid_A_New.ShowUIHelper(eBattleGridType.ActivateClass, (int)newPawn.m_jobClass, 0);
			else
				UIBattleSkillGrid_B_New.ShowUIHelper(eBattleGridType.ActivateClass, (int)newPawn.m_jobClass, 0);

			//임시.
			if(board_unit.soul_item > 0)
				newPawn.FireEffect(78);
			else
				newPawn.FireEffect(76);
		}


		if(DefineValue.IsHero(card_data.tid))
		{
			if(skill_tid > 0)
			{
				BoardManager.Instance.UpdateAura();
				newPawn.SetAniTrigger_Troops(CharacterTrigger.summon.ToString());
				// A hero with a skill waits for the skill instead, so summonTime stays 0 and the
				// wait below ends at once.
				yield return Util.StartSafeCoroutine(battleController, newPawn.coUseSkill(skill_tid, true));
			}
			else
			{
				summonTime = newPawn.SetAniTrigger(CharacterTrigger.summon);
			}
		}
		else if(newPawn.IsCouple())
		{
			summonTime = newPawn.SetAniTrigger_Troops(CharacterTrigger.summon.ToString());
		}
		else
		{
			summonTime = newPawn.SetAniTrigger(CharacterTrigger.summon);
		}

		yield return new WaitForSeconds(summonTime);

		if(gain_item_grade > 0)
		{
			BattlenetController.Instance.GainItem(user_uid, board_unit.x, board_unit.z);
		}

		yield break;
	}
}

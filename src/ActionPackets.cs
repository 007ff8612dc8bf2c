/*
 * Replays battle events reported by the server on the client, one action packet at a time, each as
 * a coroutine started through coExcute. Each packet reads or changes shared state through the
 * BattlenetController, BoardManager and UIManager singletons: pawns, buffs, hand counts, points
 * and HUD. Where a step is a nested coroutine passed to yield return, the packet waits for it to
 * finish; the returned waits set how long the caller pauses before the next packet.
 * BattleNetPacketWrapper.Create turns a reply type and its JSON body into a list of such packets,
 * and ReplayJson maps a recorded packet name back to a BattleNetPacketReply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TBL;
using TBL.DataTable;
using TBL.FXTable;
using UnityEngine;

/// <summary>
/// Plays one card use in this order: pay the cost, run the skills that affect it, play the card
/// animation, take it out of the hand, then fire the cast camera, sound, effect and target triggers
/// from the FX row. The cost comes from use_card_tid, while everything shown from the animation on
/// uses apply_card_tid.
/// </summary>
public class AP_useMagicCard : ActionPacketBase
{
	public ulong user_uid;

	public ulong card_uid;

	public int use_card_tid;

	public int apply_card_tid;

	public int x;

	public int z;

	/// <summary>
	/// Entries with skill_tid above zero play that pawn's skill. Any other entry only shows its
	/// card_tid in the soul item grid for the pawn's side.
	/// </summary>
	public List<UseSkill> affected_by_skill = new List<UseSkill>();

	public List<ulong> target_list = new List<ulong>();

	public override IEnumerator coExcute()
	{
		BattlenetController battleController = BattlenetController.Instance;
		BattlenetUser user = battleController.FindUser_With_UserUid(user_uid, true);
		UIBattleHudNew hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
		// The cost is subtracted and the HUD refreshed before any animation, so the resource count
		// changes first.
		user.ResCount -= Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(use_card_tid).Cost;
		hud.UpdateUI();
		// For use_card_tid 1012, the used card is shown and a random tactic animation landing on
		// apply_card_tid is awaited before the rest runs.
		if (use_card_tid == 1012)
		{
			if (user.IsLocalUser)
			{
				UIBattleSkillGrid_A_New.ShowUIHelper(eBattleGridType.Tactic, use_card_tid);
			}
			else
			{
				UIBattleSkillGrid_B_New.ShowUIHelper(eBattleGridType.Tactic, use_card_tid);
			}
			yield return Util.StartSafeCoroutine(battleController, hud.coRandomTacticCard_Ani(user.IsLocalUser, apply_card_tid));
		}
		// FindIndex returns -1 when no entry matches. So isEnhanced is true when any entry has
		// skill_tid 12, and isDivined when any has 57. Both are only passed on to
		// coUseCardAnimation.
		bool isEnhanced = affected_by_skill.FindIndex((UseSkill item) => item.skill_tid == 12) != -1;
		bool isDivined = affected_by_skill.FindIndex((UseSkill item) => item.skill_tid == 57) != -1;
		foreach (UseSkill skill in affected_by_skill.Iter())
		{
			// Entries whose pawn is not on the board are skipped. Skills are awaited one by one,
			// so they play in list order.
			Pawn pawn = BoardManager.Instance.FindPawn(skill.card_uid);
			if (pawn != null)
			{
				if (skill.skill_tid > 0)
				{
					yield return Util.StartSafeCoroutine(battleController, pawn.coUseSkill(skill.skill_tid));
				}
				else if (pawn.Team() == eTeam.MyTeam)
				{
					UIBattleSkillGrid_A_New.ShowUIHelper(eBattleGridType.SoulItem, skill.card_tid);
				}
				else
				{
					UIBattleSkillGrid_B_New.ShowUIHelper(eBattleGridType.SoulItem, skill.card_tid);
				}
			}
		}
		// Only tid is set, so the animation gets just the applied card's id.
		Net.CardData card = new Net.CardData();
		card.tid = apply_card_tid;
		yield return Util.StartSafeCoroutine(battleController, hud.coUseCardAnimation(user.Team, x, z, card, isEnhanced, isDivined));
		if (user.IsLocalUser)
		{
			// The local side removes the card from its hand by uid. The opponent side only drops
			// one card from the enemy hand UI. HandCount falls by one in both cases.
			battleController.RemoveHand(card_uid);
			UIBattleSkillGrid_A_New.ShowUIHelper(eBattleGridType.Tactic, apply_card_tid);
		}
		else
		{
			hud.RemoveHandCardUI_Enemy();
			UIBattleSkillGrid_B_New.ShowUIHelper(eBattleGridType.Tactic, apply_card_tid);
		}
		user.HandCount--;
		List<Pawn> targetPawns = new List<Pawn>();
		// A FindPawn result is added even when it is null, so the list keeps one slot per uid in
		// target_list order. Later passes skip the null slots.
		foreach (ulong targetUid in target_list)
		{
			Pawn targetPawn = BoardManager.Instance.FindPawn(targetUid);
			targetPawns.Add(targetPawn);
		}
		TBL.FXTable.Card tblFX = Container<TBL.FXTable.CardManager, TBL.FXTable.Card, int>.GetData(apply_card_tid);
		// With no FX row the coroutine ends here: the hand is already updated, and no camera,
		// sound, effect or wait follows.
		if (tblFX == null)
		{
			yield break;
		}
		Vector3 targetPosition = Vector3.zero;
		// CastEffectAttachRoot picks the anchor: 0 is tile (x, z), 1 is the board's center tile, 2
		// is tile (2, z) and 3 is tile (x, 1). Any other value leaves the position at
		// Vector3.zero.
		if (tblFX.CastEffectAttachRoot == 0)
		{
			targetPosition = BoardManager.Instance.FindTile(x, z).transform.position;
		}
		else if (tblFX.CastEffectAttachRoot == 1)
		{
			targetPosition = BoardManager.Instance.CenterTile().transform.position;
		}
		else if (tblFX.CastEffectAttachRoot == 2)
		{
			targetPosition = BoardManager.Instance.FindTile(2, z).transform.position;
		}
		else if (tblFX.CastEffectAttachRoot == 3)
		{
			targetPosition = BoardManager.Instance.FindTile(x, 1).transform.position;
		}
		// The camera uses the viewing user's team, not the caster's. It is mirrored only when the
		// row has Mirroring 1 and the caster is the opponent. The yield then waits one frame.
		int veiwerTeam = battleController.m_myUser.Team;
		if (!string.IsNullOrEmpty(tblFX.CameraAnimationClip))
		{
			bool isMirror = tblFX.Mirroring == 1 && !user.IsLocalUser;
			battleController.PlayCameraAniWith(apply_card_tid, tblFX.CameraAnimationClip, targetPosition, veiwerTeam, isMirror);
			yield return null;
		}
		if (!string.IsNullOrEmpty(tblFX.CastSoundPath))
		{
			SingletonDestroy<SoundManager>.Instance.PlaySound(tblFX.CastSoundPath, tblFX.CastSoundDelay);
		}
		if (tblFX.CastEffect > 0)
		{
			// An effect with a chain lightning component is played through the positions of the
			// non-null targets, in list order. Other effects are turned instead.
			GameObject effect = SingletonDestroy<EffectInstance>.Instance.FireWorld(tblFX.CastEffect, targetPosition, default(Quaternion));
			JMFX225_chainLightning chainLightning = effect.GetComponent<JMFX225_chainLightning>();
			if (chainLightning != null)
			{
				List<Vector3> targetPositions = new List<Vector3>();
				foreach (Pawn targetPawn in targetPawns)
				{
					if (!(targetPawn == null))
					{
						targetPositions.Add(targetPawn.transform.position);
					}
				}
				chainLightning.Play(targetPositions);
			}
			else
			{
				// Tile-anchored effects are billboarded, and the others are turned 180 degrees
				// when the viewer is on team 2. A mirrored opponent cast adds another 180 degrees.
				// For example, with root 1, viewer on team 2, an opponent caster and Mirroring 1,
				// the two turns add to 360 and the effect keeps its first facing.
				if (tblFX.CastEffectAttachRoot == 0)
				{
					BillboardY.UpdateProcess(effect);
				}
				else if (BattlenetController.Instance.m_myUser.Team == 2)
				{
					effect.transform.Rotate(0f, 180f, 0f);
				}
				if (tblFX.Mirroring == 1 && !user.IsLocalUser)
				{
					effect.transform.Rotate(0f, 180f, 0f);
				}
			}
		}
		// The trigger is set on both the hero and the troop animators. It is stopped after
		// CastAfterDelay, so it lasts that long.
		if (!string.IsNullOrEmpty(tblFX.TargetTrigger))
		{
			foreach (Pawn targetPawn in targetPawns)
			{
				if (!(targetPawn == null))
				{
					targetPawn.SetAniTrigger_Hero(tblFX.TargetTrigger);
					targetPawn.SetAniTrigger_Troops(tblFX.TargetTrigger);
				}
			}
		}
		// Pawns already destroyed during the wait may be null here, so the stop pass checks each
		// one, as the trigger pass before the wait does.
		yield return new WaitForSeconds(tblFX.CastAfterDelay);
		if (!string.IsNullOrEmpty(tblFX.TargetTrigger))
		{
			foreach (Pawn targetPawn in targetPawns.Iter())
			{
				if (!(targetPawn == null))
				{
					targetPawn.StopAniTrigger();
				}
			}
		}
	}
}
public class AP_addUnitBuff : ActionPacketBase
{
	public ulong caster_card_uid;

	public ulong target_card_uid;

	public int skill_tid;

	public BattleNet.Buff buff;

	public override IEnumerator coExcute()
	{
		// BoardManager adds the buff to the target pawn and returns how long this packet then
		// waits.
		float wait = BoardManager.Instance.AddPawnBuff(target_card_uid, buff);
		yield return new WaitForSeconds(wait);
	}
}
public class AP_addTileBuff : ActionPacketBase
{
	public ulong caster_card_uid;

	public int skill_tid;

	public BattleNet.TileBuff tile_buff;

	public override IEnumerator coExcute()
	{
		// Completes in the same frame, so the next packet does not wait on the tile buff.
		BoardManager.Instance.AddTileBuff(tile_buff);
		yield break;
	}
}
public class AP_removeBuffs : ActionPacketBase
{
	public int remove_type;

	public ulong caster_card_uid;

	public int skill_tid;

	public List<int> buff_uids;

	public override IEnumerator coExcute()
	{
		// Type 1 plays the caster's skill first. For each buff it then fires the skill's target
		// effect on the pawn holding that buff and removes the buff, passing true. Any other type
		// only removes the buffs, passing false.
		if (remove_type == 1)
		{
			Pawn casterPawn = BoardManager.Instance.FindPawn(caster_card_uid);
			yield return Util.StartSafeCoroutine(BattleNetPacketManager.Instance, casterPawn.coUseSkill(skill_tid));
			TBL.FXTable.Skill tbl = Container<TBL.FXTable.SkillManager, TBL.FXTable.Skill, int>.GetData(skill_tid);
			foreach (int buffUid in buff_uids)
			{
				if (tbl.SkillAction_TargetEffectID > 0)
				{
					Pawn targetPawn = BoardManager.Instance.FindBuffHasPawn(buffUid);
					if (tbl.SkillAction_TargetEffectDelay > 0f)
					{
						// The delayed effect runs on the pawn's own coroutine, so the loop goes on
						// and removes the buff without waiting for it.
						targetPawn.WaitCoroutine(tbl.SkillAction_TargetEffectDelay, delegate
						{
							targetPawn.FireEffect(tbl.SkillAction_TargetEffectID);
						});
					}
					else
					{
						targetPawn.FireEffect(tbl.SkillAction_TargetEffectID);
					}
				}
				BoardManager.Instance.RemoveBuff(buffUid, true);
			}
		}
		else
		{
			foreach (int buff_uid in buff_uids)
			{
				BoardManager.Instance.RemoveBuff(buff_uid, false);
			}
		}
	}
}
public class AP_recovery : ActionPacketBase
{
	public BattleNet.RecoveryList recovery;

	public override IEnumerator coExcute()
	{
		// For every type but 5, entries with zero soldiers recovered are dropped, and if none
		// remain nothing plays. Type 5 keeps them and always goes on.
		if (recovery.recovery_type != 5)
		{
			recovery.recovery_list.RemoveAll((BattleNet.RecoveryData x) => x.recovery_soldier_count == 0);
			if (recovery.recovery_list.Count <= 0)
			{
				yield break;
			}
		}
		Pawn caster = BoardManager.Instance.FindPawn(recovery.caster_card_uid);
		if (caster != null && recovery.skill_tid > 0)
		{
			yield return Util.StartSafeCoroutine(BattleNetPacketManager.Instance, caster.coUseSkill(recovery.skill_tid));
		}
		SingletonDestroy<SoundManager>.Instance.playSound("sound_Battle_RecoveryUnit", 0f);
		foreach (BattleNet.RecoveryData item in recovery.recovery_list.Iter())
		{
			Pawn recoveryPawn = BoardManager.Instance.FindPawn(item.recovery_card_uid);
			Tile_N recoveryTile = BoardManager.Instance.FindTile(recoveryPawn.Data.x, recoveryPawn.Data.z);
			int effect_tid = TableUtil.DefineEffect.EffectTid_Recovery;
			SingletonDestroy<EffectInstance>.Instance.FireWorld(effect_tid, recoveryTile.transform.position, default(Quaternion));
			int result = item.recovery_soldier_count;
			int max_hp = recoveryPawn.GetMaxHP();
			// Max HP is read before SetHP. When target_hp equals it, the label gets -1 instead of
			// the count. For example, with max 100, target 100 and 20 recovered, the label gets
			// -1; with target 80 it gets 20.
			if (max_hp == item.target_hp)
			{
				result = -1;
			}
			recoveryPawn.SetHP(item.target_hp);
			UIHudTextManager.Instance.CreateHealingLabel(recoveryPawn.Data.x, recoveryPawn.Data.z, result);
		}
		if (caster != null && recovery.skill_tid > 0)
		{
			SkillAndItem tbl_skillAndItem = Container<SkillAndItemManager, SkillAndItem, int>.GetData(recovery.skill_tid);
			// Skills with ActiveType 5 or 7 end without the pause. Every other case, including a
			// missing caster, waits 0.5 seconds.
			if (tbl_skillAndItem.ActiveType == 5 || tbl_skillAndItem.ActiveType == 7)
			{
				yield break;
			}
		}
		yield return new WaitForSeconds(0.5f);
	}
}
public class AP_useEmoticon : ActionPacketBase
{
	public int emoticon_team;

	public int emoticon_index;

	public float delay;

	public int select_emoticon = 1;

	public override IEnumerator coExcute()
	{
		// Waits delay seconds, then shows emoticon select_emoticon, which defaults to 1.
		yield return new WaitForSeconds(delay);
		UIManager.Instance.GetUI_N<UIPopUp_EmotionSelect>().UseEmoticon(select_emoticon, emoticon_team, emoticon_index);
	}
}
public class AP_popupCard : ActionPacketBase
{
	public ulong user_uid;

	public ulong caster_card_uid;

	public Net.CardData card;

	public Net.CardData next_card;

	public override IEnumerator coExcute()
	{
		BattlenetController battleController = BattlenetController.Instance;
		// The card coroutine is started but not awaited. The packet waits only 0.1 seconds, so the
		// card animation overlaps the next packets.
		Util.StartSafeCoroutine(battleController, battleController.coPlayAction_NewCard_My(this));
		yield return new WaitForSeconds(0.1f);
	}
}
public class AP_opponentPopupCard : ActionPacketBase
{
	public ulong user_uid;

	public ulong caster_card_uid;

	public override IEnumerator coExcute()
	{
		BattlenetController battleController = BattlenetController.Instance;
		// As with the local popup, the opponent's card animation runs on without being awaited,
		// and only 0.1 seconds is held.
		Util.StartSafeCoroutine(battleController, battleController.coPlayAction_NewCard_Opponent(this));
		yield return new WaitForSeconds(0.1f);
	}
}
public class AP_activateTileBuff : ActionPacketBase
{
	public int tile_buff_uid;

	public bool remove_tile_buff;

	public int x;

	public int z;

	public override IEnumerator coExcute()
	{
		// The buff is activated before any removal, and the packet waits for the time the
		// activation returns.
		float wait = BoardManager.Instance.ActiveTileBuff(tile_buff_uid, x, z);
		if (remove_tile_buff)
		{
			BoardManager.Instance.RemoveBuff(tile_buff_uid, false);
		}
		yield return new WaitForSeconds(wait);
	}
}
public class AP_activateUnitBuff : ActionPacketBase
{
	public ulong card_uid;

	public int unit_buff_uid;

	public bool remove_unit_buff;

	public override IEnumerator coExcute()
	{
		float wait = 0f;
		// A missing pawn gives a wait of zero, but the removal still runs.
		Pawn pawn = BoardManager.Instance.FindPawn(card_uid);
		if (pawn != null)
		{
			wait = pawn.ActiveBuff(unit_buff_uid);
		}
		if (remove_unit_buff)
		{
			BoardManager.Instance.RemoveBuff(unit_buff_uid, false);
		}
		yield return new WaitForSeconds(wait);
	}
}
public class AP_useSkill : ActionPacketBase
{
	public ulong card_uid;

	public int skill_tid;

	public override IEnumerator coExcute()
	{
		Pawn pawn = BoardManager.Instance.FindPawn(card_uid);
		if (pawn != null)
		{
			yield return Util.StartSafeCoroutine(BattleNetPacketManager.Instance, pawn.coUseSkill(skill_tid));
		}
	}
}
public class AP_setAttackTurn : ActionPacketBase
{
	public ulong card_uid;

	public int attackTurn;

	public override IEnumerator coExcute()
	{
		Pawn pawn = BoardManager.Instance.FindPawn(card_uid);
		pawn.SetAttackTurn(attackTurn);
		yield break;
	}
}
public class AP_nextTurnTime : ActionPacketBase
{
	public double next_turn_time;

	public override IEnumerator coExcute()
	{
		BattlenetUser user = BattlenetController.Instance.m_myUser;
		// The timer uses the local user's IsActiveTurn, whichever side the turn belongs to.
		UIManager.Instance.GetUI_N<UIBattleHudNew>().SetTurnTimer(user.IsActiveTurn, next_turn_time);
		yield break;
	}
}
public class AP_addPoint : ActionPacketBase
{
	public int team;

	public int add_point;

	public int current_point;

	public int x;

	public int z;

	public int add_point_type;

	public int skill_tid;

	public override IEnumerator coExcute()
	{
		BattlenetUser User = BattlenetController.Instance.FindUser_With_UserTeam(team);
		UIBattleHudNew hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
		Tile_N tile = BoardManager.Instance.FindTile(x, z);
		// The skill plays only when the tile holds a pawn, and it is awaited before the point text
		// appears.
		if (skill_tid > 0)
		{
			Pawn pawn = tile.GetPawn();
			if (pawn != null)
			{
				yield return Util.StartSafeCoroutine(BattleNetPacketManager.Instance, pawn.coUseSkill(skill_tid));
			}
		}
		UIHudTextManager.Instance.CreateBattlePoint(User.IsLocalUser, tile);
		// The point value and the HUD change one second later on the HUD's coroutine. The packet
		// holds only 0.1 seconds, so later packets can start first.
		hud.WaitCoroutine(1f, delegate
		{
			User.Point = current_point;
			hud.UpdateUI();
		});
		yield return new WaitForSeconds(0.1f);
	}
}
public class AP_activateSoulItem : ActionPacketBase
{
	public ulong card_uid;

	public int card_tid;

	public override IEnumerator coExcute()
	{
		Pawn pawn = BoardManager.Instance.FindPawn(card_uid);
		// The soul item is shown in the grid for the pawn's side.
		if (pawn.Team() == eTeam.MyTeam)
		{
			UIBattleSkillGrid_A_New.ShowUIHelper(eBattleGridType.SoulItem, card_tid);
		}
		else
		{
			UIBattleSkillGrid_B_New.ShowUIHelper(eBattleGridType.SoulItem, card_tid);
		}
		yield break;
	}
}
[Serializable]
public class MoveInfo
{
	public ulong user_uid;
	public ulong card_uid;
	public int x;
	public int z;
	public int skill_tid;
	public int gain_item_grade;
	public int moveTurn;
}
[Serializable]
public class BattleNetPacketWrapper
{
	public BattleNetPacketReply packet_type;

	public List<ActionPacketBase> action_list = new List<ActionPacketBase>();

	public string json;

	/// <summary>
	/// Always stores the type and the raw JSON. AllHand, AllBoardUnit, EndBattle, EndSingleBattle,
	/// UserLeave, UseEmoticon, UpdateHand and UpdateUnit keep the empty action_list. Every other
	/// type parses the JSON into action packets.
	/// </summary>
	public static BattleNetPacketWrapper Create(BattleNetPacketReply packet_type, string _json)
	{
		BattleNetPacketWrapper battleNetPacketWrapper = new BattleNetPacketWrapper();
		battleNetPacketWrapper.packet_type = packet_type;
		battleNetPacketWrapper.json = _json;
		switch (packet_type)
		{
		case BattleNetPacketReply.AllHand:
		case BattleNetPacketReply.AllBoardUnit:
		case BattleNetPacketReply.EndBattle:
			break;
		default:
			if (packet_type != BattleNetPacketReply.EndSingleBattle && packet_type != BattleNetPacketReply.UserLeave && packet_type != BattleNetPacketReply.UseEmoticon && packet_type != BattleNetPacketReply.UpdateHand && packet_type != BattleNetPacketReply.UpdateUnit)
			{
				battleNetPacketWrapper.action_list = SoulzJson.FromJson_Action<List<ActionPacketBase>>(_json);
			}
			break;
		}
		return battleNetPacketWrapper;
	}
}
public class ReplayJson
{
	public string packet;

	public string json;

	public BattleNetPacketReply GetPacketType()
	{
		BattleNetPacketReply result = BattleNetPacketReply.None;
		// When StringToEnum returns null for the stored name, the result stays None. Otherwise the
		// object is cast to the enum.
		object obj = Util.StringToEnum<BattleNetPacketReply>(packet);
		if (obj == null)
		{
			result = BattleNetPacketReply.None;
		}
		else
		{
			result = (BattleNetPacketReply)obj;
		}
		return result;
	}
}

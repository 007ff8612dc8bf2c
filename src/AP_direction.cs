/*
 * Runs one scripted AI order looked up by action_id in the AIOrder table and branches on its
 * ActionType; a missing order or unlisted type does nothing. Most branches act at once. The delay
 * type waits ActionValue seconds. The tutorial type starts a tutorial group and pauses replay, and
 * the tutorial's end callback lifts that pause, hides the helper and guides, and dequeues this
 * order.
 */
using UnityEngine;
using System.Collections;
using static TableUtil;
using TBL;
using ChallengeTable = TBL.ChallengeTable;

public class AP_direction : ActionPacketBase
{
	public int action_id;
	
	public AP_direction() {}
	
	public override IEnumerator coExcute()
	{
		ChallengeTable.AIOrder ai_order_info = TBL.Container<TBL.ChallengeTable.AIOrderManager, TBL.ChallengeTable.AIOrder, int>.GetData(action_id);
		if(ai_order_info == null) yield break;

		//튜토리얼 처리
		if(ai_order_info.ActionType == 2001)
		{
			int tutgroup_tid = ai_order_info.ActionValueInt;
			// The callback runs per clip: clips before the end show the helper panel, and the end
			// clip undoes the pause set below.
			var tut_check = TutorialManager.Instance.Init(tutgroup_tid, (tutorial_TBL, curr_clip_index, is_tut_end) =>
			{
				if (is_tut_end)
				{
					UIBattleTutorialPanel.HideUIHelper();

					BattlenetController.Instance.HideGuideAll();
					BattlenetController.Instance.DequeueAiOrder(ai_order_info.ID);
					BattleNetPacketManager.Instance.m_pauseReplayChallenge = false;
				}
				else
				{
					UIBattleTutorialPanel.ShowUIHelper(tutorial_TBL, curr_clip_index);
				}
			});

			if (tut_check)
			{
				TutorialManager.Instance.PlayNextClip();

				BattleNetPacketManager.Instance.m_pauseReplayChallenge = true;
			}
		}
		//배틀 끝나는 시간 강제 조절.
		else if(ai_order_info.ActionType == 4)
		{
			// In replay mode no quit request is sent.
			if( !BattlenetController.Instance.isReplayBattleMode() )
				BattlenetController.Instance.ReqQuitBattle();
		}
		//피격 애니메이션 변경.
		else if(ai_order_info.ActionType == 1002)
		{
			// The tile index becomes x/z coordinates; a non-empty string set here makes AP_damage
			// wait on PlayAttack's returned delay for this pawn's later plain attacks.
			TILE_POS tpos = Util.indexToTile(ai_order_info.TargetTileID);
			Pawn find_pawn = BoardManager.Instance.FindPawn(tpos.x, tpos.z);
			if(find_pawn != null)
			{
				find_pawn.m_replaceAttackAni = ai_order_info.ValueString;
			}
		}
		//배틀 시작 카메라 조절 
		else if(ai_order_info.ActionType == 1001)
		{
			if (!string.IsNullOrEmpty(ai_order_info.ValueString))
				BattlenetController.Instance.m_worldManager.PlayCameraAni(ai_order_info.ValueString);
		}
		//카메라 애니 정지 및 위치 초기화.
		else if(ai_order_info.ActionType == 1003)
		{
			Camera world_camera = SoulzMain.Instance.GetWorldCamera();
			// The camera goes back to its local origin and identity rotation only while a battle
			// controller with a world manager exists.
			if (BattlenetController.Instance != null && BattlenetController.Instance.GetWorldManager() != null && world_camera != null)
			{
				world_camera.GetComponent<Animation>().Stop();
				world_camera.transform.localPosition = Vector3.zero;
				world_camera.transform.localRotation = Quaternion.identity;
			}
		}
		//배틀 속도 조절.
		else if(ai_order_info.ActionType == 1101)
		{
			// Example: ActionValue 2 sets timeScale to twice TimeScaleBase; every WaitForSeconds
			// in other packets then runs on this scaled time.
			UnityEngine.Time.timeScale = ai_order_info.ActionValue * TableUtil.Define.TimeScaleBase;
		}
		//딜레이.
		else if(ai_order_info.ActionType == 3001)
		{
			yield return new WaitForSeconds(ai_order_info.ActionValue);
		}
		//카메라 내부 UI 동기화
		else if(ai_order_info.ActionType == 4001)
		{
            BattleCameraAniEvent ev = SoulzMain.Instance.GetWorldCamera().GetComponent<BattleCameraAniEvent>();
            if (ev != null)
            {
                ev.SetActiveUIBattleHudNew(ai_order_info.ActionValueInt);
            }
		}
		//캐릭터 스킬 트리거 동작.
		else if (ai_order_info.ActionType == 5001)
		{
            TILE_POS tpos = Util.indexToTile(ai_order_info.TargetTileID);
            Pawn find_pawn = BoardManager.Instance.FindPawn(tpos.x, tpos.z);
            if (find_pawn != null)
            {
                find_pawn.SetAniTrigger_Hero(ai_order_info.ValueString);
            }
		}
		//카드 조절
		else if(ai_order_info.ActionType == 5)
		{
			var deck_card = UIManager.Instance.GetUI_N<UIBattleHudNew>().GetCardFromTid(ai_order_info.TargetTID);
			BattlenetController.Instance.SelectPickCard(deck_card);
		}
	}
}

/*
 * Applies a resource gain to the user of resource_info.team. In single mode, before the
 * challenge's UIOn turn, only the count is added. Otherwise, when skill_tid is set, the skill of
 * the pawn on the gain tile is awaited first; then the count is added and a floating gain label is
 * shown on that tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AP_addResource : ActionPacketBase
{
	public BattleNet.AddResource resource_info;
	public int buff_tid;
	public int union_tid;
	public int skill_tid;
	
	public AP_addResource() {}
	
	public override IEnumerator coExcute()
	{
		BattlenetUser user =  BattlenetController.Instance.FindUser_With_UserTeam(resource_info.team);

		//싱글모드일 경우 기획서의 요청으로 얻는 해골 초기 UI를 막읍시다.
		//이 처리로인해 투명 얻는 해골은 IncraseRes로, 스킬로 얻는 해골은 AddRes로 보낸다는 전제가 만들어짐.
		if (BattleNet.Instance.IsSingleMode())
		{
			int challenge_tid = BattleNet.Instance.GetChallengeTid();
			var data_raw = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(challenge_tid);
			// Example: with UIOn 3 on turn 2, the count rises silently and no label or skill
			// plays.
			if (data_raw.UIOn > BattlenetController.Instance.GetTurnNumber())
			{
				//강제로 카운팅만 해준다.
				user.ResCount += resource_info.count;
				yield break;
			}
		}


		Tile_N tileObj = BoardManager.Instance.FindTile(resource_info.x, resource_info.z);
		if(skill_tid > 0)
		{
			Pawn pawn = BoardManager.Instance.FindPawn(resource_info.x, resource_info.z);
			if(pawn)
			{
				yield return Util.StartSafeCoroutine(BattleNetPacketManager.Instance, pawn.coUseSkill(skill_tid, false));
			}
		}
		
		user.ResCount += resource_info.count;
		UIHudTextManager.Instance.CreateResGainLabel(user.Team, tileObj, resource_info.count, 1.5f, (skill_tid > 0));
		yield break;
	}
}

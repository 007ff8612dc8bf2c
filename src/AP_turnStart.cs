using System.Collections;
using static TableUtil;
using TBL;

/// <summary>
/// Sets the turn number. On turn 1 in single mode it also runs the mulligan tutorial and then the
/// start tutorial.
/// </summary>
public class AP_turnStart : ActionPacketBase
{
	public int turn;

	public AP_turnStart() { }

	public override IEnumerator coExcute()
	{
		BattlenetController.Instance.SetTurnNumber(turn);

		//툐리얼 중의 토큰 처리를 위해 많이 바뀜.
		//여기서 cip 튜토리얼을 처리함.
		if (BattleNet.Instance.IsSingleMode() && turn == 1)
		{
			int challenge_tid = BattleNet.Instance.GetChallengeTid();
			TBL.TutorialTable.ChallengeTrigger tblChallengeTrigger = TBL.Container<TBL.TutorialTable.ChallengeTriggerManager, TBL.TutorialTable.ChallengeTrigger, int>.GetData(challenge_tid);
			int tutGroupId = -1;

			//-----mulligun-----
			tutGroupId = -1;
			if (tblChallengeTrigger != null)
				tutGroupId = tblChallengeTrigger.TutorialMulligun;

			//mulligun 한번만 해야지 두번하면 튜토리얼이 진행이 안됨....
			//mulliugun 튜토리얼이 끝났으면 멀티건 시작 복귀 밭이 어슷
			if (tutGroupId > 0 && !UITutorialMulligan.s_playOnce)
			{
				bool isTutEnd = false;
				//시작 시점이 공룡 나오는 순간 카드 멀리건으로 이동.
				bool excuteTut = TutorialManager.Instance.Init(tutGroupId, (_tbl, _curr_clip_index, _is_tut_end) => 
				{
					BattlenetController.OnTutorialAction(_tbl, _curr_clip_index, _is_tut_end);
					isTutEnd = _is_tut_end;
				});
				
				if (excuteTut)
				{
					TutorialManager.Instance.PlayNextClip();
				}

				// This blocks the queue until the mulligan tutorial reports its end, or it skips
				// the wait if Init refused the group.
				while (excuteTut && !isTutEnd)
				{
					yield return null;
				}

				UITutorialMulligan.ExplicitDestroy();
			}

			tutGroupId = -1;
			//-----cit-----
			if (tblChallengeTrigger != null)
				tutGroupId = tblChallengeTrigger.Start_Tutorial;
			// The start tutorial is launched without waiting, so later packets keep flowing.
			if (tutGroupId > 0)
			{
				bool excuteTut = TutorialManager.Instance.Init(tutGroupId, (_tbl, _curr_clip_index, _is_tut_end) => BattlenetController.OnTutorialAction(_tbl, _curr_clip_index, _is_tut_end));

				if (excuteTut)
				{
					TutorialManager.Instance.PlayNextClip();
				}
			}
		}

		BattlenetController.Instance.ResetLastShowHandGuideAutoTime();

		yield break;
	}
}

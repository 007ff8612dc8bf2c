/*
 * Sets the resource count of the user on the given team to zero, without animation.
 */
using UnityEngine;
using System.Collections;

public class AP_resetResource : ActionPacketBase
{
	public int team;
	
	public AP_resetResource() {}
	
	public override IEnumerator coExcute()
	{
		BattlenetUser userInfo = BattlenetController.Instance.FindUser_With_UserTeam(team);
		userInfo.ResCount = 0;

		yield break;
	}
}

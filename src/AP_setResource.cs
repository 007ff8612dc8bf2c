/*
 * Overwrites the resource count of the user with user_uid by the packet's absolute value.
 */
using UnityEngine;
using System.Collections;

public class AP_setResource : ActionPacketBase
{
	public ulong	user_uid;
	public int	resource;
	
	public AP_setResource() {}
	
	public override IEnumerator coExcute()
	{
		BattlenetUser userInfo =  BattlenetController.Instance.FindUser_With_UserUid(user_uid);
		userInfo.ResCount = resource;

		yield break;
	}
}

/*
 * Base of the action packets: each subclass overrides coExcute as a coroutine, and action holds
 * the type name that GetActionType parses.
 */
using UnityEngine;
using System.Collections;
using TBL;
using static TableUtil;

public class ActionPacketBase
{
	// ActionDelegater 의 SubClass 네이밍 규칙 : AP_ActionPacketName..
	// 함수 규칙 : CoExcute
	public string	action;
	
	public ActionPacketBase(){}
	
	public virtual IEnumerator coExcute()
	{
		yield break;
	}
	
	public eActionPacketType GetActionType()
	{
		eActionPacketType ret = eActionPacketType.none;
		var en = Util.StringToEnum<eActionPacketType>(action);
		// An action string that does not parse yields none.
		if(en == null)
			ret = eActionPacketType.none;
		else
			ret = (eActionPacketType)en;
		
		return ret;
	}
}

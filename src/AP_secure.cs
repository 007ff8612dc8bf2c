/*
 * Clears the packet BattleNet is waiting on only when both its team and seq_num match this packet;
 * any other packet leaves it in place.
 */
using System.Collections;

public class AP_secure : ActionPacketBase
{
	public int seq_num;
	public int team;
	
	public AP_secure() {}

	public override IEnumerator coExcute()
	{
		if(BattleNet.Instance.m_waitPacket != null &&
		   BattleNet.Instance.m_waitPacket.packet.team == team &&
		   BattleNet.Instance.m_waitPacket.packet.seq_num == seq_num)
		{
			BattleNet.Instance.m_waitPacket = null;
		}

		yield break;
	}
}

/*
 * Overwrites the stored resource, deck and hand counts of both the local and the opposing user
 * with absolute values from the packet, without animation; since each field is replaced rather
 * than added to, applying the same packet twice gives the same state.
 */
using UnityEngine;
using System.Collections;

public class AP_cardAndResource : ActionPacketBase
{
	public int	resource;
	public int deck_count;
	public int hand_count;
	public int oppo_resource;
	public int oppo_deck_count;
	public int oppo_hand_count;
	
	public AP_cardAndResource() {}
	
	public override IEnumerator coExcute()
	{
		BattlenetController.Instance.m_myUser.ResCount = resource;
  		BattlenetController.Instance.m_myUser.DeckCount = deck_count;
  		BattlenetController.Instance.m_myUser.HandCount = hand_count;
  		BattlenetController.Instance.m_opponentUser.ResCount = oppo_resource;
  		BattlenetController.Instance.m_opponentUser.DeckCount = oppo_deck_count;
  		BattlenetController.Instance.m_opponentUser.HandCount = oppo_hand_count;

		yield break;
	}
}

/*
 * Same flow as the board variant but for a hand card: counts are overwritten, next_card is kept
 * only for the local user, and the HUD's coPushDeckFromHand is awaited with the card's uid.
 */
using System.Collections;

public class AP_pushDeckFromHand : ActionPacketBase
{
	public ulong user_uid;
	public Net.CardData card;
	public Net.CardData next_card;
	public int card_tid;
	public int skill_tid;
	public int hand_count;
	public int deck_count;

	public AP_pushDeckFromHand() { }

	public override IEnumerator coExcute()
	{
		BattlenetController battleController = BattlenetController.Instance;
		BattlenetUser user = battleController.FindUser_With_UserUid(user_uid, true);
		UIBattleHudNew hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();

		user.HandCount = hand_count;
		user.DeckCount = deck_count;

		if (user.IsLocalUser)
		{
			BattleNet.Instance.nextCard = next_card;
		}
		
		yield return Util.StartSafeCoroutine(battleController, hud.coPushDeckFromHand(card.uid, user.IsLocalUser));
	}
}

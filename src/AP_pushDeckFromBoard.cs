/*
 * Overwrites a user's hand and deck counts, keeps next_card only for the local user, and awaits
 * the HUD's coPushDeckFromBoard for the card at tile x, z; card_tid and skill_tid are not read
 * here.
 */
using System.Collections;

public class AP_pushDeckFromBoard : ActionPacketBase
{
	public ulong user_uid;
	public Net.CardData card;
	public Net.CardData next_card;
	public int card_tid;
	public int skill_tid;
	public int hand_count;
	public int deck_count;
	public int x;
	public int z;

	public AP_pushDeckFromBoard() { }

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

		yield return Util.StartSafeCoroutine(battleController, hud.coPushDeckFromBoard(card, x, z, user.IsLocalUser));
	}
}

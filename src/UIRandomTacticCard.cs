/*
 * Shows two magic cards side by side, with slot cardA always holding the fixed DRUNKCARD_TID card
 * and slot cardB holding the card passed to SetApplyCard. InitOnce must have created both cards
 * before SetApplyCard is called.
 */
using UnityEngine;

public class UIRandomTacticCard : MonoBehaviour
{
	private UICardMagic_N m_drunkenCard;
	private UICardMagic_N m_applyCard;

	bool is_inited = false;

	const int DRUNKCARD_TID = 1012;

	public void InitOnce()
	{
		if (is_inited)
			return;

		m_drunkenCard = SoulzFactory.Instance.CreateUICardPrefab_Nx2(transform.Find("cardA"), CardCategory.Magic) as UICardMagic_N;
		m_drunkenCard.SetData(DRUNKCARD_TID);

		m_applyCard = SoulzFactory.Instance.CreateUICardPrefab_Nx2(transform.Find("cardB"), CardCategory.Magic) as UICardMagic_N;

		is_inited = true;
	}

	public void SetApplyCard(int _tid)
	{
		m_drunkenCard.SetData(DRUNKCARD_TID);
		m_applyCard.SetData(_tid);
	}
}

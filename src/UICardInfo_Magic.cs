/*
 * Shows a magic card. InitOnce creates the card prefab under Card_root and attaches a tactic info
 * panel, and it must run before any SetData. Every SetData overload resolves a tid and card data,
 * then SetUI pushes both to the card view with the spell description hidden, and passes the tid to
 * the tactic panel.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;

public class UICardInfo_Magic : MonoBehaviour
{
	private int m_tid;
	private CardData m_cardData;

	private UICardMagic_N m_card;


	private UITactic_Info m_tacticInfo;

	public void InitOnce()
	{
		// 마법 카드
		if (is_inited)
			return;

		Transform card_root = transform.Find("Card_root");

		m_card = SoulzFactory.Instance.CreateUICardPrefab_Nx2(card_root, CardCategory.Magic) as UICardMagic_N;


		m_tacticInfo = transform.Find("Tactic_Info").gameObject.AddComponent<UITactic_Info>();
		m_tacticInfo.InitOnce();


		is_inited = true;
	}

	bool is_inited = false;

	public void SetData(CardData _cardData)
	{
		// _cardData must be non-null here, since its tid is read.
		SetData(_cardData.tid, _cardData);
	}

	public void SetData(int _tid)
	{
		CardData cardData = SoulzData.FindCard(_tid);
		SetData(_tid, cardData);
	}

	public void SetData(int _tid, CardData _cardData)
	{
		m_tid = _tid;
		m_cardData = _cardData;
		SetUI();
	}

	public void SetUI()
	{
		m_card.SetData(m_tid, m_cardData);
		m_card.SetActiveSpellDesc(false);

		m_tacticInfo.SetData(m_tid);
	}	
}

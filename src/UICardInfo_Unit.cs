/*
 * Shows a unit card and its class guide. InitOnce creates the card prefab and caches the name,
 * description and three specialty icon and text pairs, and it must run before SetData. Every
 * SetData overload resolves a tid and card data, then SetUI fills the name from the string table.
 * The specialties and description come from the class guide row of the card's job class.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;

public class UICardInfo_Unit : MonoBehaviour
{
	private int m_tid;
	private CardData m_cardData;

	private UICardUnit_N m_card;
	private Text m_cardDesc;
	private Text m_cardName;
	
	//유닛 특화 능력치
	private Image m_ClassSpecialty_Basic;
	private Image m_ClassSpecialty_Active;
	private Image m_ClassSpecialty_Condition;
	private Text m_ClassSpecialtyText_Basic;
	private Text m_ClassSpecialtyText_Active;
	private Text m_ClassSpecialtyText_Condition;

	

	public void InitOnce()
	{
		// 유닛 카드
		if (is_inited)
			return;

		Transform card_root = transform.Find("Card_root");

		m_card = SoulzFactory.Instance.CreateUICardPrefab_Nx2(card_root, CardCategory.Unit) as UICardUnit_N;
		

		m_cardDesc = gameObject.FindChild<Text>("Class_Info/Detail/Detail_text");
		m_cardDesc.text = string.Empty;

		m_cardName = gameObject.FindChild<Text>("Class_Info/Name_text");
		m_cardName.text = string.Empty;




		m_ClassSpecialty_Basic = gameObject.FindChild<Image>("Class_Info/ClassAbility_01/Icon");
		m_ClassSpecialty_Active = gameObject.FindChild<Image>("Class_Info/ClassAbility_02/Icon");
		m_ClassSpecialty_Condition = gameObject.FindChild<Image>("Class_Info/ClassAbility_03/Icon");

		m_ClassSpecialtyText_Basic = gameObject.FindChild<Text>("Class_Info/ClassAbility_01/Detail_text");
		m_ClassSpecialtyText_Active = gameObject.FindChild<Text>("Class_Info/ClassAbility_02/Detail_text");
		m_ClassSpecialtyText_Condition = gameObject.FindChild<Text>("Class_Info/ClassAbility_03/Detail_text");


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
		// The card data found for the tid is passed on as is and forwarded to the card view.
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
		// The name comes from the string table keyed by tid. The card view itself gets both the
		// tid and the card data.
		var m = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.map[m_tid];
		m_cardName.text = m.Name;

		m_card.SetData(m_tid, m_cardData);

		var data = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.map[m_tid];

		// The class guide is keyed by the job class's integer value. Indices 0, 1 and 2 of its
		// icons and strings fill the Basic, Active and Condition rows in that order.
		var data2 = TBL.Container<TBL.GeneralCard.ClassGuideManager, TBL.GeneralCard.ClassGuide, int>.GetData((int)DataTableExtention.GetJobClass(data));

		m_ClassSpecialty_Basic.sprite = AssetBundleManager.Instance.GetSprite(
			AtlasType.Card, data2.IconPath0);

		m_ClassSpecialty_Active.sprite = AssetBundleManager.Instance.GetSprite(
				AtlasType.Card, data2.IconPath1);

		m_ClassSpecialty_Condition.sprite = AssetBundleManager.Instance.GetSprite(
				AtlasType.Card, data2.IconPath2);

		m_ClassSpecialtyText_Basic.text = TableUtil.GetString(data2.DetailString0);
		m_ClassSpecialtyText_Active.text = TableUtil.GetString(data2.DetailString1);
		m_ClassSpecialtyText_Condition.text = TableUtil.GetString(data2.DetailString2);

		// The description text is the class guide's help string, not card-specific text, so cards
		// of the same class share it.
		m_cardDesc.text = TableUtil.GetString(data2.HelpString);
		
	}
}

/*
 * Tactic card widget that adds an illustration, name, optional description, stack count and
 * enhanced/divined markers to the base card. SetUI fills the name and description from the
 * string-table row for the card's ID and then calls UpdateUI, so SetData runs UpdateUI twice. The
 * stack badge appears only when the count is above 1.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;

public class UICardMagic_N : UICardBase_N
{
	Image	m_illust;
	Text	m_spellName;
	Text	m_spellDesc;
    GameObject m_spellDescBg;

	public GameObject	m_spellCountRoot;
    Text m_spellCount;

    GameObject m_Enhanced;
    GameObject m_Divined;
    GameObject m_EnhancedAndDivined;

    public override CardCategory GetCardCategory() { return CardCategory.Magic; }

	/// <summary>
	/// The description text and the three markers are optional. The markers start hidden and are
	/// children of CostAvailable, so they can show only while that object is active.
	/// </summary>
	protected override void InitOnce()
	{
		if (m_init) { return; }

		base.InitOnce();
		m_illust = transform.FindChild<Image>("root/TacticIllust_root/SpellIllustration_image");
		m_spellName = transform.FindChild<Text>("root/SpellName_text");
		if (transform.Find("root/SpellDescription_text") != null)
		{
			m_spellDesc = transform.FindChild<Text>("root/SpellDescription_text");
		}
        m_spellDescBg = transform.Find("root/TextBG").gameObject;
		m_spellCountRoot = transform.Find("root/StackNew").gameObject;
        m_spellCount = transform.FindChild<Text>("root/StackNew/Count_num");

        if (transform.Find("root/CostAvailable/EnhancedTactic") != null)
        {
            m_Enhanced = transform.Find("root/CostAvailable/EnhancedTactic").gameObject;
            m_Enhanced.SetActive(false);
        }
        if (transform.Find("root/CostAvailable/DivinedTactic") != null)
        {
            m_Divined = transform.Find("root/CostAvailable/DivinedTactic").gameObject;
            m_Divined.SetActive(false);
        }
        if (transform.Find("root/CostAvailable/EnhancedAndDivinedTactic") != null)
        {
            m_EnhancedAndDivined = transform.Find("root/CostAvailable/EnhancedAndDivinedTactic").gameObject;
            m_EnhancedAndDivined.SetActive(false);
        }
	}

	public override void	SetUI()
	{
		if (m_tblData == null) { return; }

		base.SetUI();

		// Read by key from the string table with no presence check.
		TBL.StringTable.Card structData = TBL.StringTable.CardManager.map[m_tblData.ID];

		m_illust.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card_illust, m_tblData.Illustration);

		m_spellName.text = structData.Name;
		if (m_spellDesc != null)
		{
			m_spellDesc.text = structData.Text_AbillityDesc();
            m_spellDesc.gameObject.SetActive(true);
		}

        m_spellDescBg.SetActive(true);

        UpdateUI();
	}

	public override void	UpdateUI()
	{
		if (m_tblData == null) { return; }

		base.UpdateUI();

        int spellCount = -1;

        if (m_baseData == null || m_baseData.soldierCount == -1) //카드 보드에는 카운트 표시 없음
        {
            spellCount = m_tblData.StackCount;
        }

		// A count of -1 or 1 hides the badge, though the text is still written; a stack of 3 shows
		// X3.
		m_spellCountRoot.SetActive((1 < spellCount));
		m_spellCount.text = "X" + spellCount;
	}

    /// <summary>
    /// Toggles the description and its background together; the background is required, but the
    /// text may be absent.
    /// </summary>
    public void SetActiveSpellDesc ( bool _active)
    {
        if (m_spellDesc != null)
        {
            m_spellDesc.gameObject.SetActive(_active);
        }
        m_spellDescBg.gameObject.SetActive(_active);
    }

    public void SetEnhancedNDivined(bool _Enhanced, bool _Divined)
    {
        // Only TacticType 1 can show markers; other types force both flags off. At most one marker
        // shows: enhanced alone, divined alone, or the combined one when both flags are true.
        if (m_tblData.TacticType != 1)
        {
            _Enhanced = false;
            _Divined = false;
        }
        if (m_Enhanced != null)
        {
            m_Enhanced.SetActive(_Enhanced == true && _Divined == false);
        }
        if (m_Divined != null)
        {
            m_Divined.SetActive(_Enhanced == true ? false : _Divined == true);
        }
        if (m_EnhancedAndDivined != null)
        {
            m_EnhancedAndDivined.SetActive(_Enhanced == false ? false : _Divined == true);
        }
    }

}

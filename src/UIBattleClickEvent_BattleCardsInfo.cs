/*
 * Shows a detail panel for a battle pawn, with its hero card, unit card or both, its skill slots
 * and seven stat texts. InitOnce looks up the children once and hides both card roots and the plus
 * icon. ShowUI activates the panel and fills it. UpdateUI_Info rebuilds the cards and skills only
 * when the pawn or its couple state changes, and it rewrites the stat texts on every call, which
 * lets the owning popup call it on each periodic refresh.
 */
using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

public class UIBattleClickEvent_BattleCardsInfo : MonoBehaviour
{
    [SerializeField]
    private Pawn m_infoPawn;

    /// <summary>
    /// The couple state seen at the last rebuild. Comparing against it spots a pawn that gains or
    /// loses its pairing while staying the same object.
    /// </summary>
    private bool m_isCouple = false;

    private UISkillSlotList m_SkillSlotList;

    private Transform m_unitRoot;
    private UICardBase_N m_unitCard;

    private Transform m_heroRoot;
    private UICardBase_N m_heroCard;

    private GameObject m_plusIcon;

    private Text m_StatCost;
    private Text m_StatTroop;
    private Text m_StatAttack;
    private Text m_StatDefense;
    private Text m_StatCritical;
    private Text m_StatPierce;
    private Text m_StatDefenseTatic;

    /// <summary>
    /// Public so the owning popup can hit-test screen points against it.
    /// </summary>
    public RectTransform m_blurBG;

    private bool m_inited = false;

    public void InitOnce()
    {
        if (m_inited)
        {
            return;
        }

        m_blurBG = transform.FindChild<RectTransform>("BlurBG");

        m_unitRoot = transform.FindChild<Transform>("CardSkillGrid/Card_Unit_comp_NX2_root");
        m_unitRoot.gameObject.SetActive(false);
        m_heroRoot = transform.FindChild<Transform>("CardSkillGrid/Card_Hero_comp_NX2_root");
        m_heroRoot.gameObject.SetActive(false);

        m_plusIcon = transform.Find("CardSkillGrid/PlusIcon").gameObject;
        m_plusIcon.SetActive(false);

        m_SkillSlotList = transform.Find("CardSkillGrid/SkillSlotList").gameObject.AddComponent<UISkillSlotList>();
        m_SkillSlotList.InitOnce("UICell_SkillAndItemSlot_battle");

        m_StatCost = transform.FindChild<Text>("Stats/Cost/Current_num");
        m_StatTroop = transform.FindChild<Text>("Stats/Troop/Current_num");
        m_StatAttack = transform.FindChild<Text>("Stats/Attack/Current_num");
        m_StatDefense = transform.FindChild<Text>("Stats/Defense/Current_num");
        m_StatCritical = transform.FindChild<Text>("Stats/Critical/Current_num");
        m_StatPierce = transform.FindChild<Text>("Stats/Pierce/Current_num");
        m_StatDefenseTatic = transform.FindChild<Text>("Stats/TacticDefense/Current_num");
        
        m_inited = true;
    }

    public void ShowUI(Pawn _pawn)
    {
        InitOnce();

        gameObject.SetActive(true);
        UpdateUI_Info(_pawn);
    }

    public void UpdateUI_Info(Pawn _pawn)
    {
        if (_pawn == null)
        {
            return;
        }

        // Repeated calls for the same pawn with an unchanged couple state skip card creation and
        // only update the stats.
        if (m_infoPawn != _pawn || m_isCouple != _pawn.IsCouple())
        {
            m_infoPawn = _pawn;
            m_isCouple = _pawn.IsCouple();

            // The old card instances are destroyed before new ones are created, so each root holds
            // at most one card.
            if (m_unitCard != null)
            {
                Util.DestoryGameObject(m_unitCard);
            }
            m_unitCard = null;

            if (m_heroCard != null)
            {
                Util.DestoryGameObject(m_heroCard);
            }
            m_heroCard = null;

            m_unitRoot.gameObject.SetActive(false);
            m_heroRoot.gameObject.SetActive(false);

            // Couple
            if (m_isCouple)
            {
                // A coupled pawn shows two cards side by side with the plus icon: a hero card
                // built from tid with the pawn's data, and a unit card built from soldier_tid with
                // no data.
                m_plusIcon.SetActive(true);
                // Hero
                m_heroRoot.gameObject.SetActive(true);
                m_heroCard = SoulzFactory.Instance.CreateUICardPrefab_N(m_heroRoot,
                      DefineValue.GetCardCategory(m_infoPawn.Data.tid));
                m_heroCard.SetData(m_infoPawn.Data.tid, m_infoPawn.Data);

                // Unit
                m_unitRoot.gameObject.SetActive(true);
                m_unitCard = SoulzFactory.Instance.CreateUICardPrefab_N(m_unitRoot,
                       DefineValue.GetCardCategory(m_infoPawn.Data.soldier_tid));
                m_unitCard.SetData(m_infoPawn.Data.soldier_tid, null);
            }
            // Not Couple
            else
            {
                m_plusIcon.SetActive(false);
                // Hero 
                if (DefineValue.IsHero(m_infoPawn.Data.tid))
                {
                    m_heroRoot.gameObject.SetActive(true);
                    m_heroCard = SoulzFactory.Instance.CreateUICardPrefab_N(m_heroRoot,
                        DefineValue.GetCardCategory(m_infoPawn.Data.tid));
                    m_heroCard.SetData(m_infoPawn.Data.tid, m_infoPawn.Data);
                }
                // Unit
                else
                {
                    m_unitRoot.gameObject.SetActive(true);
                    m_unitCard = SoulzFactory.Instance.CreateUICardPrefab_N(m_unitRoot,
                        DefineValue.GetCardCategory(m_infoPawn.Data.tid));
                    m_unitCard.SetData(m_infoPawn.Data.tid, null);
                }
            }

            m_SkillSlotList.SetData(m_infoPawn.Data);
        }

        // These run on every call, so the stats follow the pawn's changing values even when no
        // rebuild happened.
        m_StatCost.text = m_infoPawn.GetTotalStatValue(StatType.Cost).ToString();
        m_StatTroop.text = m_infoPawn.Data.soldierCount.ToString();
        // The attack text is half the soldier count, using integer division. For example, 15
        // soldiers show as 7.
        m_StatAttack.text = (m_infoPawn.Data.soldierCount / 2).ToString();
        // Percent stats show up to two decimals, so 33.333 shows as "33.33%".
        m_StatDefense.text = m_infoPawn.GetTotalStatValue(StatType.Defense).ToString("0.##") + "%";
        m_StatCritical.text = m_infoPawn.GetTotalStatValue(StatType.Critical).ToString("0.##") + "%";
        m_StatPierce.text = m_infoPawn.GetTotalStatValue(StatType.Pierce).ToString("0.##") + "%";
        m_StatDefenseTatic.text = m_infoPawn.GetTotalStatValue(StatType.DefanseTatic).ToString("0.##") + "%";
    }

    public void HideUI()
    {
        // Only deactivates the panel. The cards stay in place, so reopening for the same pawn
        // reuses them.
        gameObject.SetActive(false);
    }
}

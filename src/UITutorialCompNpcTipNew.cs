/*
 * Shows an NPC speech tooltip in one of three screen positions and, after a delay, a pointing hand
 * beside it. InitOnce wires the Top, Center and Bottom slots and creates the hand guide. Show
 * picks the slot whose enum value equals the row's Tooltip_ResPos and fills its text, NPC name and
 * optional portrait. Update measures the time since Show and parents the hand under that slot's
 * anchor once TutorialGuideWait seconds have passed. InitOnce must run before Show or Hide,
 * because both call ResetHandGuideFlag, which uses the hand guide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using TBL;
using TutorialTable = TBL.TutorialTable;

public class UITutorialCompNpcTipNew : UITutorialCompBase
{
    private GameObject m_NpcImageRoot;
    private Image m_NpcImage; // legacy version 1.0

    /// <summary>
    /// Holds the Time.time at which the tooltip was shown, or -1 while no hand should appear;
    /// Update treats any negative value as off.
    /// </summary>
    float m_tooltipActivateTime;

    Dictionary<eTutorialResPos, TOOLTIP_INFO> m_TooltipDic = new Dictionary<eTutorialResPos, TOOLTIP_INFO>();

    GameObject m_handGuide;
    TutorialTable.Tutorial m_tbl;

    bool m_inited = false;

    public override void InitOnce(eTutorialComponentID _id)
    {
        if (m_inited) return;

        m_ResType = _id;

        m_handGuide = SoulzFactory.Instance.CreateUIHandGuide(transform);
        m_handGuide.SetActive(false);

        // index->Top
        var tip0 = new TOOLTIP_INFO();
        tip0.root = transform.FindChild<Transform>("TooltipRoot_1").gameObject;
        // The inner tooltip panel is forced on here, so its visibility afterwards depends only on
        // the slot root.
        transform.FindChild<Transform>("TooltipRoot_1/UITutorialTooltip").gameObject.SetActive(true);

        tip0.descText = transform.FindChild<Text>("TooltipRoot_1/UITutorialTooltip/Detail_text");
        tip0.npcNameText = transform.FindChild<Text>("TooltipRoot_1/UITutorialTooltip/Name_text");
        tip0.hadnRoot = transform.FindChild<Transform>("Hand_root_1");
        m_TooltipDic.Add(eTutorialResPos.Top, tip0);

        // index->Center
        var tip1 = new TOOLTIP_INFO();
        tip1.root = transform.FindChild<Transform>("TooltipRoot_2").gameObject;
        transform.FindChild<Transform>("TooltipRoot_2/UITutorialTooltip").gameObject.SetActive(true);

        tip1.descText = transform.FindChild<Text>("TooltipRoot_2/UITutorialTooltip/Detail_text");
        tip1.npcNameText = transform.FindChild<Text>("TooltipRoot_2/UITutorialTooltip/Name_text");
        tip1.hadnRoot = transform.FindChild<Transform>("Hand_root_2");
        m_TooltipDic.Add(eTutorialResPos.Center, tip1);

        // ++index --> Bottom
        var tip2 = new TOOLTIP_INFO();
        tip2.root = transform.FindChild<Transform>("TooltipRoot_3").gameObject;
        transform.FindChild<Transform>("TooltipRoot_3/UITutorialTooltip").gameObject.SetActive(true);

        tip2.descText = transform.FindChild<Text>("TooltipRoot_3/UITutorialTooltip/Detail_text");
        tip2.npcNameText = transform.FindChild<Text>("TooltipRoot_3/UITutorialTooltip/Name_text");
        tip2.hadnRoot = transform.FindChild<Transform>("Hand_root_3");
        m_TooltipDic.Add(eTutorialResPos.Bottom, tip2);

        // for legacy version 1.0
        m_NpcImageRoot = transform.FindChild<Transform>("BgRoot").gameObject;
        m_NpcImage = transform.FindChild<Image>("BgRoot/IllustRoot/Image");
        // Cleared so that no portrait shows until a row supplies Tooltip_Image.
        m_NpcImage.sprite = null;

        m_TooltipDic.Values.ToList().ForEach(it => it.root.SetActive(false));

        ResetHandGuideFlag();

        m_inited = true;
    }

    public override void Show(TutorialTable.Tutorial _tbl)
    {
        m_tbl = _tbl;

        // Reset before the checks so a hand from the previous row never carries over, even when
        // this row hides the component.
        ResetHandGuideFlag();

        // 비활성화 혹은 다른 타입
        if (_tbl == null || _tbl.Tooltip_ResType != (int)m_ResType || _tbl.Tooltip_Type != 2)
        {
            gameObject.SetActive(false);
        }

        else
        {
            gameObject.SetActive(true);

            m_tooltipActivateTime = Time.time;

            // index에 맞는 언어셋 활성화
            foreach (KeyValuePair<eTutorialResPos, TOOLTIP_INFO> kvp in m_TooltipDic)
            {
                // Enum values are compared as ints, so Tooltip_ResPos must equal the numeric value
                // of Top, Center or Bottom; any other value leaves all three slots hidden while
                // the component stays active.
                if ((int)kvp.Key != _tbl.Tooltip_ResPos)
                {
                    kvp.Value.root.SetActive(false);
                    continue;
                }

                kvp.Value.root.SetActive(true);

                // Title, Desc
                kvp.Value.descText.text = TableLocalize.Text_Tooltip(_tbl);

                // Name
                int npcID = _tbl.Tooltip_NpcName;
                TBL.StringTable.Card npcRow = null;
                // A non-positive id skips the lookup and, like a missing row, gives an empty name.
                if (npcID > 0)
                {
                    npcRow = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(npcID);
                }
                if (npcRow == null)
                {
                    kvp.Value.npcNameText.text = string.Empty;
                }
                else
                {
                    kvp.Value.npcNameText.text = npcRow.Name;
                }
            }

            // for legacy version 1.0
            if (string.IsNullOrEmpty(_tbl.Tooltip_Image))
            {
                m_NpcImageRoot.SetActive(false);
            }

            else
            {
                // Portrait 
                m_NpcImageRoot.SetActive(true);
                m_NpcImage.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_heroillust, _tbl.Tooltip_Image);
            }
        }
    }

    public override void Hide()
    {
        gameObject.SetActive(false);

        ResetHandGuideFlag();
    }

    void ResetHandGuideFlag()
    {
        m_handGuide.SetActive(false);
        m_tooltipActivateTime = -1;
    }

    public void Update()
    {
        if (m_tbl == null)
        { return; }

        if (m_handGuide == null)
        { return; }

        if (m_tooltipActivateTime < 0f)
        { return; }

        // Example: if TutorialGuideWait is 3 and Show ran at 10.0, the hand appears on the first
        // frame at or after 13.0, and the activeSelf check stops it from being reparented on every
        // later frame.
        float elapsedTime = Time.time - m_tooltipActivateTime;

        if (elapsedTime >= TableUtil.Define.TutorialGuideWait && m_handGuide.activeSelf ==false)
        {
            var resPos = (eTutorialResPos)m_tbl.Tooltip_ResPos;

            if (m_TooltipDic.ContainsKey(resPos))
            {
                var tooltip = m_TooltipDic[resPos];
                tooltip.hadnRoot.gameObject.SetActive(true);

                m_handGuide.transform.SetParent(m_TooltipDic[resPos].hadnRoot, false);
                m_handGuide.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Holds one position's widgets: the panel root, its two text fields and the anchor the hand
    /// guide is parented under.
    /// </summary>
    public struct TOOLTIP_INFO
    {
        public GameObject root;
        public Text descText;
        public Text npcNameText;
        public Transform hadnRoot;
    }
}

/*
 * Shows a system tooltip in one of three positions for rows with Tooltip_Type 1. InitOnce maps
 * Top, Center and Bottom to a panel root and a detail text, then hides all three. Show activates
 * the component, turns on only the root whose enum value equals Tooltip_ResPos and writes the
 * localized tooltip text into it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using TBL;
using TutorialTable = TBL.TutorialTable;

public class UITutorialCompSysTipNew : UITutorialCompBase
{
    bool m_Inited = false;

    Dictionary<eTutorialResPos, TOOLTIP_INFO> m_TooltipDic = new Dictionary<eTutorialResPos, TOOLTIP_INFO>();

    public override void InitOnce(eTutorialComponentID _id)
    {
        if (m_Inited) return;

        m_ResType = _id;

        // index->Top
        var tip0 = new TOOLTIP_INFO();
        tip0.root = transform.FindChild<Transform>("UITutorialSystemTip_1").gameObject;
        tip0.desc = transform.FindChild<Text>("UITutorialSystemTip_1/Detail_text");
        m_TooltipDic.Add(eTutorialResPos.Top, tip0);

        // index->Center
        var tip1 = new TOOLTIP_INFO();
        tip1.root = transform.FindChild<Transform>("UITutorialSystemTip_2").gameObject;
        tip1.desc = transform.FindChild<Text>("UITutorialSystemTip_2/Detail_text");
        m_TooltipDic.Add(eTutorialResPos.Center, tip1);

        // ++index --> Bottom
        var tip2 = new TOOLTIP_INFO();
        tip2.root = transform.FindChild<Transform>("UITutorialSystemTip_3").gameObject;
        tip2.desc = transform.FindChild<Text>("UITutorialSystemTip_3/Detail_text");
        m_TooltipDic.Add(eTutorialResPos.Bottom, tip2);

        m_TooltipDic.Values.ToList().ForEach(it => it.root.SetActive(false));
        m_Inited = true;
    }

    public override void Show(TutorialTable.Tutorial _tbl)
    {
        // Deactivated up front so that a null row or another tooltip type leaves the component
        // hidden.
        gameObject.SetActive(false);

        if (_tbl == null)
        { return; }

        if(_tbl.Tooltip_Type != 1) // 1(주황색) , 2(파란색)
        {
            return;
        }

        gameObject.SetActive(true);

        // index에 맞는 언어셋 활성화
        foreach (KeyValuePair<eTutorialResPos, TOOLTIP_INFO> kvp in m_TooltipDic)
        {
            // A Tooltip_ResPos matching none of the three keys leaves the component active with
            // every panel hidden, and m_ResType is not compared here, unlike in the NPC tooltip.
            if ((int)kvp.Key != _tbl.Tooltip_ResPos)
            {
                kvp.Value.root.SetActive(false);
            }
            else // index와 동일 --> Text 갱신
            {
                kvp.Value.root.SetActive(true);

                // Title, Desc
                kvp.Value.desc.text = TableLocalize.Text_Tooltip(_tbl);
            }
        }
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Holds the panel root for one position and its text field.
    /// </summary>
    public struct TOOLTIP_INFO
    {
        public GameObject root;
        public Text desc;
    }
}

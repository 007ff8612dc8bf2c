/*
 * Shows a small hint under one of this object's direct children, chosen by the row's
 * SmallTip_Path. InitOnce maps each child by its lowercased name and creates one shared hint. Show
 * moves that hint under the matching child and fills in its image and text.
 */
using UnityEngine;
using System.Collections.Generic;

using TBL;
using TutorialTable = TBL.TutorialTable;

public class UITutorialCompSmallTips : UITutorialCompBase
{
    Dictionary<string, Transform> m_tipsRootDic = new Dictionary<string, Transform>();

    UIPart_TutorialSmallHint m_smallHint;

    bool m_inited = false;

    public override void InitOnce(eTutorialComponentID _res_type)
    {
        if (m_inited) return;

        m_tipsRootDic.Clear();

        for(int i=0;i<transform.childCount;i++)
        {
            Transform tr = transform.GetChild(i);
            string key = tr.name.ToLower();
            // Two children whose names differ only in case would make Add throw.
            m_tipsRootDic.Add(key,tr);
        }

        m_smallHint = SoulzFactory.Instance.CreateUI<UIPart_TutorialSmallHint>(transform);
        m_smallHint.InitOnce();

        m_inited = true;
    }

    public override void Show(TutorialTable.Tutorial _tbl)
    {
        // Hidden first, so each early return below leaves the component off.
        gameObject.SetActive(false);

        if (_tbl == null)
        { return; }

        if(_tbl.Tooltip_Type != 3) // 1(주황색), 2(파란색), 3(검은색)
        {
            return;
        }

        if(string.IsNullOrEmpty(_tbl.SmallTip_Path))
        {
            return;
        }

        string key = _tbl.SmallTip_Path.ToLower();

        Transform rootTF = null;
        m_tipsRootDic.TryGetValue(key,out rootTF);

        if(rootTF == null)
        {
            return;
        }

        gameObject.SetActive(true);

        m_smallHint.transform.SetParent(rootTF, false);
        m_smallHint.SetData(_tbl.Tooltip_Image, TableLocalize.Text_Tooltip(_tbl));
    }
}

/*
 * Fills the arena entry guide with the arena's open time windows in local time, sorted by start
 * time. Cells are filled once, on first show. The cancel button closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIPopUp_ArenaEnterGuide : UIPopupBase {

    private bool m_Inited = false;

    public override void InitOnce()
    {
        if (m_Inited) return;
        
        var pairlist = new List<TimePair>();
        for (int i=0; i<TBL.Container<TBL.ArenaTable.ArenaOpenManager, TBL.ArenaTable.ArenaOpen, int>.list.Count; ++i)
        {
            var tbl = TBL.Container<TBL.ArenaTable.ArenaOpenManager, TBL.ArenaTable.ArenaOpen, int>.list[i];
            TimePair tm;
            // The table's StartTime and EndTime are second counts, turned into TimeSpans and then
            // converted by KST2LocalTime.
            tm.startSpan = Util.KST2LocalTime(TimeSpan.FromSeconds(tbl.StartTime));
            tm.endSpan = Util.KST2LocalTime(TimeSpan.FromSeconds(tbl.EndTime));
            pairlist.Add(tm);
        }

        // time sorting
        pairlist.Sort((TimePair l, TimePair r) => {
            return l.startSpan.Ticks.CompareTo(r.startSpan.Ticks);
        });

        for (int i=0; i<pairlist.Count; ++i)
        {
            // Fills cells named UICell_ArenaEnterGuide0, 1, … in order and stops at the first
            // missing one, so extra time windows are not shown.
            if (transform.Find(string.Format("TimeGrid/UICell_ArenaEnterGuide{0}", i)) == null)
            {
                break;
            }
            var tex = transform.FindChild<Text>(string.Format("TimeGrid/UICell_ArenaEnterGuide{0}/Time_text", i));
            var tm = pairlist[i];
            // Each span becomes a DateTime from its ticks so that HH:mm can format it. For
            // example, a 13.5-hour span prints as 13:30, and a span over 24 hours shows only its
            // hour within the day.
            tex.text = string.Format("{0:HH:mm} ~ {1:HH:mm}", new DateTime(tm.startSpan.Ticks), new DateTime(tm.endSpan.Ticks));
        }

        transform.FindChild<UISoulzButton>("Buttons/CancelButton/btn_Area").onClick.AddListener(HideUISelf);
        
        m_Inited = true;
    }

    public static void ShowUIHelper()
    {
        UIManager.Instance.ShowUI_N<UIPopUp_ArenaEnterGuide>();
    }

    public override void ShowUI(params object[] _params)
    {
        base.ShowUI(_params);
        // InitOnce runs after base.ShowUI here. Its guard means the time text is built only on the
        // first show.
        InitOnce();
    }
    public struct TimePair
    {
        // local time
        public TimeSpan startSpan;
        public TimeSpan endSpan;
    }
}

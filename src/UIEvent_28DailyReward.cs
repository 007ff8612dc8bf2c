/*
 * Attendance page driven by the Days28 table. InitOnce builds MAX_CELL cells under
 * ScrollRect/Contents once. ShowUI finds the user's current Days28 row, then fills each cell with
 * one row from that row's group plus the current row itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;


public class UIEvent_28DailyReward : UIEventPageBase {

    private bool is_inited = false;

    /// <summary>
    /// Number of cells created. ShowUI reads m_datas by the same index, so the current group needs
    /// at least this many rows.
    /// </summary>
    private const int MAX_CELL = 28;
    private List<UICell_28DailyReward> m_cells = new List<UICell_28DailyReward>();

    [SerializeField]
    private List<TBL.EventTable.Days28> m_datas = new List<TBL.EventTable.Days28>();


    public override void InitOnce() {
        if( is_inited == true ) {
            return;
        }

        var parent = transform.FindChild<Transform>( "ScrollRect/Contents" );

        m_cells.ClearAndDestroy();

        for (int i = 0; i < MAX_CELL; ++i)
        {
            m_cells.Add(CreateCell( parent ));
        }

        transform.FindChild<UISoulzButton>( "GotoMail/btn_Area" ).onClick.AddListener(OnClick_GotoMail);

        is_inited = true;
    }

    UICell_28DailyReward CreateCell(Transform _parent) {
        var obj = AssetBundleManager.Instance.CreateObject( AssetBundleType.ui, "UICell_28DailyReward" );
        // A failed asset load returns null, and InitOnce still adds it to m_cells; ShowUI's fill
        // loop skips null entries.
        if (obj == null) {
            return null;
        }

        obj.SetActive( false );
        obj.transform.SetParent( _parent, false );

        var cell = obj.AddComponent<UICell_28DailyReward>();

        if (cell != null) {
            cell.InitOnce();
        }


        return cell;
    }

    void OnClick_GotoMail() {
        LobbyController.Instance.Shortcut( LobbyMenu.MailBox );
    }

    public override void ShowUI() {
        InitOnce();

        base.ShowUI();

        var textLeftTime = transform.FindChild<Text>("LeftTime_text");
        textLeftTime.text = string.Empty;

        var empty = transform.Find("EmptyEvent");
        empty.gameObject.SetActive(false);
        var noEvent = transform.Find("EmptyEvent/NoEvent_text");
        noEvent.gameObject.SetActive(false);

        // Wraps the attendance counter by the table size: with 28 rows, an attendance_reward of 30
        // gives 2. The result is then used as the row key for GetData.
        var cur_no = SoulzData.mainData.t_user.attendance_reward % (TBL.Container<TBL.EventTable.Days28Manager, TBL.EventTable.Days28, int>.list.Count);
        var tblAttendanceReward = TBL.Container<TBL.EventTable.Days28Manager, TBL.EventTable.Days28, int>.GetData(cur_no);

        // When no row matches that key, every cell is hidden and the page stays empty.
        if (tblAttendanceReward == null)
        {
            m_cells.ForEach(it => 
            {
                it.gameObject.SetActive(false);
            });

            return;
        }

        m_datas.Clear();
        // Collects every row sharing the current row's GroupID, in table order; cell i gets row i.
        m_datas = TBL.Container<TBL.EventTable.Days28Manager, TBL.EventTable.Days28, int>.list.FindAll(it => it.GroupID == tblAttendanceReward.GroupID);
        for (int i = 0; i < m_cells.Count; i++)
        {
            if (m_cells[i] == null) {
                continue;
            }

            m_cells[i].SetData(m_datas[i], tblAttendanceReward);
        }
    }

    public override void HideUI() {
        base.HideUI();
    }
}

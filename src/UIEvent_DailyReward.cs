/*
 * Seven-day attendance page. InitOnce builds six cells under 1to6days and a seventh under 7thday,
 * so list index 6 is the last day. ShowUI first hides every section, then requests attendance data
 * from the server. In the callback it either shows the empty-event message or fills the reset
 * time, the event period and the seven cells from the response.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


public class UIEvent_DailyReward : UIEventPageBase {

    private bool is_inited = false;
    /// <summary>
    /// Order matters: indexes 0-5 are the 1to6days cells and index 6 is the 7thday cell. A failed
    /// load leaves a null in its slot so the indexes stay aligned.
    /// </summary>
    private List<UICell_DailyReward> cells = new List<UICell_DailyReward>();

    public override void InitOnce() {
        if( is_inited == true ) {
            return;
        }

        var day1_to_day6 = transform.Find("1to6days");

        for(int i=0;i<6;i++) {
            cells.Add(CreateCell(day1_to_day6));
        }

        cells.Add(CreateCell(transform.Find("7thday")));

        transform.FindChild<UISoulzButton>( "GotoMail/btn_Area" ).onClick.AddListener(OnClick_GotoMail);

        is_inited = true;
    }

    UICell_DailyReward CreateCell(Transform _parent) {
        var obj = AssetBundleManager.Instance.CreateObject( AssetBundleType.ui, "UICell_DailyReward" );
        if (obj == null) {
            return null;
        }

        obj.SetActive( false );
        obj.transform.SetParent( _parent, false );

        var cell = obj.AddComponent<UICell_DailyReward>();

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

        // textLeftTime and duration are captured by the callback below, which fills them once the
        // response arrives.
        var textLeftTime = transform.FindChild<Text>("LeftTime_text");
        textLeftTime.text = string.Empty;

        // Every section starts hidden so nothing from a previous show is visible while the request
        // is pending.
        var day1_to_day6 = transform.Find("1to6days");
        day1_to_day6.gameObject.SetActive(false);
        var day7 = transform.Find("7thday");
        day7.gameObject.SetActive(false);
        var empty = transform.Find("EmptyEvent");
        empty.gameObject.SetActive(false);
        var noEvent = transform.Find("EmptyEvent/NoEvent_text");
        noEvent.gameObject.SetActive(false);
        var duration = transform.FindChild<Text>("Duration_num");
        duration.text  = string.Empty;

        Net.Instance.GetAttendanceData((bool notExistEvent, Net.Attendance attendance) =>
        {
            if (notExistEvent)
            {
                var day1_to_day6_notext = transform.Find("1to6days");
                day1_to_day6_notext.gameObject.SetActive(false);
                var day7_notext = transform.Find("7thday");
                day7_notext.gameObject.SetActive(false);
                var empty_notext = transform.Find("EmptyEvent");
                empty_notext.gameObject.SetActive(true);
                var noEvent_notext = transform.Find("EmptyEvent/NoEvent_text");
                noEvent_notext.gameObject.SetActive(true);
                // The no-event message formats string 1100005022 with string 1100005003 as its
                // argument.
                transform.FindChild<Text>("EmptyEvent/NoEvent_text").text = Util.Format(TableUtil.GetString(1100005022), TableUtil.GetString(1100005003));
            }
            else
            {
                var day1_to_day6_text = transform.Find("1to6days");
                day1_to_day6_text.gameObject.SetActive(true);
                var day7_text = transform.Find("7thday");
                day7_text.gameObject.SetActive(true);
                var empty_text = transform.Find("EmptyEvent");
                empty_text.gameObject.SetActive(false);
                var noEvent_text = transform.Find("EmptyEvent/NoEvent_text");
                noEvent_text.gameObject.SetActive(false);

                // Passes a zero offset through KST2LocalTime and formats the resulting ticks as
                // HH:mm, giving the local clock time that corresponds to that zero point.
                var kstToLocalTimeSpan = Util.KST2LocalTime(TimeSpan.FromSeconds(0));
                var dataTimeStr = string.Format("{0:HH:mm}", new DateTime(kstToLocalTimeSpan.Ticks));
                textLeftTime.text = Util.Format(TableUtil.GetString(1100005023), dataTimeStr);

                var startDate = Util.ServerDateTime2LocalDateTime(attendance.start_date);
                var endDate = Util.ServerDateTime2LocalDateTime(attendance.end_date);

                // The period text reads start~end, each side as MM.dd HH:mm after conversion from
                // server time to local time.
                duration.text = startDate.ToString("MM.dd HH:mm")+"~"+endDate.ToString("MM.dd HH:mm");
                // Assumes attendance.contents holds at least seven entries; each cell also
                // receives its day index i.
                for (int i = 0; i < 7; ++i)
                {
                    if (cells[i] == null) {
                        continue;
                    }

                    cells[i].SetData(attendance.contents[i], i);
                }
            }
        });
    }

    public override void HideUI() {
        base.HideUI();
    }
}

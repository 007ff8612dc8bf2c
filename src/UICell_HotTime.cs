/*
 * Shows one hot-time event: its message, its local start and end times, and whether it is under
 * way or still waiting, with the time left for each case. When the event's effect id is in the
 * lobby buff table, the buff's text and icon are also filled in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using static Net;
using TBL;
using TBL.DataTable;
using TBL.EventTable;
using ContianerLobbyBuffer = TBL.Container<TBL.DataTable.LobbyBuffManager, TBL.DataTable.LobbyBuff, int>;

public class UICell_HotTime : MonoBehaviour {

    
    Net.Hottime _data;
    bool is_inited = false;
    public void InitOnce()
    {
        if (is_inited)
            return;
        
        is_inited = true;
    }

    public void SetData(Net.Hottime data)
    {
        InitOnce();
        _data = data;
        gameObject.SetActive(true);
        SoulzData.HottimeDate hottimeDay = SoulzData.GetLocalHottimeDate(data);

        int afterTime;
        // Seconds until the start, which turn negative once the event has begun. For example, a
        // start 90 seconds away gives 90, shows Waiting, and at the Waiting text turns into 1
        // minute through integer division.
        TimeSpan afterts = hottimeDay.start.Subtract(hottimeDay.Now);
        afterTime = (int)afterts.TotalSeconds;

        // Whole minutes until the end, truncated toward zero.
        int runningTime = (int)hottimeDay.end.Subtract(hottimeDay.Now).TotalMinutes;
        transform.Find("Ongoing").gameObject.SetActive(afterTime < 0);
        transform.Find("Waiting").gameObject.SetActive(afterTime >= 0);
        transform.FindChild<Text>("Ongoing/LeftTime_text").text = Util.Format(TableUtil.GetString(1100005015), Util.ConvertMinuteTimeToString(runningTime));
        transform.FindChild<Text>("Waiting/LeftTime2Next_text").text = Util.Format(TableUtil.GetString(1100005016), Util.ConvertMinuteTimeToString((afterTime/60)));
        transform.FindChild<Text>("Title_text").text = _data.msg;
        transform.FindChild<Text>("Duration_num").text = hottimeDay.start.ToString("MM.dd HH:mm") + " ~ " + hottimeDay.end.ToString("MM.dd HH:mm");
        // With no buff row for the effect, the description and icon keep whatever they showed
        // before.
        if(ContianerLobbyBuffer.map.ContainsKey(_data.hottime_effect))
        {

            TBL.DataTable.LobbyBuff hBuff = ContianerLobbyBuffer.map[_data.hottime_effect];
            // Abs shows a negative figure by its size.
            transform.FindChild<Text>("Des_text").text = Util.Format(TableUtil.GetString(hBuff.Hottime_StringPath), Mathf.Abs(_data.application_figures));
            transform.FindChild<Image>("Content_icon").sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon ,hBuff.Hottime_Icon);
        }

    }
  
   
}

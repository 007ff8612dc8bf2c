/*
 * Shows a win-point entry as a single formatted text line.
 */
using UnityEngine;
using UnityEngine.UI;


public class UICell_BattleActionPoint : UICell_BattleActionBase
{

    private Text m_text;

    private bool is_inited;


    public void InitOnce()
    {
        if (is_inited)
            return;

        m_text = transform.FindChild<Text>("WinPoint/text");

        is_inited = true;

    }


    public override void SetData(ActionHistoryBase _data)
    {

        InitOnce();

        base.SetData(_data);

        ActionHistoryPoint Data = m_data as ActionHistoryPoint;

        // Table string 1400010012 is used as a format, with addPoint as the first argument and
        // remainPoint as the second.
        m_text.text = string.Format(TableUtil.GetString(1400010012), Data.addPoint, Data.remainPoint);

    }

}

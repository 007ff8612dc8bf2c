/*
 * Shows a turn-change entry. The turn number is formatted through table string 1000010081, and the
 * user name is written as it stands.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICell_BattleActionTurn : UICell_BattleActionBase
{

    private Text m_turnNum;
    private Text m_userName;

    private bool is_inited;


    public void InitOnce ()
    {
        if (is_inited)
            return;

        m_turnNum           = transform.FindChild<Text>("Turn/Turn_Text");
        m_userName          = transform.FindChild<Text>("Turn/UserName_text");

        is_inited = true;

    }


    public override void SetData(ActionHistoryBase _data)
    {

        InitOnce();

        base.SetData(_data);

        // Both texts were found by InitOnce at the top of this method, so SetData can be the first
        // call made on a new cell.
        ActionHistoryTurn Data = m_data as ActionHistoryTurn;

        m_turnNum.text = string.Format(TableUtil.GetString(1000010081), Data.m_turn);
        m_userName.text = Data.m_userName;

    }

}

/*
 * Shows a resource-gain entry by formatting table string 1000000119 with addResource as its only
 * argument.
 */
using UnityEngine;
using UnityEngine.UI;


public class UICell_BattleActionResource : UICell_BattleActionBase
{

    private Text m_text;

    private bool is_inited;


    public void InitOnce()
    {
        if (is_inited)
            return;

        m_text = transform.FindChild<Text>("Resource/text");

        is_inited = true;

    }


    public override void SetData(ActionHistoryBase _data)
    {

        InitOnce();

        base.SetData(_data);

        // A history entry of another type makes this cast yield null.
        ActionHistoryResource Data = m_data as ActionHistoryResource;

        m_text.text = string.Format(TableUtil.GetString(1000000119), Data.addResource);

    }

}

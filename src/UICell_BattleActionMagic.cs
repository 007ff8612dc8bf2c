/*
 * Shows a magic-card use entry by finding the card for the entry's AP_useMagicCard action and
 * writing its Name into the UseTactic text.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL.StringTable;


public class UICell_BattleActionMagic : UICell_BattleActionBase
{

    private Text m_tacticName;

    private bool is_inited;


    public void InitOnce()
    {
        if (is_inited)
            return;

        m_tacticName = transform.FindChild<Text>("UseTactic/text");

        is_inited = true;

    }


    public override void SetData(ActionHistoryBase _data)
    {

        InitOnce();

        base.SetData(_data);

        // The entry's action is cast here, not the entry itself, so an action of any other type
        // gives null.
        AP_useMagicCard Data = m_data.m_action as AP_useMagicCard;

        m_tacticName.text = TBL.Container<CardManager, Card, int>.GetData(Data.apply_card_tid).Name;
    }

}

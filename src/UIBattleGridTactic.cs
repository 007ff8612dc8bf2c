/*
 * Battle banner that shows a card's name for the given card id, then runs the base timed show.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.StringTable;

public class UIBattleGridTactic : UIBattleGridBase
{
    Text m_cardName;

    public override void InitOnce()
    {
        if (is_inited)
            return;

        base.InitOnce();

        m_cardName = transform.FindChild<Text>("text");

        is_inited = true;
    }

    public void Show(int _cardTid)
    {
        InitOnce();

        Card cTbl = Container<CardManager, Card, int>.GetData(_cardTid);
        m_cardName.text = cTbl.Name;

        Show();
    }
}

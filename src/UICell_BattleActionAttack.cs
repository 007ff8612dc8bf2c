/*
 * Renders one attack entry of the battle history: the target unit, the attacker unit, the damage
 * the target took and a label for that damage. InitOnce adds and initializes a UIBattleAction_Unit
 * on the Target and Attacker children. SetData stores the entry through the base class and casts
 * it to ActionHistoryAttack. It then picks the label from one of two sets of string ids by action
 * packet type, and within a set by damage flags.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL.DataTable;


public class UICell_BattleActionAttack : UICell_BattleActionBase
{
    private UIBattleAction_Unit m_Target_Unit;
    private UIBattleAction_Unit m_Attacker_Unit;
    private Text m_damageNum;
    private Text m_damageType;

    private bool is_inited;

    public void InitOnce()
    {
        if (is_inited)
            return;

        // The is_inited guard keeps AddComponent from running again and stacking a second unit
        // component on the child.
        m_Target_Unit = transform.Find("Target").gameObject.AddComponent<UIBattleAction_Unit>();
        m_Target_Unit.InitOnce();

        m_Attacker_Unit = transform.Find("Attacker").gameObject.AddComponent<UIBattleAction_Unit>();
        m_Attacker_Unit.InitOnce();


        m_damageNum = transform.FindChild<Text>("Attacker/AttackAction/Damage_num");
        m_damageType = transform.FindChild<Text>("Attacker/AttackAction/Type_text");

        is_inited = true;

    }

    public override void SetData(ActionHistoryBase _data)
    {
        InitOnce();

        base.SetData(_data);

        // This reads m_data, which base.SetData has just set, so that call must come first; an
        // entry of another type casts to null.
        ActionHistoryAttack actionHistoryData = m_data as ActionHistoryAttack;

        m_Target_Unit.SetData(actionHistoryData.m_targetUnitTid, actionHistoryData.m_targetJob);
        m_Attacker_Unit.SetData(actionHistoryData.m_attackerUnitTid, actionHistoryData.m_attackerJob);

        m_damageNum.text = actionHistoryData.m_targetDamage.ToString();

        // attackerDamage and damage packets share one set of label ids, and every other packet
        // type uses the second set.
        if
            (actionHistoryData.m_action.GetActionType() == eActionPacketType.attackerDamage
             || actionHistoryData.m_action.GetActionType() == eActionPacketType.damage)
        {
            // Critical is tested before Counter, so an entry with both flags gets the critical
            // label; with neither, the plain label of the branch is used.
            if (actionHistoryData.m_targetDamage_type.HasBitFlag(eDamageFlag.Critical))
            {
                m_damageType.text = TableUtil.GetString(1000010017);
            }
            else if (actionHistoryData.m_targetDamage_type.HasBitFlag(eDamageFlag.Counter))
            {
                m_damageType.text = TableUtil.GetString(1400010002);
            }
            else
            {
                m_damageType.text = TableUtil.GetString(1400010001);
            }
        }
        else
        {
            if (actionHistoryData.m_targetDamage_type.HasBitFlag(eDamageFlag.Critical))
            {
                m_damageType.text = TableUtil.GetString(1000010017);
            }
            else if (actionHistoryData.m_targetDamage_type.HasBitFlag(eDamageFlag.Counter))
            {
                m_damageType.text = TableUtil.GetString(1400010004);
            }
            else
            {
                m_damageType.text = TableUtil.GetString(1400010003);
            }
        }

    }
}

/*
 * Renders an exchange in which both units take damage, using two unit slots A and B, each with a
 * damage number and a label. SetData casts the entry to ActionHistoryAttack and lets m_team decide
 * which slot holds the target. For MyTeam the target goes to A and the attacker to B, otherwise
 * they swap. Labels for the target's damage use the ids the single attack cell uses for damage
 * packets, and labels for the attacker's damage use its other set.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL.DataTable;


public class UICell_BattleActionAttackDual : UICell_BattleActionBase
{
    private UIBattleAction_Unit m_Unit_A;
    private UIBattleAction_Unit m_Unit_B;
    private Text m_damageNum_A;
    private Text m_damageType_A;
    private Text m_damageNum_B;
    private Text m_damageType_B;

    private bool is_inited;

    public void InitOnce()
    {
        if (is_inited)
            return;

        // Both slots share one layout, so the same child paths are read under UnitActionA and
        // UnitActionB.
        m_Unit_A = transform.Find("UnitActionA").gameObject.AddComponent<UIBattleAction_Unit>();
        m_Unit_A.InitOnce();

        m_Unit_B = transform.Find("UnitActionB").gameObject.AddComponent<UIBattleAction_Unit>();
        m_Unit_B.InitOnce();


        m_damageNum_A = transform.FindChild<Text>("UnitActionA/AttackAction/Damage_num");
        m_damageType_A = transform.FindChild<Text>("UnitActionA/AttackAction/Type_text");

        m_damageNum_B = transform.FindChild<Text>("UnitActionB/AttackAction/Damage_num");
        m_damageType_B = transform.FindChild<Text>("UnitActionB/AttackAction/Type_text");

        is_inited = true;

    }

    public override void SetData(ActionHistoryBase _data)
    {
        InitOnce();

        base.SetData(_data);

        ActionHistoryAttack actionHistoryData = m_data as ActionHistoryAttack;

        // In this branch the target unit sits in slot A while the target's damage number and label
        // are written to slot B, and the attacker's damage to slot A. For example, with
        // targetDamage 120 and attackerDamage 30, slot B's number reads 120 and slot A's reads 30.
        if (actionHistoryData.m_team == eTeam.MyTeam)
        {
            m_Unit_A.SetData(actionHistoryData.m_targetUnitTid, actionHistoryData.m_targetJob);
            m_Unit_B.SetData(actionHistoryData.m_attackerUnitTid, actionHistoryData.m_attackerJob);

            m_damageNum_B.text = actionHistoryData.m_targetDamage.ToString();
            m_damageNum_A.text = actionHistoryData.m_attackerDamage.ToString();

            // Critical is tested before Counter, so both flags give the critical label; with
            // neither flag the plain target label is used.
            if (actionHistoryData.m_targetDamage_type.HasBitFlag(eDamageFlag.Critical))
            {
                m_damageType_B.text = TableUtil.GetString(1000010017);
            }
            else if (actionHistoryData.m_targetDamage_type.HasBitFlag(eDamageFlag.Counter))
            {
                m_damageType_B.text = TableUtil.GetString(1400010002);
            }
            else
            {
                m_damageType_B.text = TableUtil.GetString(1400010001);
            }


            // The attacker's own damage takes its Counter and plain labels from different string
            // ids than the target's.
            if (actionHistoryData.m_attackerDamage_type.HasBitFlag(eDamageFlag.Critical))
            {
                m_damageType_A.text = TableUtil.GetString(1000010017);
            }
            else if (actionHistoryData.m_attackerDamage_type.HasBitFlag(eDamageFlag.Counter))
            {
                m_damageType_A.text = TableUtil.GetString(1400010004);
            }
            else
            {
                m_damageType_A.text = TableUtil.GetString(1400010003);
            }

        }
        else
        {
            // This mirrors the MyTeam branch. The attacker is in slot A and the target in slot B,
            // while the target's damage goes to slot A's texts and the attacker's damage to slot
            // B's.
            m_Unit_B.SetData(actionHistoryData.m_targetUnitTid, actionHistoryData.m_targetJob);
            m_Unit_A.SetData(actionHistoryData.m_attackerUnitTid, actionHistoryData.m_attackerJob);

            m_damageNum_A.text = actionHistoryData.m_targetDamage.ToString();
            m_damageNum_B.text = actionHistoryData.m_attackerDamage.ToString();

            if (actionHistoryData.m_targetDamage_type.HasBitFlag(eDamageFlag.Critical))
            {
                m_damageType_A.text = TableUtil.GetString(1000010017);
            }
            else if (actionHistoryData.m_targetDamage_type.HasBitFlag(eDamageFlag.Counter))
            {
                m_damageType_A.text = TableUtil.GetString(1400010002);
            }
            else
            {
                m_damageType_A.text = TableUtil.GetString(1400010001);
            }

            // Critical still takes precedence over Counter, as it does for the target's label.
            if (actionHistoryData.m_attackerDamage_type.HasBitFlag(eDamageFlag.Critical))
            {
                m_damageType_B.text = TableUtil.GetString(1000010017);
            }
            else if (actionHistoryData.m_attackerDamage_type.HasBitFlag(eDamageFlag.Counter))
            {
                m_damageType_B.text = TableUtil.GetString(1400010004);
            }
            else
            {
                m_damageType_B.text = TableUtil.GetString(1400010003);
            }
        }
    }
}

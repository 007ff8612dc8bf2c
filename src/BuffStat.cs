/*
 * Builds a buff's stat block from its table row and grade, then sums blocks with AddValue. Create
 * copies the flag columns as they are and takes each numeric stat from the row, except the one
 * named by AbilityType when the grade is positive. Created blocks are summed into an accumulator,
 * where flags act as counters.
 */
using UnityEngine;
using TBL;
using TBL.DataTable;
using System;
using System.Security.Cryptography;

[Serializable]
public class BuffStat
{
    /// <summary>
    /// Flag fields are counts rather than booleans because AddValue sums them; above zero means at
    /// least one source is active.
    /// </summary>
    public int BuffType;
    public int DoNotAttack;
    public int DoNotMove;
    public int DoNotSkill;
    public int HideAwaken;
    public int DoNotUnitBuff;
    public int DoNotTileBuff;
    public int NonTacticTarget;
    public int ActivateSameClass;
    public int DisableHero;
    public int StealthHero;
    public int BlockTile;

    /// <summary>
    /// Numeric modifiers; in a created block at most one comes from the grade curve, and the rest
    /// come from fixed table columns.
    /// </summary>
    public int CriticalRate;
    public int CriticalDefenseRate;
    public int SpellPower;
    public int SpellResist;
    public int AttackPower;
    public int Healing;
    public int Defense;
    public int PierceDefense;
    public int AddResource;

    public BuffStat()
    {

    }

    /// <summary>
    /// Looks up the table row for the buff id and passes it to the row overload.
    /// </summary>
    public static BuffStat Create(int _tid, int _grade)
    {
        return Create(TBL.DataTable.BuffManager.GetData(_tid), _grade);
    }

    public static BuffStat Create(TBL.DataTable.Buff _tbl, int _grade)
    {
        BuffStat buff = new BuffStat();

        buff.DoNotUnitBuff = _tbl.DoNotUnitBuff;
        buff.DoNotTileBuff = _tbl.DoNotTileBuff;
        buff.NonTacticTarget = _tbl.NonTacticTarget;
        buff.DoNotAttack = _tbl.DoNotAttack;
        buff.DoNotMove = _tbl.DoNotMove;
        buff.DoNotSkill = _tbl.DoNotSkill;
        buff.HideAwaken = _tbl.HideAwaken;
        buff.ActivateSameClass = _tbl.ActivateSameClass;
        buff.StealthHero = _tbl.StealthHero;
        buff.BlockTile = _tbl.BlockTile;
        buff.BuffType = _tbl.BuffType;


        // A positive grade uses GetGradeValue only for the stat whose field name equals
        // AbilityType exactly. For example, grade 3 with AbilityType "Defense" sets Defense to
        // GetGradeValue(3), while every other stat keeps its table value.
        if(_grade > 0)
        {
            if (_tbl.AbilityType == "CriticalRate")
                buff.CriticalRate = _tbl.GetGradeValue(_grade);
            else
                buff.CriticalRate = _tbl.CriticalRate;

            if (_tbl.AbilityType == "CriticalDefenseRate")
                buff.CriticalDefenseRate = _tbl.GetGradeValue(_grade);
            else
                buff.CriticalDefenseRate = _tbl.CriticalDefenseRate;

            if (_tbl.AbilityType == "SpellPower")
                buff.SpellPower = _tbl.GetGradeValue(_grade);
            else
                buff.SpellPower = _tbl.SpellPower;

            if (_tbl.AbilityType == "SpellResist")
                buff.SpellResist = _tbl.GetGradeValue(_grade);
            else
                buff.SpellResist = _tbl.SpellResist;

            if (_tbl.AbilityType == "AttackPower")
                buff.AttackPower = _tbl.GetGradeValue(_grade);
            else
                buff.AttackPower = _tbl.AttackPower;

            if (_tbl.AbilityType == "Healing")
                buff.Healing = _tbl.GetGradeValue(_grade);
            else
                buff.Healing = _tbl.Healing;

            if (_tbl.AbilityType == "Defense")
                buff.Defense = _tbl.GetGradeValue(_grade);
            else
                buff.Defense = _tbl.Defense;

            if (_tbl.AbilityType == "PierceDefense")
                buff.PierceDefense = _tbl.GetGradeValue(_grade);
            else
                buff.PierceDefense = _tbl.PierceDefense;

            if (_tbl.AbilityType == "AddResource")
                buff.AddResource = _tbl.GetGradeValue(_grade);
            else
                buff.AddResource = _tbl.AddResource;
        }
        else
        {
            // With a grade of zero or below, GetGradeValue is never called, so every numeric stat
            // comes straight from the row.
            buff.CriticalRate = _tbl.CriticalRate;
            buff.CriticalDefenseRate = _tbl.CriticalDefenseRate;
            buff.SpellPower = _tbl.SpellPower;
            buff.SpellResist = _tbl.SpellResist;
            buff.AttackPower = _tbl.AttackPower;
            buff.Healing = _tbl.Healing;
            buff.Defense = _tbl.Defense;
            buff.PierceDefense = _tbl.PierceDefense;
            buff.AddResource = _tbl.AddResource;
        }        

        return buff;
    }

    /// <summary>
    /// Adds another block into this one field by field, so repeated calls on one accumulator total
    /// every active buff.
    /// </summary>
    public void AddValue(BuffStat other)
    {
        // If the running total already blocks unit buffs, an incoming type-5 block is dropped
        // whole, flags included. For example, with DoNotUnitBuff at 1, a type-5 block with
        // AttackPower 10 leaves AttackPower unchanged. A type-5 block added before the blocker
        // still counts, so the order of calls matters.
        if (DoNotUnitBuff > 0 && other.BuffType == 5)
        {
            return;
        }

        DoNotUnitBuff += other.DoNotUnitBuff;
        DoNotTileBuff += other.DoNotTileBuff;
        NonTacticTarget += other.NonTacticTarget;
        DoNotAttack += other.DoNotAttack;
        DoNotMove += other.DoNotMove;
        DoNotSkill += other.DoNotSkill;
        HideAwaken += other.HideAwaken;
        ActivateSameClass += other.ActivateSameClass;

        DisableHero += other.DisableHero;
        StealthHero += other.StealthHero;
        BlockTile += other.BlockTile;

        CriticalRate += other.CriticalRate;
        CriticalDefenseRate += other.CriticalDefenseRate;
        SpellPower += other.SpellPower;
        SpellResist += other.SpellResist;
        AttackPower += other.AttackPower;
        Healing += other.Healing;
        Defense += other.Defense;
        PierceDefense += other.PierceDefense;
        AddResource += other.AddResource;
    }
}

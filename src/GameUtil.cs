/*
 * Static helpers for the card game client: they compute hero stats, check whether purchases,
 * training and upgrades are possible, and drive the related popups, sprites, sorting and chat
 * filtering. Stat methods come in layers. A Net.CardData overload resolves table rows (base card,
 * hero default item) and calls a raw-number overload, which adds per-tier training from
 * CalTrainValue and slot bonuses from CalSkillItemStat, then, except for pierce, caps the total
 * using the first DamageFactor row. Soul-item bonuses from CalSoulItemStat are added at the
 * CardData level. Eligibility checks such as CanTrainableCard and CanUpgradeSlot run in a fixed
 * order and report the first failure as an enum, which popup helpers turn into shop or menu
 * shortcuts. The class keeps no state of its own and reads SoulzData.mainData, the table managers
 * and singletons at call time.
 */
using UnityEngine;
using Log = NLib.Log;
using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TBL;
using TBL.DataTable;
using TBL.LanguageTable;
using TBL.ClientTable;
using Action = System.Action;

/// <summary>
/// The class is static and has no fields, so every result depends on the global tables and player
/// data as they stand at the moment of the call.
/// </summary>
public static class GameUtil
{
    /// <summary>
    /// Callback that ShowGotoCashShopPopup invokes with the market menu to open. For example, it
    /// passes Cash_Price when the player agrees to go buy stones and Cash_Price_Gold when they
    /// agree to go buy gold.
    /// </summary>
    public delegate void OnGotoCashShop_Delegate(eMarketMenu _marketMenu);

    public enum eSortSkillType
    {
        LowToHigh,
        HighToLow,
    }

    /// <summary>
    /// Integer division drops the last digit, so 1234 and 1238 both become 123 and match, while
    /// 1234 and 1244 become 123 and 124 and do not. Because division truncates toward zero,
    /// single-digit ids such as 3 and -3 both become 0 and also match.
    /// </summary>
    public static bool CompareBuffTid(int _buff_1, int _buff_2)
    {
        // 타입 분류를 위해서 10의 단위수만 검사한다.
        int tid_1 = _buff_1 / 10;
        int tid_2 = _buff_2 / 10;
        return tid_1 == tid_2;
    }

    /// <summary>
    /// Looks up each skill tid in the FX skill map in input order and leaves out entries that come
    /// back null. The result can therefore be shorter than the input list, and its positions need
    /// not line up with the tids.
    /// </summary>
    public static List<TBL.FXTable.Skill> ToSkillFXDataList(List<int> skill_list)
    {
        List<TBL.FXTable.Skill> new_list = new List<TBL.FXTable.Skill>();
        foreach (int skill in skill_list)
        {
            TBL.FXTable.Skill tbl_data = TBL.FXTable.SkillManager.map[skill];
            if (tbl_data == null)
            {
                continue;
            }
            new_list.Add(tbl_data);
        }
        return new_list;
    }

    /// <summary>
    /// Convenience entry point that turns tids into FX rows before sorting. Any tid whose FX row is
    /// null is dropped before the sort runs.
    /// </summary>
    public static List<TBL.FXTable.Skill> SortSkillFXFromSkillPriority(List<int> _skill_tid_list, eSortSkillType _sort_type)
    {
        List<TBL.FXTable.Skill> skill_data_list = ToSkillFXDataList(_skill_tid_list);
        return SortSkillFXFromSkillPriority(skill_data_list, _sort_type);
    }

    /// <summary>
    /// Sorts a copy so the caller's list keeps its order. List.Sort is not stable, so skills with
    /// equal SkillPriority may come out in any relative order. A sort type that matches neither
    /// branch returns the copy unsorted.
    /// </summary>
    static List<TBL.FXTable.Skill> SortSkillFXFromSkillPriority(List<TBL.FXTable.Skill> _skill_data_list, eSortSkillType _sort_type)
    {
        // 리스트를 동일하게 만들어주기 위해 새로운 리스트 공간 할당
        List<TBL.FXTable.Skill> new_list = new List<TBL.FXTable.Skill>();
        new_list.AddRange(_skill_data_list);

        if (_sort_type == eSortSkillType.LowToHigh)
        {
            new_list.Sort((tbl_a, tbl_b) =>
            {
                return tbl_b.SkillPriority.CompareTo(tbl_a.SkillPriority);
            });
        }
        else if (_sort_type == eSortSkillType.HighToLow)
        {
            new_list.Sort((tbl_a, tbl_b) =>
            {
                return tbl_a.SkillPriority.CompareTo(tbl_b.SkillPriority);
            });
        }

        return new_list;
    }

    /// <summary>
    /// For non-heroes the cost is read straight from the card's own row, with no item or skill
    /// additions. Heroes start from the base card's Cost and add item and skill costs through the
    /// raw overload.
    /// </summary>
    public static int CalCost(Net.CardData _cardData)
    {
        if (!DefineValue.IsHero(_cardData.tid))
        {
            TBL.DataTable.Card tbl_card = TBL.DataTable.CardManager.map[_cardData.tid];
            return tbl_card.Cost;
        }

        // A hero's base cost comes from the row named by base_id, not from the hero's own tid row.
        TBL.DataTable.Card tbl_data = TBL.DataTable.CardManager.map[_cardData.base_id];
        int itemTid = 0;
        var hero = CardManager.GetData(_cardData.tid);
        // A positive soul_item makes the item slot count as the hero's SoulItemID; otherwise the
        // hero row's DefaultItem is used. The chosen tid only affects cost through its
        // AdditionalCost.
        if (0 < _cardData.soul_item)
            itemTid = hero.SoulItemID;
        else
            itemTid = hero.DefaultItem;

        return CalCost(tbl_data.Cost, _cardData.tier, itemTid, _cardData.item_level
            , _cardData.skill1_tid, _cardData.skill1_level
            , _cardData.skill2_tid, _cardData.skill2_level
            , _cardData.skill3_tid, _cardData.skill3_level);
    }

    /// <summary>
    /// Reads slots 0, 1 and 2 by index, so _skillSlots must hold at least three entries.
    /// </summary>
    public static int CalCost(int _costOriginal, int _tier, ItemSlotData _itemSlot, List<SkillSlotData> _skillSlots)
    {
        return CalCost(_costOriginal, _tier, _itemSlot.Tid, _itemSlot.Level
            , _skillSlots[0].Tid, _skillSlots[0].Level
            , _skillSlots[1].Tid, _skillSlots[1].Level
            , _skillSlots[2].Tid, _skillSlots[2].Level);
    }

    /// <summary>
    /// Adds the summed AdditionalCost of the item and skills that the tier has unlocked, rounded
    /// up, then floors the result at 0. Example: base 4 and unlocked additions of 1 and 2 give 4 +
    /// 3 = 7. Since CalSkillItemStat never returns below 0, the additions cannot lower the base
    /// cost.
    /// </summary>
    public static int CalCost(int _costOriginal, int _tier, int _itemTid, int _itemLevel, int _skillTid_0, int _skilllevel_0, int _skillTid_1, int _skilllevel_1, int _skillTid_2, int _skilllevel_2)
    {
        int cost = _costOriginal;

        cost += Mathf.CeilToInt(CalSkillItemStat(_tier, _itemTid, _itemLevel, _skillTid_0, _skilllevel_0, _skillTid_1, _skilllevel_1, _skillTid_2, _skilllevel_2, StatType.Cost));
        return Mathf.Max(0, cost);
    }

    /// <summary>
    /// Works out a base HP figure from the card, then hands it to the raw overload together with
    /// the item and skill levels. The soul-item attack bonus is passed in as an extra percentage.
    /// With _donotSkill set, only base HP and tier are used, and no item, skill or soul bonus is
    /// applied.
    /// </summary>
    public static float CalAttack_N(Net.CardData _cardData, bool _isClassActive, bool _hasBuff, bool _hasDeBuff, bool _donotSkill)
    {
        bool isCouple = GameUtil.IsCouple(_cardData);

        int itemTid = 0;
        int baseHP = 0;
        // A non-negative soldierCount is taken as the HP directly, and no training is added. In
        // this branch a hero still picks up its DefaultItem tid, while a non-hero keeps item tid
        // 0.
        if (0 <= _cardData.soldierCount)
        {
            if (DefineValue.IsHero(_cardData.tid))
            {
                TBL.DataTable.Card tbl_base1 = TBL.DataTable.CardManager.GetData(_cardData.base_id);
                if (tbl_base1 == null)
                {
                    Log.Warning("TBL.DataTable.CardManager.GetData() is null _cardData.base_id : " + _cardData.base_id);
                }

                TBL.DataTable.Card tbl_hero = TBL.DataTable.CardManager.GetData(_cardData.tid);
                itemTid = tbl_hero.DefaultItem;
            }
            baseHP = _cardData.soldierCount;
        }
        else
        {
            int soldier_tid = 0;
            // A single (non-couple) card takes SoldierNum from the base_id row for heroes, or from
            // its own tid row otherwise. Training HP is then added on top.
            if (!isCouple)
            {
                TBL.DataTable.Card tbl_soldier = null;
                if (DefineValue.IsHero(_cardData.tid))
                {
                    tbl_soldier = TBL.DataTable.CardManager.GetData(_cardData.base_id);
                    if (tbl_soldier == null)
                    {
                        Log.Warning("TBL.DataTable.CardManager.GetData() is null _cardData.base_id : " + _cardData.base_id);
                    }

                    TBL.DataTable.Card tbl_hero = TBL.DataTable.CardManager.GetData(_cardData.tid);
                    itemTid = tbl_hero.DefaultItem;
                }
                else
                {
                    tbl_soldier = TBL.DataTable.CardManager.GetData(_cardData.tid);
                    if (tbl_soldier == null)
                    {
                        Log.Warning("TBL.DataTable.CardManager.GetData() is null _cardData.base_id : " + _cardData.base_id);
                    }
                }
                soldier_tid = tbl_soldier.SoldierNum;
            }
            else
            {
                // A couple hero has both a base_id and a soldier_tid, and both rows are fetched so
                // their soldier numbers can be combined below.
                TBL.DataTable.Card tbl_base1 = TBL.DataTable.CardManager.GetData(_cardData.base_id);
                if (tbl_base1 == null)
                {
                    Log.Warning("TBL.DataTable.CardManager.GetData() is null _cardData.base_id : " + _cardData.base_id);
                }

                TBL.DataTable.Card tbl_base2 = TBL.DataTable.CardManager.GetData(_cardData.soldier_tid);
                if (tbl_base2 == null)
                {
                    Log.Warning("TBL.DataTable.CardManager.GetData() is null _cardData.base_id : " + _cardData.soldier_tid);
                }

                if (DefineValue.IsHero(_cardData.tid))
                {
                    TBL.DataTable.Card tbl_hero = TBL.DataTable.CardManager.GetData(_cardData.tid);
                    itemTid = tbl_hero.DefaultItem;
                }

                // Example: soldier numbers 30 and 20 give 50, and CalTrainHP then adds the trained
                // HP for the card's tier and training count.
                soldier_tid = tbl_base1.SoldierNum + tbl_base2.SoldierNum;
            }

            baseHP = CalTrainHP(soldier_tid, _cardData.tier, _cardData.training_cnt);
        }

        // Returns before the soul-item lookup, so this path ignores the item and skill slots as
        // well as the soul bonus.
        if (_donotSkill)
        {
            return CalAttack_N(baseHP, _cardData.tier, 0, 0, 0, 0, 0, 0, 0, 0, 0);
        }

        // The soul value is in percent units, like the slot bonuses. It is added to them before
        // the rate cap in the raw overload, so it shares the MaxAttackRate limit.
        float soulAddFactor = 0;
        if (_cardData.soul_item> 0)
        {
            soulAddFactor = CalSoulItemStat(_cardData, _isClassActive, _hasBuff, _hasDeBuff, StatType.Attack);
        }

        return CalAttack_N(baseHP, _cardData.tier, itemTid, _cardData.item_level
            , _cardData.skill1_tid, _cardData.skill1_level
            , _cardData.skill2_tid, _cardData.skill2_level
            , _cardData.skill3_tid, _cardData.skill3_level, soulAddFactor);
    }

    /// <summary>
    /// Rounds the raw float result up to an int and passes 0 as the extra factor, so this overload
    /// never includes a soul-item bonus.
    /// </summary>
    public static int CalAttack_N(int _baseHP, int _tier, ItemSlotData _itemSlot, List<SkillSlotData> _skillSlots)
    {
        return Mathf.CeilToInt(CalAttack_N(_baseHP, _tier, _itemSlot.Tid, _itemSlot.Level
            , _skillSlots[0].Tid, _skillSlots[0].Level
            , _skillSlots[1].Tid, _skillSlots[1].Level
            , _skillSlots[2].Tid, _skillSlots[2].Level, 0));
    }

    /// <summary>
    /// Example: base HP 100 and DamageFactor.Attack 0.5 give baseAttack 50. Slot bonuses of 20
    /// percent become a rate of 0.2, assuming MaxAttackRate is at least 0.2, and the result is 50 +
    /// 50 × 0.2 = 60. If the first DamageFactor row is null, the method returns 0.
    /// </summary>
    public static float CalAttack_N(int _baseHP, int _tier, 
        int _itemTid, int _itemLevel, 
        int _skillTid_0, int _skilllevel_0, 
        int _skillTid_1, int _skilllevel_1, 
        int _skillTid_2, int _skilllevel_2,
        float _addFactor)
    {
        float attack = 0;

        TBL.DataTable.DamageFactor tbl_damage = TBL.DataTable.DamageFactorManager.list[0];
        if (tbl_damage != null)
        {
            float baseAttack = _baseHP * tbl_damage.Attack;
            float attributeAttack = 0;

            attributeAttack += CalSkillItemStat(_tier, _itemTid, _itemLevel, _skillTid_0, _skilllevel_0, _skillTid_1, _skilllevel_1, _skillTid_2, _skilllevel_2, StatType.Attack);
            attributeAttack += _addFactor;

            // Slot and extra bonuses are summed in percent and turned into a fraction before the
            // cap. With MaxAttackRate 0.5, a 70 percent total still yields a 0.5 rate.
            float rateAttack = Mathf.Min(PercentToRate(attributeAttack), tbl_damage.MaxAttackRate);
            attack = baseAttack + (baseAttack * rateAttack);
        }
        return attack;
    }

    /// <summary>
    /// Defense is a percentage built from the job-class base, training and slot bonuses, plus an
    /// optional soul bonus. It is capped at RateToPercent(1 - MaxDefenseRate) from the first
    /// DamageFactor row.
    /// </summary>
    public static float CalDefense_N(Net.CardData _cardData, bool _isClassActive, bool _hasBuff, bool _hasDeBuff, bool _donotSkill)
    {
        bool isCouple = GameUtil.IsCouple(_cardData);

        TBL.DataTable.Card tbl_defenseInfo = null;
        if (!isCouple)
        {
            if (DefineValue.IsHero(_cardData.tid))
            {
                tbl_defenseInfo = TBL.DataTable.CardManager.GetData(_cardData.base_id);
                if (tbl_defenseInfo == null)
                {
                    Log.Warning("TBL.DataTable.CardManager.GetData() is null _cardData.base_id : " + _cardData.base_id);
                }
            }
            else
            {
                tbl_defenseInfo = TBL.DataTable.CardManager.GetData(_cardData.tid);
                if (tbl_defenseInfo == null)
                {
                    Log.Warning("TBL.DataTable.CardManager.GetData() is null _cardData.base_id : " + _cardData.base_id);
                }
            }
        }
        else
        {
            tbl_defenseInfo = TBL.DataTable.CardManager.GetData(_cardData.base_id);
        }
        // The job class comes from SoulzData.GetJobClass for the card, and it decides whether the
        // spear base or the general base is used.
        eJobClass jobClass = SoulzData.GetJobClass(_cardData);

        int itemTid = 0;
        if (DefineValue.IsHero(_cardData.tid))
        {
            TBL.DataTable.Card tbl_hero = TBL.DataTable.CardManager.GetData(_cardData.tid);
            itemTid = tbl_hero.DefaultItem;
        }

        // With _donotSkill set, the training contribution is still included, because the raw
        // overload always adds CalTrainValue; only item, skill and soul bonuses are removed.
        if (_donotSkill)
        {
            return CalDefense_N(jobClass, _cardData.tier, _cardData.training_cnt, 0, 0, 0, 0, 0, 0, 0, 0);
        }

        float defense = CalDefense_N(jobClass, _cardData.tier, _cardData.training_cnt, itemTid, _cardData.item_level
            , _cardData.skill1_tid, _cardData.skill1_level
            , _cardData.skill2_tid, _cardData.skill2_level
            , _cardData.skill3_tid, _cardData.skill3_level);

        // The soul bonus is added after the raw overload has already capped its result, so the cap
        // is applied a second time below.
        if (_cardData.soul_item > 0)
        {
            defense += CalSoulItemStat(_cardData, _isClassActive, _hasBuff, _hasDeBuff, StatType.Defense);
        }

        TBL.DataTable.DamageFactor tbl_damageFactor = DamageFactorManager.list[0];
        return Mathf.Min(defense, RateToPercent(1f - tbl_damageFactor.MaxDefenseRate));
    }

    public static float CalDefense_N(eJobClass _job, int _tier, int _trainCount, ItemSlotData _itemSlot, List<SkillSlotData> _skillSlots)
    {
        return CalDefense_N(_job, _tier, _trainCount, _itemSlot.Tid, _itemSlot.Level
            , _skillSlots[0].Tid, _skillSlots[0].Level
            , _skillSlots[1].Tid, _skillSlots[1].Level
            , _skillSlots[2].Tid, _skillSlots[2].Level);
    }

    /// <summary>
    /// Example: Defence 0.1 becomes 10 percent through RateToPercent. Adding 2.5 from training and
    /// 5 from slots gives 17.5. With MaxDefenseRate 0.3 the cap is RateToPercent(0.7) = 70, so 17.5
    /// is returned unchanged.
    /// </summary>
    public static float CalDefense_N(eJobClass _job, int _tier, int _trainCount,
        int _itemTid, int _itemLevel ,
        int _skillTid_0, int _skilllevel_0 , 
        int _skillTid_1, int _skilllevel_1 , 
        int _skillTid_2, int _skilllevel_2 )
    {
        float defense = 0f;
        TBL.DataTable.DamageFactor tbl_damageFactor = TBL.DataTable.DamageFactorManager.list[0];
        if (tbl_damageFactor != null)
        {
            float baseValue = 0f;
            // Spear units take SpearDefense as their base; all other job classes use the general
            // Defence value.
            if (_job == eJobClass.Spear)
            {
                baseValue += tbl_damageFactor.SpearDefense;
            }
            else
            {
                baseValue += tbl_damageFactor.Defence;
            }

            float defenseRate = RateToPercent(baseValue);            
            float classValue = CalTrainValue(_tier, _trainCount, StatType.Defense);
            float attrubteValue = 0f;
            attrubteValue += CalSkillItemStat(_tier, _itemTid, _itemLevel, _skillTid_0, _skilllevel_0, _skillTid_1, _skilllevel_1, _skillTid_2, _skilllevel_2, StatType.Defense);

            defense = defenseRate + classValue + attrubteValue;            
        }

        // The cap subtracts MaxDefenseRate from 1 before converting, so a larger MaxDefenseRate
        // gives a lower ceiling.
        return Mathf.Min(defense, RateToPercent(1f - tbl_damageFactor.MaxDefenseRate));
    }

    /// <summary>
    /// Same flow as CalDefense_N, but it uses the tactic-defense training column, the
    /// IncMagicDefence slot function and the MaxTacticDefenseRate cap.
    /// </summary>
    public static float CalDefenseTatic_N(Net.CardData _cardData, bool _isClassActive, bool _hasBuff, bool _hasDeBuff, bool _donotSkill)
    {
        bool isCouple = GameUtil.IsCouple(_cardData);

        TBL.DataTable.Card tbl_defenseInfo = null;
        if (!isCouple)
        {
            if (DefineValue.IsHero(_cardData.tid))
            {
                tbl_defenseInfo = TBL.DataTable.CardManager.GetData(_cardData.base_id);
                if (tbl_defenseInfo == null)
                {
                    Log.Warning("TBL.DataTable.CardManager.GetData() is null _cardData.base_id : " + _cardData.base_id);
                }
            }
            else
            {
                tbl_defenseInfo = TBL.DataTable.CardManager.GetData(_cardData.tid);
                if (tbl_defenseInfo == null)
                {
                    Log.Warning("TBL.DataTable.CardManager.GetData() is null _cardData.base_id : " + _cardData.base_id);
                }
            }
        }
        else
        {
            tbl_defenseInfo = TBL.DataTable.CardManager.GetData(_cardData.base_id);
        }
        eJobClass jobClass = SoulzData.GetJobClass(_cardData);

        int itemTid = 0;
        if (DefineValue.IsHero(_cardData.tid))
        {
            TBL.DataTable.Card tbl_hero = TBL.DataTable.CardManager.GetData(_cardData.tid);
            itemTid = tbl_hero.DefaultItem;
        }

        if (_donotSkill)
        {
            return CalDefenseTatic_N(jobClass, _cardData.tier, _cardData.training_cnt, 0, 0, 0, 0, 0, 0, 0, 0);
        }

        // Soul bonuses whose function type is IncMagicDefence are added here, and the sum is
        // capped again against MaxTacticDefenseRate.
        float defense = CalDefenseTatic_N(jobClass, _cardData.tier, _cardData.training_cnt, itemTid, _cardData.item_level
            , _cardData.skill1_tid, _cardData.skill1_level
            , _cardData.skill2_tid, _cardData.skill2_level
            , _cardData.skill3_tid, _cardData.skill3_level);

        if (_cardData.soul_item > 0)
        {
            defense += CalSoulItemStat(_cardData, _isClassActive, _hasBuff, _hasDeBuff, StatType.DefanseTatic);
        }

        TBL.DataTable.DamageFactor tbl_damageFactor = DamageFactorManager.list[0];
        return Mathf.Min(defense, RateToPercent(1f - tbl_damageFactor.MaxTacticDefenseRate));
    }

    public static float CalDefenseTatic_N(eJobClass _job, int _tier, int _trainCount, ItemSlotData _itemSlot, List<SkillSlotData> _skillSlots)
    {
        return CalDefenseTatic_N(_job, _tier, _trainCount, _itemSlot.Tid, _itemSlot.Level
            , _skillSlots[0].Tid, _skillSlots[0].Level
            , _skillSlots[1].Tid, _skillSlots[1].Level
            , _skillSlots[2].Tid, _skillSlots[2].Level);
    }

    /// <summary>
    /// Example: a Spear with SpearDefense 0.05 starts from 5 percent. A Rider or Archer starts from
    /// 0, so its tactic defense comes only from ResistancePerTrain training and IncMagicDefence
    /// slots.
    /// </summary>
    public static float CalDefenseTatic_N(eJobClass _job, int _tier, int _trainCount, 
        int _item_tid, int _item_level, 
        int _skill_1_tid, int _skill_1_level, 
        int _skill_2_tid, int _skill_2_level, 
        int _skill_3_tid, int _skill_3_level)
    {
        float defense = 0f;

        TBL.DataTable.DamageFactor tbl_damageFactor = TBL.DataTable.DamageFactorManager.list[0];
        if (tbl_damageFactor != null)
        {
            float baseValue = 0f;
            // Only the Spear class gets a base tactic defense; every other class is set to 0 in
            // the else branch.
            if (_job == eJobClass.Spear)
            {
                baseValue = tbl_damageFactor.SpearDefense;
            }
            else
            {
                baseValue = 0;
            }

            float defenseRate = RateToPercent(baseValue);            
            float classValue = CalTrainValue(_tier, _trainCount, StatType.DefanseTatic);
            float attrubteValue = 0;
            attrubteValue += CalSkillItemStat(_tier, _item_tid, _item_level, _skill_1_tid, _skill_1_level, _skill_2_tid, _skill_2_level, _skill_3_tid, _skill_3_level, StatType.DefanseTatic);

            defense = defenseRate + classValue + attrubteValue;
        }

        return Mathf.Min(defense, RateToPercent(1f - tbl_damageFactor.MaxTacticDefenseRate));
    }

    /// <summary>
    /// Critical chance in percent: the DamageFactor base plus training and slots, then an optional
    /// soul bonus. The result is capped at RateToPercent(MaxCriticalRate).
    /// </summary>
    public static float CalCritical_N(Net.CardData _cardData, bool _isClassActive, bool _hasBuff, bool _hasDeBuff, bool _donotSkill)
    {
        int tid_0 = 0;
        if (DefineValue.IsHero(_cardData.tid))
        {
            TBL.DataTable.Card tbl_data = TBL.DataTable.CardManager.GetData(_cardData.tid);
            tid_0 = tbl_data.DefaultItem;
        }

        if (_donotSkill)
        {
            return CalCritical_N(_cardData.tier, _cardData.training_cnt, 0, 0, 0, 0, 0, 0, 0, 0);
        }

        float critical = CalCritical_N(_cardData.tier, _cardData.training_cnt, tid_0, _cardData.item_level
            , _cardData.skill1_tid, _cardData.skill1_level
            , _cardData.skill2_tid, _cardData.skill2_level
            , _cardData.skill3_tid, _cardData.skill3_level);

        if (_cardData.soul_item > 0)
        {
            critical += CalSoulItemStat(_cardData, _isClassActive, _hasBuff, _hasDeBuff, StatType.Critical);
        }

        TBL.DataTable.DamageFactor tbl_damageFactor = DamageFactorManager.list[0];
        // Unlike defense, the critical cap uses MaxCriticalRate directly rather than 1 minus it. A
        // MaxCriticalRate of 0.4 caps critical chance at 40.
        return Mathf.Min(critical, RateToPercent(tbl_damageFactor.MaxCriticalRate));
    }

    public static float CalCritical_N(int _tier, int _trainCount, ItemSlotData _itemSlot, List<SkillSlotData> _skillSlots)
    {
        return CalCritical_N(_tier, _trainCount, _itemSlot.Tid, _itemSlot.Level
            , _skillSlots[0].Tid, _skillSlots[0].Level
            , _skillSlots[1].Tid, _skillSlots[1].Level
            , _skillSlots[2].Tid, _skillSlots[2].Level);
    }

    /// <summary>
    /// Example: Critical 0.05 gives 5, training adds 1.5 and slots add 3, so the total is 9.5. It
    /// is then limited by the MaxCriticalRate cap.
    /// </summary>
    public static float CalCritical_N(int _tier, int _trainCount, int _itemTid, int _itemLevel, int _skillTid_0, int _skilllevel_0, int _skillTid_1, int _skilllevel_1, int _skillTid_2, int _skilllevel_2)
    {
        float critical = 0;

        TBL.DataTable.DamageFactor tbl_dame_factor = TBL.DataTable.DamageFactorManager.list[0];
        if (tbl_dame_factor != null)
        {
            float baseCritical = RateToPercent(tbl_dame_factor.Critical) + CalTrainValue(_tier, _trainCount, StatType.Critical);
            float attribuateCritical = 0;

            attribuateCritical += CalSkillItemStat(_tier, _itemTid, _itemLevel, _skillTid_0, _skilllevel_0, _skillTid_1, _skilllevel_1, _skillTid_2, _skilllevel_2, StatType.Critical);
            critical = baseCritical + attribuateCritical;
        }
        return Mathf.Min(critical, RateToPercent(tbl_dame_factor.MaxCriticalRate));
    }

    /// <summary>
    /// Pierce has no base value from DamageFactor and no cap at any layer, so training, slot and
    /// soul bonuses are simply summed.
    /// </summary>
    public static float CalPierce_N(Net.CardData _cardData, bool _isClassActive, bool _hasBuff, bool _hasDeBuff, bool _donotSkill)
    {
        int tid_0 = 0;
        if (DefineValue.IsHero(_cardData.tid))
        {
            TBL.DataTable.Card tbl_data = TBL.DataTable.CardManager.GetData(_cardData.tid);
            tid_0 = tbl_data.DefaultItem;
        }

        if (_donotSkill)
        {
            return CalPierce_N(_cardData.tier, _cardData.training_cnt, 0, 0, 0, 0, 0, 0, 0, 0);
        }

        float pierce = CalPierce_N(_cardData.tier, _cardData.training_cnt, tid_0, _cardData.item_level
            , _cardData.skill1_tid, _cardData.skill1_level
            , _cardData.skill2_tid, _cardData.skill2_level
            , _cardData.skill3_tid, _cardData.skill3_level);

        if (_cardData.soul_item > 0)
        {
            pierce += CalSoulItemStat(_cardData, _isClassActive, _hasBuff, _hasDeBuff, StatType.Pierce);
        }
        return pierce;

    }

    public static float CalPierce_N(int _tier, int _trainCount, ItemSlotData _itemSlot, List<SkillSlotData> _skillSlots)
    {
        return CalPierce_N(_tier, _trainCount, _itemSlot.Tid, _itemSlot.Level
            , _skillSlots[0].Tid, _skillSlots[0].Level
            , _skillSlots[1].Tid, _skillSlots[1].Level
            , _skillSlots[2].Tid, _skillSlots[2].Level);
    }

    /// <summary>
    /// Returns trained pierce plus unlocked slot pierce. Both parts are non-negative here, because
    /// CalSkillItemStat floors its sum at 0.
    /// </summary>
    public static float CalPierce_N(int _tier, int _trainCount, 
        int _itemTid, int _itemLevel,
        int _skillTid_0, int _skilllevel_0,
        int _skillTid_1, int _skilllevel_1, 
        int _skillTid_2, int _skilllevel_2)
    {
        float pierce = 0;
        float trainedValue = CalTrainValue(_tier, _trainCount, StatType.Pierce);
        float addValue = CalSkillItemStat(_tier, _itemTid, _itemLevel, _skillTid_0, _skilllevel_0, _skillTid_1, _skilllevel_1, _skillTid_2, _skilllevel_2, StatType.Pierce);

        pierce = trainedValue + addValue;        
        return pierce;
    }

    /// <summary>
    /// Trained HP is rounded up before it is added. Example: base 50 with 12.3 trained HP gives 50
    /// + 13 = 63.
    /// </summary>
    public static int CalTrainHP(int _baseHP, int _tier, int _trainNum)
    {
        return _baseHP + Mathf.CeilToInt(CalTrainValue(_tier, _trainNum, StatType.HP));
    }

    /// <summary>
    /// Walks tiers 1 to _tier and credits each tier with the training counts that fall in its band.
    /// Each HeroGrade TrainTimes2Next is treated as a running threshold. Example: thresholds 5
    /// (tier 1) and 12 (tier 2) with _trainCount 8 and _tier 2. Tier 1 gets min(8, 5) = 5, and tier
    /// 2 gets min(8 − 5, 12 − 5) = 3, so the result is 5 × per-train value of tier 1 + 3 ×
    /// per-train value of tier 2.
    /// </summary>
    public static float CalTrainValue(int _tier, int _trainCount, StatType _statType)
    {
        float statValue = 0f;
        int curTrainTimes = 1;
        int prevTrainTimes = 0;

        for (int tier = 1; tier <= _tier; tier++)
        {
            // For tier 1 the previous threshold stays 0. From tier 2 on, it is the prior tier's
            // TrainTimes2Next, which marks where this tier's band starts.
            if (tier > 1)
                prevTrainTimes = TBL.DataTable.HeroGradeManager.map[tier - 1].TrainTimes2Next;

            curTrainTimes = _trainCount - prevTrainTimes;
            TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.map[tier];

            // When the training count has not reached this tier's band, the loop stops, because
            // higher tiers cannot have any counts. Example: _trainCount 3 at tier 2 with tier-1
            // threshold 5 gives −2, so the loop breaks.
            if (curTrainTimes < 0)
                break;

            // The count in a tier is clipped to the width of that tier's band, so surplus training
            // carries on to the next tier instead of being counted twice.
            if (curTrainTimes > tbl_hero_grade.TrainTimes2Next - prevTrainTimes)
                curTrainTimes = tbl_hero_grade.TrainTimes2Next - prevTrainTimes;

            // Only HP, Critical, Defense, Pierce and DefanseTatic have per-train columns. Attack
            // or Cost add nothing and yield 0.
            switch (_statType)
            {
                case StatType.HP:
                    statValue += tbl_hero_grade.HPPerTrain * curTrainTimes;
                    break;
                case StatType.Critical:
                    statValue += tbl_hero_grade.CriticalPerTrain * curTrainTimes;
                    break;
                case StatType.Defense:
                    statValue += tbl_hero_grade.DefensePerTrain * curTrainTimes;
                    break;
                case StatType.Pierce:
                    statValue += tbl_hero_grade.PiercePerTrain * curTrainTimes;
                    break;
                case StatType.DefanseTatic:
                    statValue += tbl_hero_grade.ResistancePerTrain * curTrainTimes;
                    break;
            }
        }
        return statValue;
    }

    /// <summary>
    /// Sums the requested stat over the item slot and the three skill slots, counting a slot only
    /// once the hero tier reaches its unlock tier from the first InitData row. The total is floored
    /// at 0.
    /// </summary>
    public static float CalSkillItemStat(int _tier, int _itemTid, int _itemLevel, int _skillTid_0, int _skilllevel_0, int _skillTid_1, int _skilllevel_1, int _skillTid_2, int _skilllevel_2, StatType _statType)
    {
        TBL.DataTable.InitData initData = TBL.DataTable.InitDataManager.list[0];

        float amount = 0;
        // Example: with SkillAct3 set to 5, a tier-3 hero gets nothing from its third skill, even
        // if a tid and level are present.
        if (initData.ItemAct <= _tier)
            amount += GetItemSkillStat(_itemTid, _itemLevel, _statType);

        if (initData.SkillAct1 <= _tier)
            amount += GetItemSkillStat(_skillTid_0, _skilllevel_0, _statType);

        if (initData.SkillAct2 <= _tier)
            amount += GetItemSkillStat(_skillTid_1, _skilllevel_1, _statType);

        if (initData.SkillAct3 <= _tier)
            amount += GetItemSkillStat(_skillTid_2, _skilllevel_2, _statType);
        
        // Negative totals, for example from a negative AdditionalCost, are clamped to 0. Callers
        // therefore cannot get a reduction from slots.
        return Mathf.Max(0, amount);
    }

    /// <summary>
    /// Unknown or zero tids are not found by TryGetValue and return 0, so empty slots need no
    /// special case. Stat types without a matching case also return 0.
    /// </summary>
    public static float GetItemSkillStat(int _tid, int _grade, StatType _statType)
    {
        TBL.DataTable.SkillAndItem tbl_skillAndItem = null;

        SkillAndItemManager.map.TryGetValue(_tid, out tbl_skillAndItem);
        
        if(tbl_skillAndItem != null)
        {
            switch (_statType)
            {
                case StatType.Cost:
                    // Cost ignores _grade, so an item adds the same AdditionalCost at every level.
                    return tbl_skillAndItem.AdditionalCost;
                case StatType.Attack:
                    return tbl_skillAndItem.GetFuntionGrade(ItemFunctionType.IncAttackPower, _grade);
                case StatType.Defense:
                    return tbl_skillAndItem.GetFuntionGrade(ItemFunctionType.IncDefence, _grade);
                case StatType.Critical:
                    return tbl_skillAndItem.GetFuntionGrade(ItemFunctionType.IncCriticalRate, _grade);
                case StatType.Pierce:
                    return tbl_skillAndItem.GetFuntionGrade(ItemFunctionType.IncPierce, _grade);
                case StatType.DefanseTatic:
                    return tbl_skillAndItem.GetFuntionGrade(ItemFunctionType.IncMagicDefence, _grade);
            }
        }
        return 0f;
    }

    /// <summary>
    /// Returns the soul-item bonus for one stat, or 0 unless the card is a hero with a positive
    /// soul_item, a SoulItem row exists for its tid, and the row's function matches the stat. It
    /// also returns 0 unless all activation gates below pass.
    /// </summary>
    public static float CalSoulItemStat(Net.CardData _cardData, bool _isClassActive, bool _hasBuff, bool _hasDeBuff, StatType _statType)
    {
        if (!DefineValue.IsHero(_cardData.tid))
            return 0;

        if (_cardData.soul_item <= 0)
            return 0;

        TBL.DataTable.SoulItem tbl_soultItem = TBL.DataTable.SoulItemManager.GetData(_cardData.tid);
        if (tbl_soultItem == null)
            return 0;

        float addedValue = 0;
        // A soul item boosts only the single stat its ItemFunctionType names; asking for any other
        // stat leaves addedValue at 0.
        ItemFunctionType funtion_type = (ItemFunctionType)tbl_soultItem.ItemFunctionType;
        switch (_statType)
        {
            case StatType.Attack:
                if (funtion_type == ItemFunctionType.IncAttackPower)
                    addedValue = tbl_soultItem.ActiveValue;
                break;

            case StatType.Defense:
                if (funtion_type == ItemFunctionType.IncDefence)
                    addedValue = tbl_soultItem.ActiveValue;
                break;

            case StatType.Critical:
                if (funtion_type == ItemFunctionType.IncCriticalRate)
                    addedValue = tbl_soultItem.ActiveValue;
                break;

            case StatType.Pierce:
                if (funtion_type == ItemFunctionType.IncPierce)
                    addedValue = tbl_soultItem.ActiveValue;
                break;

            case StatType.DefanseTatic:
                if (funtion_type == ItemFunctionType.IncMagicDefence)
                    addedValue = tbl_soultItem.ActiveValue;
                break;
        }

        // Stops early when the item does not affect the requested stat, or its ActiveValue is 0,
        // so none of the gates are evaluated.
        if (addedValue == 0)
            return 0;
        
        // 영웅이 훈련중일때는 소울 비석을 쓸수 없음.
        if (tbl_soultItem.ActiveTime == 3)
            return 0;
        
        bool isCanActiveResult_Type = true;
        bool isCanActiveResult_Class = true;
        bool isCanActiveResult_BuffDebuff = true;

        // The class gate checks the job class of the base_id card, not the hero's own row.
        if (tbl_soultItem.MyClassLimit != 0)
        {
            TBL.DataTable.Card tbl_card = TBL.DataTable.CardManager.GetData(_cardData.base_id);
            eJobClass job_class = tbl_card.GetJobClass();

            // A MyClassLimit of 1 requires ClassLimit1 to match. Any other non-zero value accepts
            // a match on either ClassLimit1 or ClassLimit2.
            if (tbl_soultItem.MyClassLimit == 1 )
            {
                if(tbl_soultItem.ClassLimit1 != (int)job_class)
                    isCanActiveResult_Type = false;
            }
            else
            {
                if (tbl_soultItem.ClassLimit1 != (int)job_class && tbl_soultItem.ClassLimit2 != (int)job_class)
                    isCanActiveResult_Type = false;
            }
        }
        // Any non-zero TargetClassLimit turns the bonus off here, whatever the result of the class
        // check above.
        if(tbl_soultItem.TargetClassLimit != 0)
            isCanActiveResult_Type = false;

        // A non-zero MyUnitStatus makes the bonus depend on the caller's _isClassActive flag.
        // GetHeroStatInfo passes false, so such items show nothing there.
        if (tbl_soultItem.MyUnitStatus != 0)
            isCanActiveResult_Class = _isClassActive;

        // A non-zero TargetUnitStatus disables the bonus, overriding the MyUnitStatus result.
        if (tbl_soultItem.TargetUnitStatus != 0)
            isCanActiveResult_Class = false;
        
        // BuffDebuff 1 requires _hasBuff and 2 requires _hasDeBuff. Other non-zero values leave
        // this gate open.
        if (tbl_soultItem.BuffDebuff != 0)
        {
            if (tbl_soultItem.BuffDebuff == 1)
            {
                isCanActiveResult_BuffDebuff = _hasBuff;
            }
            else if (tbl_soultItem.BuffDebuff == 2)
            {
                isCanActiveResult_BuffDebuff = _hasDeBuff;
            }
        }

        // All three gates must pass; a negative ActiveValue is clamped to 0.
        if (isCanActiveResult_Type && isCanActiveResult_Class && isCanActiveResult_BuffDebuff)
            return Mathf.Max(0, addedValue);
        return 0;
    }

    
    /// <summary>
    /// 방어력, 관통, 치명타 용.퍼센트로 보일 값을 계산하기 위함.
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
    public static float RateToPercent(float _value)
    {
        // Turns a fraction into a percentage rounded to two decimals. Example: 0.1234 × 10000 =
        // 1234, rounded, then × 0.01 gives 12.34.
        return Mathf.Round(_value * 10000) * 0.01f;
    }

    /// <summary>
    /// 퍼센트 값을 수치화시킴
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
    public static float PercentToRate(float _value)
    {
        // The inverse scale without rounding. Example: 15 becomes 0.15, which is how CalAttack_N
        // compares slot bonuses against MaxAttackRate.
        return _value * 0.01f;
    }

    /// <summary>
    /// Returns null when the clan factor row is missing or its ClanFlagImage is empty. Otherwise it
    /// loads the sprite from the ui_ClanFlag bundle by name.
    /// </summary>
    public static Sprite GetFlagImage(int _flagID)
    {
        var tbl = TBL.ClanTable.ClanFactorManager.GetData(_flagID);
        if (tbl == null)
            return null;

        if (string.IsNullOrEmpty(tbl.ClanFlagImage))
            return null;

        // 확장자를 제외하고 이미지 명을 준다.
        return AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_ClanFlag, tbl.ClanFlagImage);
    }

    /// <summary>
    /// Used as the MatchEvaluator for the censor methods: it replaces a match with the same number
    /// of asterisks, so "abc" becomes "***" and the text length does not change.
    /// </summary>
    static string StarCensoredMatch(Match m)
    {
        string word = m.Captures[0].Value;
        return new string ('*', word.Length);
    }

    /// <summary>
    /// 영웅 이름 입력시 제거해야 하는 유니코드 문자들 제거
    /// </summary>
    public static string ChangeInputString(string _inputString)
    {
        // \p{Cs} matches UTF-16 surrogate code units, so every character outside the Basic
        // Multilingual Plane, such as most emoji, is removed completely, not replaced.
        string rgx_str = Regex.Replace(_inputString, @"\p{Cs}", string.Empty);
        return rgx_str;
    }

    /// <summary>
    /// Loads the full illustration from the ui_heroillust asset bundle. A null row or an empty
    /// Illust_Full returns null.
    /// </summary>
    public static Sprite GetHeroImageFull(TBL.DataTable.Card _tbl_data)
    {
        if(_tbl_data == null)
            return null;
        
        if (string.IsNullOrEmpty(_tbl_data.Illust_Full))
            return null;

        Sprite spr = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_heroillust, _tbl_data.Illust_Full);
        return spr;
    }

    /// <summary>
    /// Takes the small illustration from the CardHeroQuick atlas rather than from a separate
    /// bundle. A null row or an empty Illustration_icon returns null.
    /// </summary>
    public static Sprite GetHeroImageQuick(TBL.DataTable.Card _tbl_data)
    {
        if (_tbl_data == null)
            return null;

        if (string.IsNullOrEmpty(_tbl_data.Illustration_icon))
            return null;

        Sprite spr = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, _tbl_data.Illustration_icon);
        return spr;
    }

    /// <summary>
    /// Uses both the atlas path and the icon name stored in the class definition row. A job class
    /// with no row returns null.
    /// </summary>
    public static Sprite GetClassIcon(eJobClass _job_class)
    {
        var hero_class = ClassDefineManager.GetData((int)_job_class);
        if (hero_class == null)
            return null;

        Sprite spr = AssetBundleManager.Instance.GetSpriteFromString(hero_class.IconAtlas_path, hero_class.IconName_path);
        return spr;
    }

    /// <summary>
    /// Same lookup, but the caller chooses the atlas and only the row's IconName_path is used.
    /// </summary>
    public static Sprite GetClassIcon(AtlasType _atlas_type, eJobClass _job_class)
    {
        var hero_class = ClassDefineManager.GetData((int)_job_class);
        if (hero_class == null)
            return null;

        Sprite spr = AssetBundleManager.Instance.GetSprite(_atlas_type, hero_class.IconName_path);
        return spr;
    }

    /// <summary>
    /// Converts seconds to minutes and divides by TimePerStone from the first InitData row,
    /// rounding up. Example: with TimePerStone 30, 3600 s gives 60 / 30 = 2 stones, and 3601 s
    /// gives about 2.0006, which rounds up to 3. Zero seconds cost 0.
    /// </summary>
    public static int SoulTimeSecond_To_SoulStone(double _total_seconds)
    {
        int other_coin_amount = 0;

        TBL.DataTable.InitData tbl_init_data = TBL.DataTable.InitDataManager.list[0];

        double _total_minute = _total_seconds / 60.0;
        // TimePerStone is clamped to at least 1, so a zero or negative table value cannot cause a
        // division by zero.
        double value = _total_minute / Mathf.Max(tbl_init_data.TimePerStone, 1);

        other_coin_amount = (int)Mathf.Ceil((float)value);

        return other_coin_amount;
    }

    /// <summary>
    /// Reports the per-train piece cost for the card's current tier through the out value, even
    /// when the card lacks enough pieces. A null card or a missing grade row returns false with 0.
    /// </summary>
    public static bool IsEnoughHeroTrainPiece(Net.CardData _hero_card, out int _needHeroPieces)
    {
        _needHeroPieces = 0;
        if (_hero_card == null)
            return false;

        TBL.DataTable.HeroGrade tbl_hero_grade = null;
        TBL.DataTable.HeroGradeManager.map.TryGetValue(_hero_card.tier, out tbl_hero_grade);
        if(tbl_hero_grade == null)
            return false;

        _needHeroPieces = tbl_hero_grade.HeroPiecePerTrain;
        return _hero_card.piece_cnt >= tbl_hero_grade.HeroPiecePerTrain;
    }

    /// <summary>
    /// Same test without the out value; HasEmptyTrainSlot_And_HasTrainAvailableCard uses it when
    /// scanning every card.
    /// </summary>
    public static bool IsEnoughHeroTrainPiece(Net.CardData _hero_card)
    {
        if (_hero_card == null)
            return false;

        TBL.DataTable.HeroGrade tbl_hero_grade = null;
        TBL.DataTable.HeroGradeManager.map.TryGetValue(_hero_card.tier, out tbl_hero_grade);
        if (tbl_hero_grade == null)
            return false;

        return _hero_card.piece_cnt >= tbl_hero_grade.HeroPiecePerTrain;
    }

    /// <summary>
    /// Looks up the Grade row by the hero's tier and compares the account's user_grade against
    /// HeroTrainGrade. The required grade is returned even when the check fails.
    /// </summary>
    public static bool IsEnoughUserGrade(Net.CardData _hero_card, out int _needUserGrade)
    {
        _needUserGrade = 0;

        if (_hero_card == null)
            return false;

        TBL.DataTable.Grade tbl_user_grade;
        TBL.DataTable.GradeManager.map.TryGetValue(_hero_card.tier, out tbl_user_grade);
        if (tbl_user_grade == null)
            return false;

        _needUserGrade = tbl_user_grade.HeroTrainGrade;
        if (SoulzData.mainData.t_user.user_grade >= tbl_user_grade.HeroTrainGrade)
            return true;

        return false;
    }

    /// <summary>
    /// Builds a shortage message for the price type and shows a popup whose answer may route to the
    /// shop or the craft menu. A null delegate is logged but the popup still appears. Price types
    /// outside the four branches show an empty message.
    /// </summary>
    public static void ShowGotoCashShopPopup(PriceType _price_type, OnGotoCashShop_Delegate _OnGotoCashShop_Event)
    {
        if(_OnGotoCashShop_Event == null) Log.Error("_OnGotoCashShop_Event는 Null이면 안됩니다.");

        StringBuilder sb = Util.GetStringBuilderWithCleard();
        // Gold, stone and essence use a Yes/No popup. Medal switches to an Ok-only popup, and its
        // answer triggers no action in the callback below.
        UIPopUp_AskPanel_General.eOpenType open_type = UIPopUp_AskPanel_General.eOpenType.YesNo;
        if (_price_type == PriceType.Gold)
        {
            string gold_name = TBL.StringTable.SkillAndItemManager.GetData(4001).Name;
            sb.AppendFormatEx(TableUtil.GetString(1000000031), gold_name);
        }
        else if (_price_type == PriceType.Stone)
        {
            string stone_name = TBL.StringTable.SkillAndItemManager.GetData(4002).Name;
            sb.AppendFormatEx(TableUtil.GetString(1000000031), stone_name);
        }
        else if(_price_type == PriceType.Medal)
        {
            sb.Append(TableUtil.GetString(1200001563));
            open_type = UIPopUp_AskPanel_General.eOpenType.Ok;
        }
        else if (_price_type == PriceType.Essense)
        {
            sb.Append(TableUtil.GetString(eStringID.NOT_ENOUGH_ESSENCE));
        }


        // Only a Yes answer acts. Stone and gold answers call the delegate with their cash menu
        // unless that menu is locked; essence answers jump to the craft menu unless Craft is
        // locked.
        UIPopUp_AskPanel_General.ShowUIHelper(open_type, sb.ToString(), (__ask_result) =>
        {
            if (__ask_result == ePopUpAskResult.Yes && _price_type == PriceType.Stone)
            {
                if (LobbyController.IsLockedSoulShop(eMarketMenu.Cash_Price))
                {
                    return;
                }
                if (_OnGotoCashShop_Event != null)
                    _OnGotoCashShop_Event(eMarketMenu.Cash_Price);
            }
            else if (__ask_result == ePopUpAskResult.Yes && _price_type == PriceType.Gold)
            {
                // The gold branch checks the lock on the Cash_Price menu before opening
                // Cash_Price_Gold.
                if (LobbyController.IsLockedSoulShop(eMarketMenu.Cash_Price))
                {
                    return;
                }
                if (_OnGotoCashShop_Event != null)
                    _OnGotoCashShop_Event(eMarketMenu.Cash_Price_Gold);
            }
            else if (__ask_result == ePopUpAskResult.Yes && _price_type == PriceType.Essense)
            {
                if (ContentsManager.Instance.IsLocked(eTitleMenuID.Craft))
                {
                    return;
                }
                LobbyController.Instance.Shortcut(LobbyMenu.Craft);
            }
        });
        
    }

    /// <summary>
    /// The purchase is allowed if either the stone balance or the charged soul time, converted to
    /// stones with SoulTimeSecond_To_SoulStone, covers the price. The shop popup appears only when
    /// both fall short.
    /// </summary>
    public static bool CanBuyStoneOrChargedSoulTime_And_ShowGotoCashShopPopup(long _price_stone, OnGotoCashShop_Delegate _OnGotoCashShop_Event)
    {
        bool result_stone = CanBuy(PriceType.Stone, _price_stone);
        int charged_soul_time_to_stone = SoulTimeSecond_To_SoulStone(SoulzMain.Instance.m_SoulTimeBaseListener.GetChargedTotalSeconds());
        bool result_soulTime = charged_soul_time_to_stone >= _price_stone;

        if (!result_stone && !result_soulTime)
        {
            GameUtil.ShowGotoCashShopPopup(PriceType.Stone, _OnGotoCashShop_Event);
            return false;
        }
        return true;
    }

    public static bool CanBuy_And_ShowGotoCashShopPopup(PriceType _price_type, long _price_value, OnGotoCashShop_Delegate _OnGotoCashShop_Event)
    {
        return CanBuy_And_ShowGotoCashShopPopup_Process(_price_type, _price_value, _OnGotoCashShop_Event);
    }

    /// <summary>
    /// A null delegate is logged, and the check goes ahead. When funds are short, the popup shows
    /// but its Yes answer cannot reach a shop through the delegate.
    /// </summary>
    static bool CanBuy_And_ShowGotoCashShopPopup_Process(PriceType _price_type, long _price_value, OnGotoCashShop_Delegate _OnGotoCashShop_Event)
    {
        if (_OnGotoCashShop_Event == null)
            Log.Warning("_OnGotoCashShop_Event is null");

        if (CanBuy(_price_type, _price_value))
            return true;

        ShowGotoCashShopPopup(_price_type, _OnGotoCashShop_Event);
        return false;
    }

    /// <summary>
    /// Compares the relevant balance with the price. Gold and essence come from SoulzData getters;
    /// stone and medal come from t_user. None, and any type not listed, returns false.
    /// </summary>
    public static bool CanBuy(PriceType _price_type, long _price_value)
    {
        if (_price_type == PriceType.Gold
            && SoulzData.GetSoulGold() >= _price_value)
            return true;

        if (_price_type == PriceType.Stone
            && SoulzData.mainData.t_user.soul_stone >= _price_value)
            return true;

        if (_price_type == PriceType.Medal
            && SoulzData.mainData.t_user.soul_medal >= _price_value)
            return true;

        if(_price_type == PriceType.Essense
            && SoulzData.GetItemCountEssence() >= _price_value)
            return true;

        if (_price_type == PriceType.None)
            return false;

        return false;
    }

    /// <summary>
    /// Compares the essence item count directly, without the PriceType dispatch of CanBuy.
    /// </summary>
    public static bool CanBuyWithEssence(int _price_value)
    {
        bool result = SoulzData.GetItemCountEssence() >= _price_value;
        return result;
    }

    /// <summary>
    /// For an item tid, it finds owned heroes whose card row has that DefaultItem. For a skill tid,
    /// it finds heroes holding it in any of the three slots. Heroes whose skill2_tid is −1 and
    /// whose row's DefaultSkill2 is that tid are also added.
    /// </summary>
    public static List<Net.CardData> GetHasHeros(int _itemTid)
    {
        List<Net.CardData> heroList = null;
        List<Net.CardData> myHeroList = SoulzData.GetCards(CardCategory.Hero);

        if (DefineValue.IsItemTid(_itemTid))
        {
            heroList = myHeroList.FindAll(x =>
            {
                return TBL.DataTable.CardManager.GetData(x.tid).DefaultItem == _itemTid;
            });
        }
        else
        {
            heroList = myHeroList.FindAll(x =>
            {
                return x.skill1_tid == _itemTid || x.skill2_tid == _itemTid || x.skill3_tid == _itemTid;
            });

            // A skill2_tid of −1 is taken to mean the hero still uses its table default for slot
            // 2, so the default is compared instead.
            heroList.AddRange(myHeroList.FindAll(x =>
            {
                return x.skill2_tid == -1 && TBL.DataTable.CardManager.GetData(x.tid).DefaultSkill2 == _itemTid;
            }));
        }

        return heroList;
    }

    /// <summary>
    /// Union values without a case fall back to the Olympus sprite name set in the initial
    /// assignment.
    /// </summary>
    public static Sprite GetUnionSprite(eUnion _union)
    {
        string spr_name = "HC03_Olypus";
        switch (_union)
        {
            case eUnion.Olympus:
                spr_name = "HC03_Olypus";
                break;
            case eUnion.Western:
                spr_name = "HC02_Euro";
                break;
            case eUnion.Eastern:
                spr_name = "HC01_Asia";
                break;
            case eUnion.Fantasy:
                spr_name = "HC04_Fantasy";
                break;
            case eUnion.Dark:
                spr_name = "HC05_Devil";
                break;
        }

        var sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon, spr_name);
        return sprite;
    }

    /// <summary>
    /// 버프텍스트 얻기.기존 버프 시스템에서 사용
    /// </summary>
    /// <param name="buffTid"></param>
    /// <param name="_buffGrade"></param>
    /// <param name="outBuffName"></param>
    /// <param name="outBuffDesc"></param>
    /// <param name="outBuffIcon"></param>
    public static void GetBuffInfo(int buffTid, int _buffGrade, out string outBuffName, out string outBuffDesc, out string outBuffIcon)
    {
        // All three outputs start empty, so callers get empty strings when either buff table row
        // is missing.
        outBuffName = string.Empty;
        outBuffDesc = string.Empty;
        outBuffIcon = string.Empty;

        TBL.DataTable.Buff tblBuff = TBL.DataTable.BuffManager.GetData(buffTid);
        if (tblBuff == null)
            return;

        TBL.StringTable.Buff tblStrBuff = TBL.StringTable.BuffManager.map[buffTid];
        if (tblStrBuff == null)
            return;

        // A negative grade leaves the description empty, and GetBuffName also returns empty for
        // it, so only the icon is filled.
        if (_buffGrade < 0)
        {
        }
        else if (_buffGrade == 0)
        {
            // For grade 0, a negative Grade0 is formatted as an empty string, which removes the
            // number from the description text.
            if (tblBuff.Grade0 < 0)
                outBuffDesc = string.Format(tblStrBuff.AbillityDesc, string.Empty);
            else
                outBuffDesc = string.Format(tblStrBuff.AbillityDesc, tblBuff.Grade0);
        }
        else
        {
            // Positive grades take their value from the buff row's GetGradeValue and place it into
            // the AbillityDesc format string.
            var grade_value = tblBuff.GetGradeValue(_buffGrade);
            outBuffDesc = string.Format(tblStrBuff.AbillityDesc, grade_value);
        }

        outBuffName = GetBuffName(buffTid, _buffGrade);
        outBuffIcon = tblBuff.Icon;
    }

    /// <summary>
    /// Grade 0 formats the name with an empty placeholder. A positive grade inserts the grade-name
    /// string, or returns empty if that row is missing. A negative grade returns empty.
    /// </summary>
    public static string GetBuffName(int buffTid, int _buffGrade)
    {
        TBL.DataTable.Buff tblBuff = TBL.DataTable.BuffManager.GetData(buffTid);
        if (tblBuff == null)
            return string.Empty;

        TBL.StringTable.Buff tblStrBuff = TBL.StringTable.BuffManager.map[buffTid];
        if (tblStrBuff == null)
            return string.Empty;
        
        if (_buffGrade < 0)
        {
        }
        else if (_buffGrade == 0)
        {
            return string.Format(tblStrBuff.Name, string.Empty);
        }
        else
        {
            TBL.StringTable.Grade tblstrGrade = TBL.StringTable.GradeManager.GetData(_buffGrade);
            if (tblstrGrade != null)
                return string.Format(tblStrBuff.Name, tblstrGrade.GradeName);
        }
        return string.Empty;
    }

    /// <summary>
    /// A couple is a hero card with both a positive base_id and a positive soldier_tid. The stat
    /// methods then add up the soldier numbers of both rows.
    /// </summary>
    public static bool IsCouple(Net.CardData _card_data)
    {
        if (DefineValue.IsHero(_card_data.tid) && 0 < _card_data.base_id && 0 < _card_data.soldier_tid)
            return true;
        return false;
    }

    /// <summary>
    /// 교체 가능한 아이템 리스트를 준다.
    /// </summary>
    /// <param name="_card_uid"></param>
    /// <param name="_skill_index"></param>
    /// <returns></returns>
    public static List<Net.ItemData> GetSkillChangeList(ulong _card_uid, eHeroSlotIndex _skill_index, int _skill_level)
    {
        // Returns owned items that could replace the skill in the given slot. The list is empty if
        // the slot is not a skill slot, or if the card or its table row is missing.
        List<Net.ItemData> itemChangeList = new List<Net.ItemData>(); // 반환 아이템들
        
        if (!HeroSlotWrapperData.IsSkillSlot(_skill_index))
        {
            Log.Warning("GetSkillChangeList() hero_slot_index is not skill_slot. hero_slot_index is " + _skill_index);
            return itemChangeList;
        }

        Net.CardData card_data = SoulzData.FindCard(_card_uid);
        if (card_data == null)
        {
            Log.Warning("GetSkillChangeList() card_data is null, card_uid : " + _card_uid);
            return itemChangeList;
        }

        TBL.DataTable.Card tbl_card_data = TBL.DataTable.CardManager.GetData(card_data.tid);
        if (tbl_card_data == null)
        {
            Log.Warning("GetSkillChangeList() tbl_card_data is null, card_tid : " + card_data.tid);
            return itemChangeList;
        }

        // Skills already on the hero are excluded, so a skill cannot be swapped into a second slot
        // on the same hero.
        HashSet<int> already_equipped_skills = new HashSet<int>();
        List<int> all_slots = new List<int>() { card_data.skill1_tid, card_data.skill2_tid, card_data.skill3_tid };
        all_slots.ToList().ForEach(iter =>
        {
            if (DefineValue.IsSkillTid(iter))
            {
                already_equipped_skills.Add(iter);
            }
        });

        // The minimum piece count comes from the HeroGrade row keyed by the current skill level.
        // If that row is missing it is 0, and every owned item passes the count check.
        int changeable_skill_level = GameUtil.GetSkillChangeRequirement(_skill_level);

        // 조각 중 사용가능한 스킬 조각 찾기
        foreach (Net.ItemData item_data in SoulzData.mainData.t_item.Values.ToList())
        {
            // Items with fewer pieces than the requirement are skipped before any table lookup.
            if (item_data.cnt < changeable_skill_level)
            {
                continue;
            }

            TBL.DataTable.SkillAndItem tbl_item = TBL.DataTable.SkillAndItemManager.GetData(item_data.tid);
            if (tbl_item == null)
            {
                continue;
            }

            // Only items whose ActivatedItem is 1 are offered.
            if (tbl_item.ActivatedItem != 1)
            {
                continue;
            }

            if (already_equipped_skills.Contains(item_data.tid))
            {
                continue;
            }

            // 탤런트 슬롯에 장착가능한 스킬조각은 탤런트 아이템만 가능하이다.
            if (_skill_index == eHeroSlotIndex.Skill_3 && tbl_item.SkillClass1 == 6)
            {
                itemChangeList.Add(item_data);
            }
            else
            {
                // 스킬 슬롯 확인
                bool is_able_equip = 
                    (_skill_index == eHeroSlotIndex.Skill_1 && tbl_card_data.SkillClass1 == tbl_item.SkillClass1)
                    || (_skill_index == eHeroSlotIndex.Skill_2 && tbl_card_data.SkillClass2 == tbl_item.SkillClass1)
                    || (_skill_index == eHeroSlotIndex.Skill_3 && tbl_card_data.SkillClass3 == tbl_item.SkillClass1);
            
                // Outside the class-6 case, an item fits when its SkillClass1 equals the card's
                // class for that slot (SkillClass1, 2 or 3).
                if (is_able_equip)
                {
                    itemChangeList.Add(item_data);
                }
            }
        }

        return itemChangeList;
    }

    /// <summary>
    /// Both plain buffs and aura buffs count as buffs; IsDebuff groups debuffs and aura debuffs the
    /// same way.
    /// </summary>
    public static bool IsBuff(eBuffType _type)
    {
        return _type == eBuffType.Buff || _type == eBuffType.Aura_Buff;
    }

    public static bool IsDebuff(eBuffType _type)
    {
        return _type == eBuffType.Debuff || _type == eBuffType.Aura_Debuff;
    }

    /// <summary>
    /// Places the grade value, as a string, into the item's detail text; GetItemAbillityDesc does
    /// the same with the ability text.
    /// </summary>
    public static string GetItemDetailDesc(int _item_tid, int _item_grade_value)
    {
        TBL.DataTable.SkillAndItem tbl_item = TBL.DataTable.SkillAndItemManager.GetData(_item_tid);
        string str_grade_value = _item_grade_value.ToString();
        return Util.Format(tbl_item.Text_ItemDetail(), str_grade_value);
    }

    public static string GetItemAbillityDesc(int _item_tid, int _item_grade_value)
    {
        TBL.DataTable.SkillAndItem tbl_item = TBL.DataTable.SkillAndItemManager.GetData(_item_tid);
        string str_grade_value = _item_grade_value.ToString();
        return Util.Format(tbl_item.Text_AbillityDesc(), str_grade_value);
    }

    /// <summary>
    /// Reuses the HeroGrade table keyed by the skill level and returns SkillChangeRequirement, or 0
    /// when no row exists.
    /// </summary>
    public static int GetSkillChangeRequirement(int _skill_level)
    {
        int requirement = 0;
        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(_skill_level);
        if (tbl_hero_grade == null)
        {
            return requirement;
        }

        requirement = tbl_hero_grade.SkillChangeRequirement;
        return requirement;
    }

    /// <summary>
    /// Returns SkillChangeReturn from the HeroGrade row for the level, or 0 when no row exists.
    /// </summary>
    public static int GetSkillChangeReturn(int _object_level)
    {
        int returned_value = 0;
        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(_object_level);
        if (tbl_hero_grade == null)
        {
            return returned_value;
        }

        returned_value = tbl_hero_grade.SkillChangeReturn;

        return returned_value;
    }

    //G 레벨 표기형식[현재 존재하는 조각 수/다음 레벨로 업그레이드하기 위해 필요한 조각 수]
    public static int NeedUpgradePieces_SkillAndItem(int _object_level)
    {
        // Missing rows give 0 pieces, whereas the gold and essence lookups below give −1.
        int needUpgradePieces = 0;
        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(_object_level);
        if (tbl_hero_grade == null)
        {
            return needUpgradePieces;
        }

        needUpgradePieces = tbl_hero_grade.RequestedPiece2Next;
        return needUpgradePieces;
    }

    /// <summary>
    /// 스킬이나 아이템 레벨업시 필요한 골드를 준다.
    /// </summary>
    /// <param name="_object_level"></param>
    /// <returns></returns>
    public static int NeedUpgradeGold_SkillAndItem(int _object_level)
    {
        // Returns −1 when the level has no HeroGrade row, so the caller sees a sentinel rather
        // than a real price.
        int need_gold = -1;
        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(_object_level);
        if (tbl_hero_grade == null)
        {
            return need_gold;
        }

        need_gold = tbl_hero_grade.RequestedGold;
        return need_gold;
    }

    public static int NeedUpgradeEssence_SkillAndItem(int _object_level)
    {
        // Also returns −1 for a missing row. CanUpgradeSlot passes this value straight to
        // CanBuyWithEssence.
        int essen_amount = -1;
        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(_object_level);
        if (tbl_hero_grade == null)
        {
            return essen_amount;
        }

        essen_amount = tbl_hero_grade.RequestedEssence;
        return essen_amount;
    }

    /// <summary>
    /// 소울 타임 사용 타입 제작슬롯과 비교해서 준다.
    /// 제작슬롯 순서 와 순서가 같아야함.
    /// </summary>
    /// <param name="_craft_type"></param>
    /// <returns></returns>
    public static eSoulTimeBaseUseType ToSoulTimeUseType(eCraftSlotType _craft_type)
    {
        // Any craft slot type other than the three listed maps to NONE.
        eSoulTimeBaseUseType time_use_type = eSoulTimeBaseUseType.NONE;
        // 제작 순서대로 Soul Time 타입도 일치시켜줬다.
        if (_craft_type == eCraftSlotType.FreeTreasure)
            time_use_type = eSoulTimeBaseUseType.CRAFT_1;
        else if (_craft_type == eCraftSlotType.Extraction)
            time_use_type = eSoulTimeBaseUseType.CRAFT_2;
        else if (_craft_type == eCraftSlotType.Crafting)
            time_use_type = eSoulTimeBaseUseType.CRAFT_3;

        return time_use_type;
    }

    /// <summary>
    /// 훈련 슬롯 순서와 순서가 같아야한다.
    /// </summary>
    /// <param name="_train_number"></param>
    /// <returns></returns>
    public static eSoulTimeBaseUseType ToSoulTimeUseType(eTrainSlotNumber _train_number)
    {
        // Any train slot number other than the three listed maps to NONE.
        eSoulTimeBaseUseType time_use_type = eSoulTimeBaseUseType.NONE;
        // 슬롯 생성 순서대로 Soul Time 타입도 일치시켜줬다.
        if (_train_number == eTrainSlotNumber._1st)
            time_use_type = eSoulTimeBaseUseType.TRAIN_1;
        else if (_train_number == eTrainSlotNumber._2nd)
            time_use_type = eSoulTimeBaseUseType.TRAIN_2;
        else if (_train_number == eTrainSlotNumber._3rd)
            time_use_type = eSoulTimeBaseUseType.TRAIN_3;

        return time_use_type;
    }

    /// <summary>
    /// 상점 슬롯 순서와 순서가 같아야함.
    /// </summary>
    /// <param name="_market_id"></param>
    /// <returns></returns>
    public static eSoulTimeBaseUseType ToSoulTimeUseType(eMarketID _market_id)
    {
        // Market ids other than Item, Skill, Special and Temple map to NONE.
        eSoulTimeBaseUseType time_type = eSoulTimeBaseUseType.NONE;
        if (_market_id == eMarketID.Item)
            time_type = eSoulTimeBaseUseType.SHOP_1;
        else if (_market_id == eMarketID.Skill)
            time_type = eSoulTimeBaseUseType.SHOP_2;
        else if (_market_id == eMarketID.Special)
            time_type = eSoulTimeBaseUseType.SHOP_3;
        else if (_market_id == eMarketID.Temple)
            time_type = eSoulTimeBaseUseType.SHOP_4;

        return time_type;
    }

    /// <summary>
    /// Shows the arena reset popup with the stone price for the remaining time and returns the
    /// popup type that was chosen. The panel is handed back through the out parameter.
    /// </summary>
    public static UIPopUp_AskPanel_General.eOpenType ArenaResetPopupProcess(double _remain_seconds, OnGotoCashShop_Delegate _OnGotoCashShop_Event, Action _success_handler, out UIPopUp_AskPanel_General _out_ask_panel)
    {
        double remain_seconds = _remain_seconds;
        int price_stone = SoulTimeSecond_To_SoulStone(_remain_seconds);
        UIPopUp_AskPanel_General.eOpenType open_type;
        // When the charged soul time covers the remaining time, the popup offers buying time;
        // otherwise it offers reducing the time.
        if (SoulTimeBaseListener.Instance.GetChargedTotalSeconds() >= remain_seconds)
            open_type = UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime;
        else
            open_type = UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyReduceTime;

        string ask_msg = TableUtil.GetString(eStringID.ASK_RESET_ARENA);
        _out_ask_panel = UIPopUp_AskPanel_General.ShowUIHelper(open_type, ask_msg, remain_seconds, price_stone, (__ask_result) =>
        {
            if (__ask_result == ePopUpAskResult.BuyStone)
            {
                Net.Hottime hot_time = SoulzData.GetHotTime(DefineValue.HotTime.ARENA_COST);
                bool has_hot_time = hot_time != null;
                // The stone cost is worked out again from arena_reset_time when the player
                // answers, so time spent with the popup open lowers the price.
                int need_stone = SoulTimeSecond_To_SoulStone(SoulzData.mainData.t_user.arena_reset_time - SoulzData.ServerTimeSeconds);
                // A hot time scales the cost by (100 + application_figures) / 100, rounded.
                // Example: 7 stones with figures −30 gives 7 × 70 / 100 = 4.9, which rounds to 5.
                if (has_hot_time)
                    need_stone = (int)Math.Round((double)(need_stone * (100 + hot_time.application_figures) / 100f));

                // A stone shortage at this point shows the cash-shop popup, and the arena is not
                // reset.
                bool can_buy = CanBuy_And_ShowGotoCashShopPopup(PriceType.Stone, need_stone, _OnGotoCashShop_Event);
                if (can_buy)
                    Net.Instance.InitArena(true, false, _success_handler);
            }
            else if (__ask_result == ePopUpAskResult.BuyTime)
            {
                // The BuyTime answer asks the server to reset the arena with the second flag set
                // instead of the first, without a local stone check.
                Net.Instance.InitArena(false, true, _success_handler);
            }
            else if (__ask_result == ePopUpAskResult.BuyUseSoulTime)
            {
                // This answer spends charged soul time on the ARENA use type rather than resetting
                // through InitArena.
                Net.Instance.UseSoulTime(eSoulTimeBaseUseType.ARENA, _success_handler);
            }
        });
        return open_type;
    }

    /// <summary>
    /// Reports true when any of the three train slots has state 2 and its end time is at or before
    /// the server time.
    /// </summary>
    public static bool HasTrainingCompleteHero()
    {
        if (SoulzData.mainData.t_train.state1 == 2 && SoulzData.mainData.t_train.end_time1 - SoulzData.ServerTimeSeconds <= 0f)
            return true;

        if (SoulzData.mainData.t_train.state2 == 2 && SoulzData.mainData.t_train.end_time2 - SoulzData.ServerTimeSeconds <= 0f)
            return true;

        if (SoulzData.mainData.t_train.state3 == 2 && SoulzData.mainData.t_train.end_time3 - SoulzData.ServerTimeSeconds <= 0f)
            return true;

        return false;
    }

    /// <summary>
    /// True when at least one train slot has state 1 and some card could start training now.
    /// </summary>
    public static bool HasEmptyTrainSlot_And_HasTrainAvailableCard()
    {
        int empty_slot_count = 0;
        if (SoulzData.mainData.t_train.state1 == 1)
            empty_slot_count++;
        if (SoulzData.mainData.t_train.state2 == 1)
            empty_slot_count++;
        if (SoulzData.mainData.t_train.state3 == 1)
            empty_slot_count++;

        if (empty_slot_count <= 0)
            return false;

        List<Net.CardData> available_cards = new List<Net.CardData>();
        // A card qualifies when its gid is not positive, it is not already training, and both the
        // user-grade and hero-piece checks pass. The loop keeps going after the first match, even
        // though only the count is used.
        foreach (Net.CardData card_data in SoulzData.mainData.t_card.Values.ToList())
        {
            if (card_data.gid > 0)
                continue;

            if (SoulzData.IsTranningCard(card_data.uid))
                continue;

            int need_user_grade;
            if (!IsEnoughUserGrade(card_data, out need_user_grade))
                continue;

            if (!IsEnoughHeroTrainPiece(card_data))
                continue;

            available_cards.Add(card_data);
        }

        if (available_cards.Count <= 0)
            return false;

        return true;
    }

    /// <summary>
    /// True as soon as at least one of the three craft slots reports eCraftState.Empty.
    /// </summary>
    public static bool HasEmptyCraftSlot()
    {
        int empty_slot_count = 0;
        if (SoulzData.GetCraftState(eCraftSlotType.FreeTreasure) == eCraftState.Empty)
            empty_slot_count++;
        if (SoulzData.GetCraftState(eCraftSlotType.Extraction) == eCraftState.Empty)
            empty_slot_count++;
        if (SoulzData.GetCraftState(eCraftSlotType.Crafting) == eCraftState.Empty)
            empty_slot_count++;

        if (empty_slot_count <= 0)
            return false;

        return true;
    }

    /// <summary>
    /// A slot counts as finished only while it is Crafting and its end time has passed on the
    /// server clock.
    /// </summary>
    public static bool HasCraftingCompleteItem()
    {
        if (SoulzData.GetCraftState(eCraftSlotType.FreeTreasure) == eCraftState.Crafting && SoulzData.mainData.t_craft.end_time1 - SoulzData.ServerTimeSeconds <= 0f)
            return true;

        if (SoulzData.GetCraftState(eCraftSlotType.Extraction) == eCraftState.Crafting && SoulzData.mainData.t_craft.end_time2 - SoulzData.ServerTimeSeconds <= 0f)
            return true;

        if (SoulzData.GetCraftState(eCraftSlotType.Crafting) == eCraftState.Crafting && SoulzData.mainData.t_craft.end_time3 - SoulzData.ServerTimeSeconds <= 0f)
            return true;

        return false;
    }

    /// <summary>
    /// Fills a result for the training UI. The checks run in order: null or tier ≤ 0, not
    /// activated, can tier up, already training, user grade, pieces. The first failure sets the
    /// state and returns.
    /// </summary>
    public static void CanTrainableCard(Net.CardData _card_data, out HeroTrainableResult _result)
    {
        _result = new HeroTrainableResult();
        if (_card_data == null || _card_data.tier <= 0)
        {
            _result.state = eTrainableState.CardDataNull;
            return;
        }

        int tier = _card_data.tier;
        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(tier);

        // Remaining count and prices are filled before the activation check, so even
        // NotActivatedCard results carry prices.
        _result.remainTrainCount = GetRemainTrainCountToNextTier(_card_data);
        if (tbl_hero_grade != null)
        {
            _result.priceTrain_Piece = tbl_hero_grade.HeroPiecePerTrain;
            _result.priceTrainAll_Piece = tbl_hero_grade.HeroPiecePerTrain * _result.remainTrainCount;
            // RequestedTime is multiplied by 60 before the seconds-to-stones conversion. Example:
            // RequestedTime 30 with 4 trainings left gives 7200 s, which becomes 120 minutes
            // before division by TimePerStone.
            _result.priceTrain_Stone = SoulTimeSecond_To_SoulStone(tbl_hero_grade.RequestedTime * 60);
            _result.priceTrainAll_Stone = SoulTimeSecond_To_SoulStone(tbl_hero_grade.RequestedTime * _result.remainTrainCount * 60);
        }

        if (!IsActivateCard(_card_data.uid, _card_data.tid))
        {
            _result.state = eTrainableState.NotActivatedCard;
            return;
        }

        if (_card_data.tier >= TableUtil.InitData.CurrentMaxTier)
            _result.isAlreadyMaxTier = true;

        _result.isAllTrainedCurrentTier = IsAllTrainedCurrentTier(_card_data);
        // A fully trained card below the max tier reports CanTierUp before the training, grade and
        // piece checks are reached.
        if (_result.isAllTrainedCurrentTier && _card_data.tier < TableUtil.InitData.CurrentMaxTier)
        {
            _result.state = eTrainableState.CanTierUp;
            return;
        }

        if (SoulzData.IsTranningCard(_card_data.uid))
        {
            _result.state = eTrainableState.AlreadyTraining;
            return;
        }

        if (!IsEnoughUserGrade(_card_data, out _result.needUserGrade))
        {
            _result.state = eTrainableState.NotEnoughUserGrade;
            return;
        }

        if (!IsEnoughHeroTrainPiece(_card_data, out _result.needHeroPieces))
        {
            _result.state = eTrainableState.NotEnoughHeroPieces;
            return;
        }

        _result.state = eTrainableState.CanTrain;
        _result.canTrainAll = false;
        // Training everything at once needs more than one remaining count, enough pieces for all
        // of them and enough stones for their total time.
        if (tbl_hero_grade != null
            && _result.remainTrainCount > 1
            && _card_data.piece_cnt >= _result.priceTrainAll_Piece
            && CanBuy(PriceType.Stone, _result.priceTrainAll_Stone))
        {
            _result.canTrainAll = true;
        }
    }

    /// <summary>
    /// Falls back to white when the row is null; otherwise the table's color for the item's first
    /// skill class is used.
    /// </summary>
    public static Color GetSkillClassColor(TBL.DataTable.SkillAndItem _tbl)
    {
        Color color = Color.white;
        if (_tbl != null)
        {
            eSkillClass skill_class = (eSkillClass)_tbl.SkillClass1;
            color = TableUtil.GetSkillClassColor(skill_class);
        }
        return color;
    }

    public static Color GetItemClassColor(eSkillClass _class)
    {
        return GetItemClassColor((int)_class);
    }

    public static Color GetItemClassColor(eItemClass _class)
    {
        return GetItemClassColor((int)_class);
    }

    /// <summary>
    /// The category table is keyed by the class number as text, so class 3 looks up "3". A missing
    /// row gives white.
    /// </summary>
    public static Color GetItemClassColor(int _class)
    {
        Color color = Color.white;
        string class_key = _class.ToString();
        TBL.ClientTable.SkillCategory tbl_category = TBL.ClientTable.SkillCategoryManager.GetData(class_key);
        if (tbl_category == null)
            color = Color.white;
        else
            color = Util.GetColor(tbl_category.Category_Color);

        return color;
    }

    public static Sprite GetItemClassBgSprite(eSkillClass _class)
    {
        return GetItemClassBgSprite((int)_class);
    }

    public static Sprite GetItemClassBgSprite(eItemClass _class)
    {
        return GetItemClassBgSprite((int)_class);
    }

    /// <summary>
    /// Uses the same string key as GetItemClassColor and loads the category background from the
    /// ui_skillicon bundle. A missing row gives null.
    /// </summary>
    public static Sprite GetItemClassBgSprite(int _class)
    {
        Sprite spr = null;
        string class_key = _class.ToString();
        TBL.ClientTable.SkillCategory tbl_category = TBL.ClientTable.SkillCategoryManager.GetData(class_key);
        if (tbl_category == null)
            spr = null;
        else
            spr = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, tbl_category.Category_BG_ing);

        return spr;
    }

    /// <summary>
    /// When soul items are not published, the method returns false with result None. Otherwise it
    /// checks, in order: null card, activation, grade row, item level of at least 6, tier of at
    /// least 6, and enough training for the tier.
    /// </summary>
    public static bool CanUpgradeSoulItem(Net.CardData _card, out CanUpgradeSoulItemInfo _result)
    {
        _result = new CanUpgradeSoulItemInfo();
        _result.result = eCanUpgradeResult_SoulItem.None;

        if (TableUtil.InitData.PublishSoulItem <= 0)
            return false;

        if (_card == null)
        {
            _result.result = eCanUpgradeResult_SoulItem.IsNullData;
            return false;
        }

        bool isActivated = IsActivateCard(_card.uid, _card.tid);
        if (!isActivated)
        {
            _result.result = eCanUpgradeResult_SoulItem.NotActivatedCard;
            return false;
        }

        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(_card.tier);
        if (tbl_hero_grade == null)
            return false;

        // The required training count is the current tier's TrainTimes2Next, the same threshold
        // IsAllTrainedCurrentTier uses.
        _result.needTrainCount = tbl_hero_grade.TrainTimes2Next;

        bool isSoulItemTier = 6 <= _card.item_level;
        if (!isSoulItemTier)
        {
            _result.result = eCanUpgradeResult_SoulItem.NotSoulItemTier;
            return false;
        }

        if (_card.tier < 6)
        {
            _result.result = eCanUpgradeResult_SoulItem.LowHeroTrainCount;
            return false;
        }

        bool isEnoughTrainCount = _result.needTrainCount <= _card.training_cnt;
        if (!isEnoughTrainCount)
        {
            _result.result = eCanUpgradeResult_SoulItem.LowHeroTrainCount;
            return false;
        }

        // After all checks pass, the result is true only while soul_item is 0. A card that already
        // has a soul item returns false with result None.
        return _card.soul_item == 0 && isSoulItemTier && isEnoughTrainCount;
    }

    /// <summary>
    /// Wraps the card's slots and checks the chosen one without system messages.
    /// </summary>
    public static bool CanUpgradeSlot(Net.CardData _card, eHeroSlotIndex _slot_Index, out eCanUpgradeResult_DefaultItem _result)
    {
        HeroSlotWrapperData heroSlotWrap = HeroSlotWrapperData.Create(_card);
        HeroSlotBase slot_data = heroSlotWrap.GetSlotData(_slot_Index);
        bool showSysMsg = false;
        return CanUpgradeSlot(_card.uid, _card.tid, _card.tier, slot_data, showSysMsg, out _result);
    }

    /// <summary>
    /// Unpacks the slot's tid, level and lock info for the core check.
    /// </summary>
    public static bool CanUpgradeSlot(ulong _card_uid, int _card_tid, int _card_tier, HeroSlotBase _slot_data, bool _showSysMsg, out eCanUpgradeResult_DefaultItem _result)
    {
        return CanUpgradeSlot(_card_uid, _card_tid, _card_tier, _slot_data.Tid, _slot_data.Level, _slot_data.IsLock, _slot_data.LockTier, _showSysMsg, out _result);
    }

    /// <summary>
    /// The upgrade checks run in a fixed order, and the first one that fails sets _result. Gold is
    /// checked last, so NotEnoughGold means every other requirement passed. FindUpgradableSlotList
    /// relies on this when it treats a gold-only shortage as upgradable.
    /// </summary>
    static bool CanUpgradeSlot(ulong _card_uid, int _card_tid, int _card_tier, int _tid, int _level, bool _isLock, int _lockTier, bool _showSysMsg, out eCanUpgradeResult_DefaultItem _result)
    {
        _result = eCanUpgradeResult_DefaultItem.Unknown;

        // Skills whose first class is 6 return false with result Unknown; such slots cannot be
        // upgraded here.
        if (DefineValue.IsSkillTid(_tid) && TBL.DataTable.SkillAndItemManager.GetData(_tid).SkillClass1 == 6)
            return false;

        // A level of 0 is treated as 1, so the next level is at least 2 and the costs are read
        // from the level-1 row.
        int curLevel = Mathf.Max(1, _level);
        int nextLevel = curLevel + 1;
        int maxTier = TableUtil.InitData.CurrentMaxTier;

        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(_card_tier);
        if (tbl_hero_grade == null)
        {
            _result = eCanUpgradeResult_DefaultItem.Unknown;
            return false;
        }

        // Owned piece count and all costs are read before the activation check, with costs keyed
        // by the current level.
        int hasPieces = SoulzData.GetItemCount(_tid);
        int needPieces = NeedUpgradePieces_SkillAndItem(curLevel);
        int needGold = NeedUpgradeGold_SkillAndItem(curLevel);
        int needEssence = NeedUpgradeEssence_SkillAndItem(curLevel);

        bool isActivated = IsActivateCard(_card_uid, _card_tid);
        if (!isActivated)
        {
            if (_showSysMsg)
                UIManager.Instance.LogSystemMsg(eStringID.NOT_ACTIVATED_CARD);
            _result = eCanUpgradeResult_DefaultItem.NotActivatedCard;
            return false;
        }

        if (_isLock)
        {
            string lockMsg = Util.Format(TableUtil.GetString(1000016004), _lockTier);
            if (_showSysMsg)
                UIManager.Instance.LogSystemMsg(lockMsg);
            _result = eCanUpgradeResult_DefaultItem.IsLockedSlot;
            return false;
        }

        // The global CurrentMaxTier from InitData also caps item and skill levels.
        if (nextLevel > maxTier)
        {
            _result = eCanUpgradeResult_DefaultItem.AlreadyMaxLevel;
            return false;
        }

        // ItemSkillMaxLv of the hero's current tier limits how far a slot can be raised. Example:
        // a cap of 3 with a slot at level 3 gives NotEnoughCardTier.
        if (nextLevel > tbl_hero_grade.ItemSkillMaxLv)
        {
            _result = eCanUpgradeResult_DefaultItem.NotEnoughCardTier;
            return false;
        }

        if (!CanBuyWithEssence(needEssence))
        {
            _result = eCanUpgradeResult_DefaultItem.NotEnoughEssen;
            return false;
        }

        if (hasPieces < needPieces)
        {
            _result = eCanUpgradeResult_DefaultItem.NotEnoughItemPieces;
            return false;
        }

        // The gold comparison comes last, after essence and pieces.
        if (!CanBuy(PriceType.Gold, needGold))
        {
            _result = eCanUpgradeResult_DefaultItem.NotEnoughGold;
            return false;
        }

        _result = eCanUpgradeResult_DefaultItem.CanUpgrade;
        return true;
    }

    /// <summary>
    /// Loads the icon from the ui_skillicon bundle and returns null when no row is given.
    /// </summary>
    public static Sprite GetItemIcon(TBL.DataTable.SkillAndItem _tbl)
    {
        if (_tbl == null)
            return null;

        return AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, _tbl.Icon);
    }

    /// <summary>
    /// Casts the price type's integer value to a SkillAndItem tid and uses that row's icon from the
    /// Item_Icon atlas.
    /// </summary>
    public static Sprite GetPriceIcon(PriceType _type)
    {
        return GetPriceIcon(TBL.DataTable.SkillAndItemManager.GetData((int)_type));
    }

    public static Sprite GetPriceIcon(TBL.DataTable.SkillAndItem _tbl)
    {
        if (_tbl == null)
            return null;

        return AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, _tbl.Icon);
    }

    /// <summary>
    /// Builds text shaped like "Ver.&lt;app&gt;.&lt;asset&gt;.&lt;server&gt;", with the remote
    /// directory in front when the publish target is not the CDN. The asset part is left out when
    /// empty. A second short server name is appended when the system message names a different
    /// server, ignoring case.
    /// </summary>
    public static string GetVersionText()
    {
        JenkinsParam jenkinsParam = SoulzMain.Instance.m_JenkinsParam;
        StringBuilder sb = new StringBuilder();
        if (!jenkinsParam.IsPublishRemoteDirCdn())
            sb.Append(jenkinsParam.GetPublishRemoteDir());

        sb.Append("Ver." + Net.Instance.version);

        string asset_version = AssetBundleManager.Instance.GetAssetVersion();
        if (!string.IsNullOrEmpty(asset_version))
            sb.Append("." + asset_version);

        string server_name = Net.Instance.serverName.ToString();
        string sys_server_name = string.Empty;
        if (Net.Instance.m_SysMsgAck != null)
            sys_server_name = Net.Instance.m_SysMsgAck.serverName;

        sb.Append("." + ToShortServerName(server_name));
        if (!string.IsNullOrEmpty(sys_server_name) && !Util.EqualIgnoreCase(server_name, sys_server_name))
            sb.Append("." + ToShortServerName(sys_server_name));

        return sb.ToString();
    }

    /// <summary>
    /// Joins the first and last characters of the upper-cased name with "_". For example "alpha"
    /// becomes "A_A" and "x" becomes "X_X". Null or empty gives an empty string.
    /// </summary>
    public static string ToShortServerName(string _server_name)
    {
        string short_name = string.Empty;
        if (string.IsNullOrEmpty(_server_name))
            short_name = string.Empty;
        else
            short_name = _server_name.ToUpper()[0] + "_" + _server_name.ToUpper().Last();

        return short_name;
    }

    /// <summary>
    /// Subtracts the server time from the end time that matches the use type, so the result can be
    /// negative once that time has passed. Types not listed return 0.
    /// </summary>
    public static int GetRemainSeconds(eSoulTimeBaseUseType _use_type)
    {
        int remain_seconds = 0;
        switch (_use_type)
        {
            case eSoulTimeBaseUseType.TRAIN_1:
                remain_seconds = SoulzData.mainData.t_train.end_time1 - SoulzData.ServerTimeSeconds;
                break;
            case eSoulTimeBaseUseType.TRAIN_2:
                remain_seconds = SoulzData.mainData.t_train.end_time2 - SoulzData.ServerTimeSeconds;
                break;
            case eSoulTimeBaseUseType.TRAIN_3:
                remain_seconds = SoulzData.mainData.t_train.end_time3 - SoulzData.ServerTimeSeconds;
                break;
            case eSoulTimeBaseUseType.CRAFT_1:
                remain_seconds = SoulzData.mainData.t_craft.end_time1 - SoulzData.ServerTimeSeconds;
                break;
            case eSoulTimeBaseUseType.CRAFT_2:
                remain_seconds = SoulzData.mainData.t_craft.end_time2 - SoulzData.ServerTimeSeconds;
                break;
            case eSoulTimeBaseUseType.CRAFT_3:
                remain_seconds = SoulzData.mainData.t_craft.end_time3 - SoulzData.ServerTimeSeconds;
                break;
            case eSoulTimeBaseUseType.SHOP_1:
                remain_seconds = SoulzData.mainData.t_user_shop.reset_time1 - SoulzData.ServerTimeSeconds;
                break;
            case eSoulTimeBaseUseType.SHOP_2:
                remain_seconds = SoulzData.mainData.t_user_shop.reset_time2 - SoulzData.ServerTimeSeconds;
                break;
            case eSoulTimeBaseUseType.SHOP_3:
                remain_seconds = SoulzData.mainData.t_user_shop.reset_time3 - SoulzData.ServerTimeSeconds;
                break;
            case eSoulTimeBaseUseType.SHOP_4:
                remain_seconds = SoulzData.mainData.t_user_shop.reset_time4 - SoulzData.ServerTimeSeconds;
                break;
            case eSoulTimeBaseUseType.ARENA:
                remain_seconds = SoulzData.mainData.t_user.arena_reset_time - SoulzData.ServerTimeSeconds;
                break;
        }
        return remain_seconds;
    }

    /// <summary>
    /// True only when the card is at or above CurrentMaxTier and its training count has reached
    /// that tier's TrainTimes2Next.
    /// </summary>
    public static bool IsAllTrainedUntilMaxTier(Net.CardData _card_data)
    {
        if (_card_data == null)
            return false;

        if (_card_data.tier <= 0)
            return false;

        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(_card_data.tier);
        if (tbl_hero_grade == null)
            return false;

        bool isMaxTier = _card_data.tier >= TableUtil.InitData.CurrentMaxTier;
        bool isAllTrained = _card_data.training_cnt >= tbl_hero_grade.TrainTimes2Next;
        return isMaxTier && isAllTrained;
    }

    /// <summary>
    /// Null cards, tier ≤ 0 and missing grade rows all return false.
    /// </summary>
    public static bool IsAllTrainedCurrentTier(Net.CardData _card_data)
    {
        if (_card_data == null)
            return false;

        if (_card_data.tier <= 0)
            return false;

        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(_card_data.tier);
        if (tbl_hero_grade == null)
            return false;

        return _card_data.training_cnt >= tbl_hero_grade.TrainTimes2Next;
    }

    /// <summary>
    /// A null card counts as 0 training at tier 1. The result is floored at 0. Example:
    /// TrainTimes2Next 10 with 7 trainings done gives 3.
    /// </summary>
    public static int GetRemainTrainCountToNextTier(Net.CardData _card_data)
    {
        int training_cnt = 0;
        if (_card_data != null)
            training_cnt = _card_data.training_cnt;

        int tier = GetCardTierOrDefaultTier(_card_data);
        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(tier);
        if (tbl_hero_grade == null)
            return 0;

        int train_times_to_next = tbl_hero_grade.TrainTimes2Next;
        int remain_count = train_times_to_next - training_cnt;
        return Mathf.Max(0, remain_count);
    }

    /// <summary>
    /// Returns a new list and leaves the input order untouched. A sort type without a case returns
    /// an empty list.
    /// </summary>
    public static List<HeroCardDataWrapper> SortHeroCardData(eHeroSortType _sortType, List<HeroCardDataWrapper> _dataList)
    {
        List<HeroCardDataWrapper> sorted_list = new List<HeroCardDataWrapper>();
        switch (_sortType)
        {
            case eHeroSortType.HeroTier_Ascending:
                sorted_list.AddRange(_dataList);
                sorted_list.Sort(HeroCardDataWrapper.SorterWithTierAscending);
                break;
            case eHeroSortType.HeroTier_Descending:
                sorted_list.AddRange(_dataList);
                sorted_list.Sort(HeroCardDataWrapper.SorterWithTierDescending);
                break;
            case eHeroSortType.HeroPieces_Ascending:
                sorted_list.AddRange(_dataList);
                sorted_list.Sort(HeroCardDataWrapper.SorterWithPiecesAscending);
                break;
            case eHeroSortType.HeroPieces_Descending:
                sorted_list.AddRange(_dataList);
                sorted_list.Sort(HeroCardDataWrapper.SorterWithPiecesDescending);
                break;
            // Job-class sorts group wrappers by class and rotate the group order so the chosen
            // class comes first: Archer then Rider then Spear, Rider then Spear then Archer, or
            // Spear then Archer then Rider.
            case eHeroSortType.JobClass_Archer:
            case eHeroSortType.JobClass_Rider:
            case eHeroSortType.JobClass_Spear:
                {
                    List<HeroCardDataWrapper> archer_list = new List<HeroCardDataWrapper>();
                    List<HeroCardDataWrapper> rider_list = new List<HeroCardDataWrapper>();
                    List<HeroCardDataWrapper> spear_list = new List<HeroCardDataWrapper>();
                    foreach (HeroCardDataWrapper wrapper in _dataList)
                    {
                        // Wrappers with no card row, or whose class is not one of the three, are
                        // left out of the result.
                        TBL.DataTable.Card tbl_card = TBL.DataTable.CardManager.GetData(wrapper.tid);
                        if (tbl_card == null)
                            continue;

                        eJobClass job_class = eJobClass.None;
                        // The class comes from the player's card data when present, otherwise from
                        // the card table row.
                        if (wrapper.m_data != null)
                            job_class = SoulzData.GetJobClass(wrapper.m_data);
                        else
                            job_class = tbl_card.GetJobClass();

                        if (job_class == eJobClass.Archer)
                            archer_list.Add(wrapper);
                        else if (job_class == eJobClass.Rider)
                            rider_list.Add(wrapper);
                        else if (job_class == eJobClass.Spear)
                            spear_list.Add(wrapper);
                    }

                    if (_sortType == eHeroSortType.JobClass_Archer)
                    {
                        sorted_list.AddRange(archer_list);
                        sorted_list.AddRange(rider_list);
                        sorted_list.AddRange(spear_list);
                    }
                    else if (_sortType == eHeroSortType.JobClass_Rider)
                    {
                        sorted_list.AddRange(rider_list);
                        sorted_list.AddRange(spear_list);
                        sorted_list.AddRange(archer_list);
                    }
                    else if (_sortType == eHeroSortType.JobClass_Spear)
                    {
                        sorted_list.AddRange(spear_list);
                        sorted_list.AddRange(archer_list);
                        sorted_list.AddRange(rider_list);
                    }
                }
                break;
        }
        return sorted_list;
    }

    /// <summary>
    /// A positive uid must point to an owned card that has gid ≤ 0 and tier &gt; 0. A positive tid
    /// must point to a collection card with tier &gt; 0. When both are given, both must pass.
    /// </summary>
    public static bool IsActivateCard(ulong _card_uid, int _card_tid)
    {
        if (_card_uid > 0)
        {
            Net.CardData card_data = SoulzData.FindCard(_card_uid);
            if (card_data == null)
                return false;

            if (card_data.gid > 0)
                return false;

            if (card_data.tier <= 0)
                return false;
        }

        if (_card_tid > 0)
        {
            Net.CardData collection_card = SoulzData.FindCardFromMyCollection(_card_tid);
            if (collection_card == null)
                return false;

            if (collection_card.tier <= 0)
                return false;
        }

        // When both identifiers are zero, the card counts as not activated.
        if (_card_uid <= 0 && _card_tid <= 0)
            return false;

        return true;
    }

    /// <summary>
    /// Clamps the ladder grade into 1 to the last row's ID and falls back to the first row if that
    /// id is missing. Example: −3 becomes 1, and 999 with a last ID of 20 becomes 20. An empty
    /// table returns null.
    /// </summary>
    public static TBL.MatchingTable.BattleGrade GetBattleGrade(int _ladder_grade)
    {
        if (TBL.MatchingTable.BattleGradeManager.list.Count <= 0)
            return null;

        int ladder_grade = _ladder_grade;
        if (ladder_grade <= 0)
            ladder_grade = 1;

        TBL.MatchingTable.BattleGrade tbl_last = TBL.MatchingTable.BattleGradeManager.list.Last();
        if (ladder_grade > tbl_last.ID)
            ladder_grade = tbl_last.ID;

        TBL.MatchingTable.BattleGrade tbl_grade = TBL.MatchingTable.BattleGradeManager.GetData(ladder_grade);
        if (tbl_grade == null)
            tbl_grade = TBL.MatchingTable.BattleGradeManager.list[0];

        return tbl_grade;
    }

    /// <summary>
    /// Disables the UITextLocalize component if the object has one. A null object or a missing
    /// component does nothing.
    /// </summary>
    public static void SetDisableUITextLocalize(GameObject _go)
    {
        UITextLocalize text_localize = null;
        if (_go != null)
            text_localize = _go.GetComponent<UITextLocalize>();

        if (text_localize != null)
            text_localize.enabled = false;
    }

    /// <summary>
    /// True when the challenge row exists and reports that it replays from a file.
    /// </summary>
    public static bool IsChallengeRelpayType(int _challenge_tid)
    {
        TBL.ChallengeTable.Challenge tbl_challenge = TBL.ChallengeTable.ChallengeManager.GetData(_challenge_tid);
        if (tbl_challenge != null && tbl_challenge.IsReplayFromFile())
            return true;

        return false;
    }

    /// <summary>
    /// The mode comes from the challenge that BattleNet is currently running; _challenge_tid is not
    /// read. None is returned outside single mode or when either controller instance is null.
    /// </summary>
    public static eSingleModeType GetCurrentSingleModeType(int _challenge_tid)
    {
        eSingleModeType mode_type = eSingleModeType.None;
        if (BattlenetController.Instance == null || BattleNet.Instance == null)
            return mode_type;

        TBL.ChallengeTable.Challenge tbl_challenge = null;
        if (BattleNet.Instance.IsSingleMode())
            tbl_challenge = TBL.ChallengeTable.ChallengeManager.GetData(BattleNet.Instance.GetChallengeTid());

        if (tbl_challenge != null)
            mode_type = tbl_challenge.ModeTypeToEnum();

        return mode_type;
    }

    /// <summary>
    /// Levels of 0 or below, missing grade rows and empty LevelFG names all return null.
    /// </summary>
    public static Sprite GetSkillGradeFg(int _level)
    {
        if (_level <= 0)
            return null;

        TBL.DataTable.Grade tbl_grade = TBL.DataTable.GradeManager.GetData(_level);
        if (tbl_grade == null)
            return null;

        string fg_name = tbl_grade.LevelFG;
        if (string.IsNullOrEmpty(fg_name))
            return null;

        return AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, fg_name);
    }

    /// <summary>
    /// Each entry from the name checker list is used as a case-insensitive regex pattern. The
    /// method returns false as soon as one matches and true when none do.
    /// </summary>
    public static bool IsBadWordsName(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        string checkText = text;
        foreach (string badWord in TableUtil.GetTextCheckerNames().Iter())
        {
            if (Regex.IsMatch(checkText, badWord, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Patterns are applied one after another to the text so far, so later patterns see asterisks
    /// left by earlier ones. Each match becomes the same number of asterisks, so the text keeps its
    /// length.
    /// </summary>
    public static string CensorBadWordsSend(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        string censoredText = text;
        foreach (string censoredWord in TableUtil.GetTextCheckerChat_send().Iter())
        {
            censoredText = Regex.Replace(censoredText, censoredWord, StarCensoredMatch, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
        return censoredText;
    }

    /// <summary>
    /// Coroutine form of CensorBadWordsSend that spreads the regex work over frames and passes the
    /// result to _result. As this is an iterator, the null check throws on the first MoveNext, not
    /// when the method is called.
    /// </summary>
    public static IEnumerator coCensorBadWordsSend(string text, Action<string> _result)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        string censoredText = text;
        // DateTime ticks are 100 ns, so 1,000,000 ticks is 100 ms. The loop yields a frame after
        // about every 100 ms of matching.
        double looptime = DateTime.UtcNow.Ticks + 1000000L;
        foreach (string censoredWord in TableUtil.GetTextCheckerChat_send().Iter())
        {
            if (DateTime.UtcNow.Ticks >= looptime)
            {
                looptime = DateTime.UtcNow.Ticks + 1000000L;
                yield return null;
            }
            censoredText = Regex.Replace(censoredText, censoredWord, StarCensoredMatch, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        // The result arrives only through the callback, after all patterns have run; a null
        // callback discards it.
        if (_result != null)
            _result(censoredText);
    }

    /// <summary>
    /// Same replacement as CensorBadWordsSend, but with the pattern list for incoming chat.
    /// </summary>
    public static string CensorBadWordsGet(string text)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        string censoredText = text;
        foreach (string censoredWord in TableUtil.GetTextCheckerChat_Get().Iter())
        {
            censoredText = Regex.Replace(censoredText, censoredWord, StarCensoredMatch, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
        return censoredText;
    }

    /// <summary>
    /// Time-sliced version of CensorBadWordsGet, with the same 100 ms batches and the same deferred
    /// null check.
    /// </summary>
    public static IEnumerator coCensorBadWordsGet(string text, Action<string> _result)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        string censoredText = text;
        double looptime = DateTime.UtcNow.Ticks + 1000000L;
        foreach (string censoredWord in TableUtil.GetTextCheckerChat_Get().Iter())
        {
            if (DateTime.UtcNow.Ticks >= looptime)
            {
                looptime = DateTime.UtcNow.Ticks + 1000000L;
                yield return null;
            }
            censoredText = Regex.Replace(censoredText, censoredWord, StarCensoredMatch, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        if (_result != null)
            _result(censoredText);
    }

    /// <summary>
    /// Looks for an entry in the market's shop data with this tid and buy_cnt below max_cnt. When
    /// nothing matches, Find returns a default pair whose Value is null.
    /// </summary>
    public static bool IsInStock(eMarketID _market_id, int _card_tid)
    {
        Dictionary<int, Net.ShopData> shopDatas = SoulzData.mainData.t_shop[(int)_market_id];
        KeyValuePair<int, Net.ShopData> found = shopDatas.ToList().Find(it =>
        {
            return it.Value.tid == _card_tid && it.Value.buy_cnt < it.Value.max_cnt;
        });

        // Temple entries also need a local unlock flag stored per shop key in PlayerPrefs.
        if (found.Value != null)
        {
            if (_market_id == eMarketID.Temple && !PlayerPrefsManager.GetUnLockTemple(found.Key))
                return false;

            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null when the current challenge row is missing or NextChallengeID is not positive.
    /// </summary>
    public static TBL.ChallengeTable.Challenge GetNextChallengeTable(int _currentChallengeTid)
    {
        TBL.ChallengeTable.Challenge tbl_challenge = TBL.ChallengeTable.ChallengeManager.GetData(_currentChallengeTid);
        if (tbl_challenge == null)
            return null;

        int next_tid = tbl_challenge.NextChallengeID;
        if (next_tid > 0)
            return TBL.ChallengeTable.ChallengeManager.GetData(next_tid);

        return null;
    }

    /// <summary>
    /// True when every value of the enum T is a key in the dictionary. T must be an enum type,
    /// otherwise Enum.GetValues throws ArgumentException.
    /// </summary>
    public static bool CheckAssignAll<T>(Dictionary<T, GameObject> _layoutList)
    {
        bool isAssignAll = true;
        foreach (T key in Enum.GetValues(typeof(T)))
        {
            if (!_layoutList.ContainsKey(key))
                isAssignAll = false;
        }
        return isAssignAll;
    }

    /// <summary>
    /// Shows a hint popup for a failed slot upgrade whose Yes answer jumps to the train, craft or
    /// market menu. NotEnoughGold and reasons not listed show nothing.
    /// </summary>
    public static void UpgradeTipProcess(eHeroSlotIndex _slot_index, int _slot_data_tid, eCanUpgradeResult_DefaultItem _reason)
    {
        if (_reason == eCanUpgradeResult_DefaultItem.NotEnoughCardTier)
        {
            string msg = TableUtil.GetString(1200001577);
            UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, msg, (__ask_result) =>
            {
                if (__ask_result == ePopUpAskResult.Yes)
                    LobbyController.Instance.Shortcut(LobbyMenu.Train);
            });
        }
        else if (_reason == eCanUpgradeResult_DefaultItem.NotEnoughGold)
        {
        }
        else if (_reason == eCanUpgradeResult_DefaultItem.NotEnoughEssen)
        {
            string msg = TableUtil.GetString(eStringID.NOT_ENOUGH_ESSENCE);
            UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, msg, (__ask_result) =>
            {
                if (__ask_result == ePopUpAskResult.Yes)
                    LobbyController.Instance.Shortcut(LobbyMenu.Craft);
            });
        }
        else if (_reason == eCanUpgradeResult_DefaultItem.NotEnoughItemPieces)
        {
            if (HeroSlotWrapperData.IsSkillSlot(_slot_index))
            {
                string msg = TableUtil.GetString(1200001573);
                UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, msg, (__ask_result) =>
                {
                    if (__ask_result == ePopUpAskResult.Yes)
                        LobbyController.Instance.Shortcut(LobbyMenu.Train);
                });
            }
            else if (HeroSlotWrapperData.IsItemSlot(_slot_index))
            {
                // For item slots, the market is suggested when the Item shop still has the item in
                // stock; otherwise the craft menu is suggested.
                if (IsInStock(eMarketID.Item, _slot_data_tid))
                {
                    string msg = TableUtil.GetString(1200001575);
                    UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, msg, (__ask_result) =>
                    {
                        if (__ask_result == ePopUpAskResult.Yes)
                            LobbyController.Instance.Shortcut(LobbyMenu.Market);
                    });
                }
                else
                {
                    string msg = TableUtil.GetString(1200001574);
                    UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, msg, (__ask_result) =>
                    {
                        if (__ask_result == ePopUpAskResult.Yes)
                            LobbyController.Instance.Shortcut(LobbyMenu.Craft);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Requires a grade row for the tier, gid ≤ 0, a hero tid and a positive ChangeBase. Only the
    /// ChangeBase failure sets a reason; the other false paths leave None.
    /// </summary>
    public static bool ChangeableJobClassCard(Net.CardData _card, out eChangeableJobClassCardResult _result)
    {
        _result = eChangeableJobClassCardResult.None;
        if (_card == null)
            return false;

        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(_card.tier);
        if (tbl_hero_grade == null)
            return false;

        if (_card.gid > 0)
            return false;

        if (!DefineValue.IsHero(_card.tid))
            return false;

        if (tbl_hero_grade.ChangeBase <= 0)
        {
            _result = eChangeableJobClassCardResult.LowHeroGrade;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Null cards and tiers of 0 or below are treated as tier 1, so table lookups keyed by tier
    /// still find a row.
    /// </summary>
    public static int GetCardTierOrDefaultTier(Net.CardData _card_data)
    {
        int tier = 1;
        if (_card_data != null)
            tier = _card_data.tier;

        if (tier <= 0)
            tier = 1;

        return tier;
    }

    /// <summary>
    /// Single mode shows the challenge's stage name and other modes show the stage's map title. A
    /// missing BattleNet or string row gives an empty string.
    /// </summary>
    public static string GetMapTitle()
    {
        string title = string.Empty;
        if (BattleNet.Instance == null)
            return title;

        if (BattleNet.Instance.IsSingleMode())
        {
            int challenge_tid = BattleNet.Instance.GetChallengeTid();
            TBL.StringTable.Challenge tbl_str_challenge = TBL.StringTable.ChallengeManager.GetData(challenge_tid);
            if (tbl_str_challenge != null)
                title = tbl_str_challenge.StageName;
        }
        else
        {
            int stage_tid = BattleNet.Instance.GetStageTid();
            TBL.StringTable.Stage tbl_str_stage = TBL.StringTable.StageManager.GetData(stage_tid);
            if (tbl_str_stage != null)
                title = tbl_str_stage.MapTitle;
        }
        return title;
    }

    /// <summary>
    /// True only for an owned card that is not yet activated, has tier 0 and holds at least the
    /// activation piece cost.
    /// </summary>
    public static bool CanActivateHero(ulong _card_uid, int _card_tid)
    {
        Net.CardData card_data = SoulzData.FindCard(_card_uid);
        if (card_data == null)
            return false;

        bool isActivated = IsActivateCard(_card_uid, _card_tid);
        int activate_cost = TableUtil.GetActivateHeroCost();
        return !isActivated && card_data != null && card_data.tier == 0 && card_data.piece_cnt >= activate_cost;
    }

    public static int TileVisibleIndex(int _x, int _z)
    {
        TILE_POS pos = new TILE_POS(_x, _z);
        return TileVisibleIndex(pos);
    }

    public static int TileVisibleIndex(TILE_POS _pos)
    {
        int index = Util.TileToIndex(_pos);
        // Team 2 gets 15 minus the tile index, while other teams get the index plus one. Index 3
        // gives 12 for team 2 and 4 otherwise.
        if (BattlenetController.Instance.m_myUser.Team == 2)
            return 15 - index;

        return index + 1;
    }

    /// <summary>
    /// Scores each pawn 2 if it can attack and 1 if it can move, from 0 to 3, and orders by
    /// ascending score. Example: an attack-only pawn (2) sorts after a move-only pawn (1).
    /// </summary>
    public static int BestPawnSort_Unit(Pawn _l, Pawn _r)
    {
        int l_score = 0;
        int r_score = 0;
        if (_l.CanAttack())
            l_score += 2;
        if (_l.CanMove())
            l_score++;
        if (_r.CanAttack())
            r_score += 2;
        if (_r.CanMove())
            r_score++;

        if (l_score != r_score)
            return l_score.CompareTo(r_score);

        // On equal scores, unit pawns with more soldiers come first.
        return _r.Data.soldierCount.CompareTo(_l.Data.soldierCount);
    }

    public static int BestPawnSort_Hero(Pawn _l, Pawn _r)
    {
        int l_score = 0;
        int r_score = 0;
        if (_l.CanAttack())
            l_score += 2;
        if (_l.CanMove())
            l_score++;
        if (_r.CanAttack())
            r_score += 2;
        if (_r.CanMove())
            r_score++;

        if (l_score != r_score)
            return l_score.CompareTo(r_score);

        // On equal scores, hero pawns with fewer soldiers come first, the reverse of
        // BestPawnSort_Unit.
        return _l.Data.soldierCount.CompareTo(_r.Data.soldierCount);
    }

    /// <summary>
    /// Tie-breaks run in order: score, soldier count ascending, job order from JobCompare, then
    /// card cost ascending.
    /// </summary>
    public static int HeroCardNUnitSort(CardNPawn _l, CardNPawn _r)
    {
        int l_score = 0;
        int r_score = 0;
        if (_l.pawn.CanAttack())
            l_score += 2;
        if (_l.pawn.CanMove())
            l_score++;
        if (_r.pawn.CanAttack())
            r_score += 2;
        if (_r.pawn.CanMove())
            r_score++;

        if (l_score != r_score)
            return l_score.CompareTo(r_score);

        if (_l.pawn.Data.soldierCount != _r.pawn.Data.soldierCount)
            return _l.pawn.Data.soldierCount.CompareTo(_r.pawn.Data.soldierCount);

        if (_l.pawn.m_jobClass != _r.pawn.m_jobClass)
            return JobCompare(_l.pawn.m_jobClass, _r.pawn.m_jobClass);

        return _l.card.GetCost().CompareTo(_r.card.GetCost());
    }

    /// <summary>
    /// Same score and job steps as HeroCardNUnitSort, but soldier count and card cost are compared
    /// in descending order.
    /// </summary>
    public static int UnitCardNHeroSort(CardNPawn _l, CardNPawn _r)
    {
        int l_score = 0;
        int r_score = 0;
        if (_l.pawn.CanAttack())
            l_score += 2;
        if (_l.pawn.CanMove())
            l_score++;
        if (_r.pawn.CanAttack())
            r_score += 2;
        if (_r.pawn.CanMove())
            r_score++;

        if (l_score != r_score)
            return l_score.CompareTo(r_score);

        if (_l.pawn.Data.soldierCount != _r.pawn.Data.soldierCount)
            return _r.pawn.Data.soldierCount.CompareTo(_l.pawn.Data.soldierCount);

        if (_l.pawn.m_jobClass != _r.pawn.m_jobClass)
            return JobCompare(_l.pawn.m_jobClass, _r.pawn.m_jobClass);

        return _r.card.GetCost().CompareTo(_l.card.GetCost());
    }

    /// <summary>
    /// Orders Rider (1), Spear (2) and Archer (3). Any other class maps to 0 and sorts before all
    /// three.
    /// </summary>
    public static int JobCompare(eJobClass _l, eJobClass _r)
    {
        int l_order = 0;
        int r_order = 0;

        switch (_l)
        {
            case eJobClass.Rider:
                l_order = 1;
                break;
            case eJobClass.Spear:
                l_order = 2;
                break;
            case eJobClass.Archer:
                l_order = 3;
                break;
        }

        switch (_r)
        {
            case eJobClass.Rider:
                r_order = 1;
                break;
            case eJobClass.Spear:
                r_order = 2;
                break;
            case eJobClass.Archer:
                r_order = 3;
                break;
        }

        return l_order.CompareTo(r_order);
    }

    /// <summary>
    /// Basic-mode challenges always need the button. Challenge-mode stages need it only when
    /// TutorialManager marks the tid as the first challenge.
    /// </summary>
    public static bool NeedTutorialEndButton(int _challege_tid)
    {
        TBL.ChallengeTable.Challenge tbl_challenge = TBL.ChallengeTable.ChallengeManager.GetData(_challege_tid);
        if (tbl_challenge == null)
            return false;

        if (tbl_challenge.ModeTypeToEnum() == eSingleModeType.Basic)
            return true;

        if (tbl_challenge.ModeTypeToEnum() == eSingleModeType.Challenge && TutorialManager.Instance.IsPlayFirstChallengeTid(_challege_tid))
            return true;

        return false;
    }

    /// <summary>
    /// Looks up the chosen language by its enum name. It falls back to "en" when the row is missing
    /// or its isoCode is "DEFAULT" in any letter case.
    /// </summary>
    public static string GetHiveGameLanguage()
    {
        SystemLanguage language = PlayerPrefsManager.Option.GetLanguage();
        TBL.LanguageTable.Language tbl_language = TBL.LanguageTable.LanguageManager.GetData(language.ToString());
        if (tbl_language == null || Util.EqualIgnoreCase(tbl_language.isoCode, "DEFAULT"))
            return "en";

        return tbl_language.isoCode;
    }

    /// <summary>
    /// White is returned in the battle scene and for activated, arena or other users' cards; all
    /// remaining cases get black.
    /// </summary>
    public static Color GetHeroImageColor(int _card_tid, Net.CardData _card_data)
    {
        ulong card_uid = 0;
        if (_card_data != null)
            card_uid = _card_data.uid;

        bool isActivated = IsActivateCard(card_uid, _card_tid);
        bool isArenaCard = SoulzData.IsArenaCard(_card_data);
        bool isOtherUserCard = SoulzData.IsOtherUserCard(card_uid);
        bool isBattleScene = SoulzMain.IsActiveScene(SceneName.battleNet);

        Color color;
        if (isBattleScene || isActivated || isArenaCard || isOtherUserCard)
            color = Color.white;
        else
            color = Color.black;

        return color;
    }

    /// <summary>
    /// Returns a default struct when the card or grade row is missing. HP uses the card's own
    /// soldier number, and every soul gate flag is passed as false.
    /// </summary>
    public static HeroStatInfo GetHeroStatInfo(Net.CardData _cardData)
    {
        TBL.DataTable.Card tbl_card = TBL.DataTable.CardManager.GetData(_cardData.tid);
        TBL.DataTable.HeroGrade tbl_hero_grade = TBL.DataTable.HeroGradeManager.GetData(_cardData.tier);

        HeroStatInfo stat_info = default(HeroStatInfo);
        if (tbl_card != null && tbl_hero_grade != null)
        {
            stat_info.hp = CalTrainHP(tbl_card.GetSoldierNum(), _cardData.tier, _cardData.training_cnt);
            stat_info.defense = CalDefense_N(_cardData, false, false, false, false);
            stat_info.defenseTactic = CalDefenseTatic_N(_cardData, false, false, false, false);
            stat_info.critical = CalCritical_N(_cardData, false, false, false, false);
            stat_info.pierce = CalPierce_N(_cardData, false, false, false, false);
            stat_info.training_cnt = _cardData.training_cnt;
            stat_info.training_cnt_to_next = tbl_hero_grade.TrainTimes2Next;
        }
        return stat_info;
    }

    /// <summary>
    /// Chooses the message by error code, then by store name. An unmatched case leaves the message
    /// empty, and the error code text is still appended. The popup callback does nothing.
    /// </summary>
    public static void OnFail_InitializeInapp(hive.ResultAPI __result)
    {
        string strErrMsg = string.Empty;
        if(__result.errorCode == hive.ResultAPI.ErrorCode.RESPONSE_FAIL)
        {
            strErrMsg = TableUtil.GetString(eStringID.INAPP_PROCESS_FAIL);                
        }
        else if(__result.errorCode == hive.ResultAPI.ErrorCode.NOT_SUPPORTED)
        {
            strErrMsg = TableUtil.GetString(eStringID.INAPP_CHECK_YOUR_INAPP_SETTING) + " 00019";
        }
        else if(Net.Instance.GetStoreName() == "google")
        {
            strErrMsg = TableUtil.GetString(1200003016);
        }
        else if(Net.Instance.GetStoreName() == "apple")
        {
            strErrMsg = TableUtil.GetString(1200003017);
        }

        string strMsg = Util.Format("{0} {1}", strErrMsg, NewHiveManager.ErrorCodeToString(__result.errorCode));
        UIPopUp_AskPanel_Inapp.ShowUIHelper(strMsg, (UIPopUp_AskPanel_Inapp.eResult __askRet) =>
        {
        });
    }

    public static void OnFail_ShopInfoInapp(hive.ResultAPI __result)
    {
        string strErrMsg = string.Empty;
        string strStoreName = Net.Instance.GetStoreName();
        if(__result.errorCode == hive.ResultAPI.ErrorCode.NOT_SUPPORTED)
        {
            strErrMsg = TableUtil.GetString(eStringID.INAPP_CHECK_YOUR_INAPP_SETTING) + " 00020";
        }

        // The store check is a separate if, so for the google or apple store the store message
        // replaces any NOT_SUPPORTED text set above.
        if(strStoreName == "google")
        {
            strErrMsg = TableUtil.GetString(1200003016);
        }
        else if(strStoreName == "apple")
        {
            strErrMsg = TableUtil.GetString(1200003017);
        }
        string strMsg = Util.Format("{0} {1}", strErrMsg, NewHiveManager.ErrorCodeToString(__result.errorCode));
        UIPopUp_AskPanel_Inapp.ShowUIHelper(strMsg, (UIPopUp_AskPanel_Inapp.eResult __askRet) =>
        {
        });
    }

    /// <summary>
    /// Nothing is shown when in-app is not configured. CANCELED, NOT_OWNED and RESPONSE_FAIL are
    /// silent. FailRestore logs a system message. Other failures open a popup.
    /// </summary>
    public static void OnPurchaseOrRestoreFail(hive.ResultAPI _resultApi, eInappResultType _inappResult)
    {
        if(!Net.Instance.InappConfig())
        {
            Log.Error("Net.Instance.InappConfig() return false");
            return;
        }
        
        if(_resultApi == null)
        {
            Log.Error("_resultApi is Null");
        }

        // With no result object, the code suffix shown depends on whether the product was not
        // found.
        if (null == _resultApi)
        {
            string strErrMsg = string.Empty;
            if (_inappResult == eInappResultType.NotFoundProduct)
            {
                strErrMsg = Util.Format("{0} {1}", TableUtil.GetString(eStringID.INAPP_PROCESS_FAIL), " 00015");
            }
            else
            {
                strErrMsg = Util.Format("{0} {1}", TableUtil.GetString(eStringID.INAPP_PROCESS_FAIL), " 00018");
            }
            
            UIPopUp_AskPanel_Inapp.ShowUIHelper(strErrMsg, (UIPopUp_AskPanel_Inapp.eResult __ask_ret) => { });
        }
        else if (_resultApi.errorCode == hive.ResultAPI.ErrorCode.CANCELED)
        {
        }
        else if (_resultApi.errorCode == hive.ResultAPI.ErrorCode.NETWORK)
        {
            string errMsg = Util.Format("{0} {1}", TableUtil.GetString(eStringID.NETWORK_UNSTABLE), NewHiveManager.ErrorCodeToString(_resultApi.errorCode));
            UIPopUp_AskPanel_Inapp.ShowUIHelper(errMsg, (UIPopUp_AskPanel_Inapp.eResult __ask_ret) => { });
        }
        else if(_resultApi.errorCode == hive.ResultAPI.ErrorCode.NOT_OWNED)
        {
        }
        else if(_resultApi.errorCode == hive.ResultAPI.ErrorCode.RESPONSE_FAIL)
        {
        }
        else if(_inappResult == eInappResultType.FailRestore)
        {
            string strErrMsg = Util.Format("{0} {1}", TableUtil.GetString(eStringID.INAPP_RESTORE_FAIL), NewHiveManager.ErrorCodeToString(_resultApi.errorCode));
            UIManager.Instance.LogSystemMsg(strErrMsg);
        }
        else
        {
            string strErrMsg = Util.Format("{0} {1}", TableUtil.GetString(eStringID.INAPP_PROCESS_FAIL), NewHiveManager.ErrorCodeToString(_resultApi.errorCode));
            UIPopUp_AskPanel_Inapp.ShowUIHelper(strErrMsg, (UIPopUp_AskPanel_Inapp.eResult __ask_ret) => { });
        }
    }

    /// <summary>
    /// Reads the shop data for the market. A missing index is logged and returns false with a null
    /// out value.
    /// </summary>
    public static bool IsPriceFreeSkillAndItem(eMarketMenu _market, int _index, out Net.ShopData _shopData)
    {
        _shopData = null;
        Dictionary<int, Net.ShopData> marketData = SoulzData.mainData.t_shop[(int)_market];
        if (marketData == null)
        {
            return false;
        }

        if (!marketData.ContainsKey(_index))
        {
            Log.Error("MarketData entry is null");
            return false;
        }
        _shopData = marketData[_index];
        return IsPriceFreeSkillAndItem(_shopData);
    }

    public static bool IsPriceFreeSkillAndItem(Net.ShopData _shopData)
    {
        if (_shopData == null)
        {
            Log.Error("_shopData is null");
            return false;
        }

        TBL.DataTable.SkillAndItem tblSnI = TBL.DataTable.SkillAndItemManager.GetData(_shopData.tid);
        // The price is read for the purchase step before buy_cnt, with a second argument of 1; a
        // price of 0 or less counts as free.
        int nPrice = tblSnI.GetPrice(_shopData.buy_cnt - 1, 1);
        return nPrice <= 0;
    }

    /// <summary>
    /// Uses shop table index 4 and, unlike the skill-and-item version, does not log when the index
    /// is missing.
    /// </summary>
    public static bool IsPriceFreeTempleHero(int _index, out Net.ShopData _shopData)
    {
        _shopData = null;
        Dictionary<int, Net.ShopData> marketData = SoulzData.mainData.t_shop[4];
        if (marketData == null)
        {
            return false;
        }

        if (!marketData.ContainsKey(_index))
        {
            return false;
        }
        _shopData = marketData[_index];
        return IsPriceFreeTempleHero(_shopData);
    }

    public static bool IsPriceFreeTempleHero(Net.ShopData _shopData)
    {
        if (_shopData == null)
        {
            Log.Error("_shopData is null");
            return false;
        }

        // The temple hero price comes from a fixed Price row, not from the shop entry's tid.
        TBL.DataTable.Price tblTempleHeroPrice = TBL.DataTable.PriceManager.GetData(4007);
        int nPrice = tblTempleHeroPrice.GetPrice(_shopData.buy_cnt - 1, 1);
        return nPrice <= 0;
    }

    /// <summary>
    /// Hero 장비 강화 가능한 슬롯이 있는지?
    /// </summary>
    /// <param name="_cd"></param>
    /// <returns></returns>
    public static bool ExistUpgradableSlot(Net.CardData _cd)
    {
        // Stops after the first match through a find limit of 1, so it answers only whether any
        // slot can be upgraded.
        var findResult = FindUpgradableSlotList(_cd, 1);

        return findResult.Count > 0;
    }

    /// <summary>
    /// A limit of −1 turns off the early return, so every qualifying slot is collected.
    /// </summary>
    public static Dictionary<eHeroSlotIndex, HeroSlotBase> FindUpgradableSlotList(Net.CardData _cd)
    {
        return FindUpgradableSlotList(_cd, -1);
    }

    /// <summary>
    /// Collects slots the UI should flag as upgradable, keyed by slot index. Cards that are null,
    /// have a positive gid or tier ≤ 0 give an empty result with a warning.
    /// </summary>
    static Dictionary<eHeroSlotIndex, HeroSlotBase> FindUpgradableSlotList(Net.CardData _cd, int _find_limit)
    {
        Dictionary<eHeroSlotIndex, HeroSlotBase> findResult = new Dictionary<eHeroSlotIndex, HeroSlotBase>();
        if (_cd == null)
        {
            Log.Warning("GetUpgradableSlotList() card_data argument is null");
            return findResult;
        }

        if (0 < _cd.gid)
        {
            Log.Warning("GetUpgradableSlotList() card_data.gid is bigger than 0");
            return findResult;
        }

        if (_cd.tier <= 0)
        {
            Log.Warning("GetUpgradableSlotList() card_data.tier is under 0");
            return findResult;
        }

        HeroSlotWrapperData heroSlotWrap = HeroSlotWrapperData.Create(_cd);
        List<SkillSlotData> skillSlotList = heroSlotWrap.GetSkillSlotDataList();
        foreach (SkillSlotData enumItem in skillSlotList.Iter())
        {
            // Locked skill slots are skipped before the upgrade check, so they never appear even
            // when a gold shortage would otherwise count.
            if (enumItem.IsLock)
            {
                continue;
            }
            
            eCanUpgradeResult_DefaultItem upgradeResult;
            var bRetUpgradeSlot = GameUtil.CanUpgradeSlot(_cd.uid, _cd.tid, _cd.tier, enumItem, false, out upgradeResult);

            // A gold-only shortage still counts as upgradable. Because CanUpgradeSlot checks gold
            // last, this means all other requirements were met.
            if (bRetUpgradeSlot || upgradeResult == eCanUpgradeResult_DefaultItem.NotEnoughGold)
            {
                findResult.Add(enumItem.SlotIndex, enumItem);
                if (_find_limit > 0 && _find_limit <= findResult.Count)
                {
                    return findResult;
                }
            }
        }

        ItemSlotData itemSlot = heroSlotWrap.ItemSlotData;
        CanUpgradeSoulItemInfo result_soulItem = new CanUpgradeSoulItemInfo();
        // When the soul-item upgrade is possible, the item slot is added on that basis and the
        // normal item upgrade check is not run.
        bool upgradable_soulItem = GameUtil.CanUpgradeSoulItem(_cd, out result_soulItem);
        if (upgradable_soulItem)
        {
            findResult.Add(itemSlot.SlotIndex, itemSlot);
            if (_find_limit > 0 && _find_limit <= findResult.Count)
            {
                return findResult;
            }
        }
        else
        {
            // 잠긴 아이템은 카운팅 하지 않는다.
            eCanUpgradeResult_DefaultItem upgradeResult;
            var bRetUpgradeSlot = GameUtil.CanUpgradeSlot(_cd.uid, _cd.tid, _cd.tier, itemSlot, false, out upgradeResult);
            // The normal upgrade check applies to the item slot only while its soul item is not
            // activated.
            if (false == itemSlot.m_activatedSoulItem)
            {
                if (bRetUpgradeSlot || upgradeResult == eCanUpgradeResult_DefaultItem.NotEnoughGold)//DefaultItem은 골드가 부족해도 상위 오픈이 된다면 Alram을 표시.
                {
                    findResult.Add(itemSlot.SlotIndex, itemSlot);
                    if (_find_limit > 0 && _find_limit <= findResult.Count)
                    {
                        return findResult;
                    }
                }
            }
        }
        return findResult;
    }

    /// <summary>
    /// A null current challenge counts as locked. In Challenge mode the next stage is locked when
    /// its DisplayNum is above the highest unlocked number. A null next stage, Basic mode and other
    /// modes all count as unlocked.
    /// </summary>
    public static bool IsLockedNextChallengeStage(TBL.ChallengeTable.Challenge tblChallCurr, TBL.ChallengeTable.Challenge tblChallNext)
    {
        if (tblChallCurr == null)
            return true;

        bool bLocked = false;
        int nUnlockedMaxDisplayNum = ContentsManager.Instance.GetUnlockedSingleChallengeMax();
        if (tblChallCurr.ModeTypeToEnum() == eSingleModeType.Challenge) //챌린지모드
        {
            //nextChall이 displaynum이 unlocked보다 크면 락
            if (tblChallNext != null && tblChallNext.DisplayNum > nUnlockedMaxDisplayNum)
            {
                bLocked = true;
            }
        }
        else if (tblChallCurr.ModeTypeToEnum() == eSingleModeType.Basic) //싱글모드
        {
            bLocked = false;
        }

        return bLocked;
    }
}

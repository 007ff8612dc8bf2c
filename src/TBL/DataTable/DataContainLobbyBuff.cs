/*
 * Defines the LobbyBuff row and the LobbyBuffManager container that stores it by integer ID. The
 * row holds Hottime_StringPath, Hottime_Icon and Icon, and eleven Grade0 to Grade10 ints. It also
 * carries a long run of integer ability and restriction values, and effect IDs with a float delay.
 * It ends with two AddID slots and two RemoveBuffID slots.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class LobbyBuff : ITBL<int>
    {
        public int ID;
        public int Hottime_StringPath;
        public string Hottime_Icon;
        public int MenuID;
        public int BuffType;
        public string AbilityType;

        /// <summary>
        /// Grade0 through Grade10 are eleven fixed fields rather than an array. Any code that looks
        /// them up by grade has to map the numbers 0 to 10 onto these names.
        /// </summary>
        public int Grade0;
        public int Grade1;
        public int Grade2;
        public int Grade3;
        public int Grade4;
        public int Grade5;
        public int Grade6;
        public int Grade7;
        public int Grade8;
        public int Grade9;
        public int Grade10;

        public int RenewType;
        public int CoupleClearDebuff;
        public int CriticalRate;
        public int CriticalDefenseRate;
        public int AddResource;
        public int SpellPower;
        public int SpellResist;
        public int AttackPower;
        public int Healing;
        public int Defense;
        public int ClearDebuff;
        public int ClearBuff;
        public int SkillActivateRate;
        public int DoNotMove;
        public int DoNotAttack;
        public int DoNotSkill;
        public int DoNotUnitBuff;
        public int DoNotTileBuff;
        public int ActivateSameClass;
        public int StealthHero;
        public int ClearStealth;
        public int SummonTile;
        public int BlockTile;
        public int ShowOnBuff;
        public int LifeType;
        public int LifeTurn;
        public string TargetTrigger;
        public int EffectCastID;
        public int EffectAttachRoot;
        public int EffectAttachID;
        public int EffectActivateID;
        public float DelayAfterEffectActivate;
        public int EffectDeactivateID;
        public int EffectRemoveID;
        public int EffectPlayAlly;
        public int AddType;
        public float ScaleByBuff;

        /// <summary>
        /// AddID1/AddID2 and RemoveBuffID1/RemoveBuffID2 give exactly two slots each; a third would
        /// need a new field.
        /// </summary>
        public int AddID1;
        public int AddID2;

        public int RemoveBuffID1;
        public int RemoveBuffID2;

        public string Icon;

        public int TBL_ID
        {
            get { return ID; }
        }

        /// <summary>
        /// The copy shares the string fields AbilityType, TargetTrigger, Hottime_Icon and Icon with
        /// the original, which is harmless because strings are immutable.
        /// </summary>
        public LobbyBuff ShallowCopy()
        {
            return ((LobbyBuff)MemberwiseClone());
        }
    };

    public class LobbyBuffManager : Container<LobbyBuffManager, LobbyBuff, System.Int32>
    {
    }
}

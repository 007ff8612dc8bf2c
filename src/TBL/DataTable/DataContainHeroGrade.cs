/*
 * Defines the HeroGrade row and the HeroGradeManager container that stores it by integer ID. A row
 * holds one string GradeIcon and many integer costs, counts and slot values. Its float fields
 * include six PerTrain values and the OnTempleRate and ReternRate4Grail rates.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class HeroGrade : ITBL<int>
    {
        public int ID;
        public string GradeIcon;
        public int TrainTimes2Next;
        public int TrainTimes2NextSub;
        public int HeroPiecePerTrain;
        public int RequestedTime;
        public float OnTempleRate;
        public int ActivateType;
        public int ActivateCost;
        public int ActivateGoldCost;
        public int AvailableStockMax;
        public int ActiveSoulCount;
        public int ActiveHeroExp;
        /// <summary>
        /// SkillSlot1Act to SkillSlot3Act are three separate ints rather than an array, so each
        /// slot is read by its own name.
        /// </summary>
        public int SkillSlot1Act;
        public int SkillSlot2Act;
        public int SkillSlot3Act;
        public int ChangeSkill;
        public int ChangeBase;
        public int ItemSkillMaxLv;
        public int SkillPieceGetMin;
        public int SkillPieceGetMax;
        public int HeroPieceCostMin;
        public int DropBoxGradeMax;
        public float HPPerTrain;
        public float CriticalPerTrain;
        public float DefensePerTrain;
        public float PiercePerTrain;
        public float ResistancePerTrain;
        public float CriticalDefensePerTrain;
        public int RequestedPiece2Next;
        public int RequestedGold;
        public int RequestedEssence;
        public int SkillChangeReturn;
        public int SkillChangeRequirement;
        public int BattleGoldDrop;
        public int BattleStoneDrop;
        public float ReternRate4Grail;

        public int TBL_ID
        {
            get { return ID; }
        }

        /// <summary>
        /// Every field is a value type except GradeIcon, so the copy is independent apart from that
        /// one shared, immutable string.
        /// </summary>
        public HeroGrade ShallowCopy()
        {
            return ((HeroGrade)MemberwiseClone());
        }
    };

    public class HeroGradeManager : Container<HeroGradeManager, HeroGrade, System.Int32>
    {
    }
}

/*
 * Defines the Grade row and the GradeManager container that stores it by integer ID. Each row
 * mixes string fields, integer counts, hours and gold amounts, and four float fields. The floats
 * come in Min and Max pairs for the extract and craft rates.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class Grade : ITBL<int>
    {
        public int ID;
        public string GradeIconPath;
        public string ItemColorBgA;
        public string ItemColorBgB;
        public string ItemImgColor;
        public string HeroGradeColor;
        public string SkillCategoryColor;
        public string SkillCategoryColorA;
        public int SkillCategoryString;
        public int FreeCraftHour;
        public int CraftCount;
        public int CraftRequestedHour;
        public int ExtractRequestedGold;
        public int CraftRequestedGold;
        public int GrailRequested4BasicSkill;
        public int GrailRequested4SpecialSkill;
        public int OpenTable;
        public int OpenAltar;
        /// <summary>
        /// ExtractRateMin/Max and CraftRateMin/Max are the only floats in this row. Nothing in this
        /// class checks that each Min is at most its Max.
        /// </summary>
        public float ExtractRateMin;
        public float ExtractRateMax;
        public float CraftRateMin;
        public float CraftRateMax;
        public int UpgradeLimit;
        public int MarketSlotUserGrade;
        public int MarketSlotCost;
        public int HeroActivateCost;
        public int HeroTrainGrade;
        public int AltarOpenGrade;
        public int TableOpenGrade;
        public int AwardUserGrade;
        public int AwardBattleGrade;
        public int Gold4Battle;
        public int Gold4Arena;
        public string LevelFG;

        public int TBL_ID
        {
            get { return ID; }
        }

        /// <summary>
        /// Copies all fields at once; string members stay shared, which is harmless for immutable
        /// strings.
        /// </summary>
        public Grade ShallowCopy()
        {
            return ((Grade)MemberwiseClone());
        }
    };

    public class GradeManager : Container<GradeManager, Grade, System.Int32>
    {
    }
}

/*
 * Defines the BoxGrade row, an integer-keyed record of minimum and maximum counts, and the
 * BoxGradeManager container that stores rows by that integer key.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class BoxGrade : ITBL<int>
    {
        public int ID;
        public int GoldGetMin;
        public int GoldGetMax;
        public int HeroNumMax;
        public int HeroPieceMin;
        public int HeroPieceMax;
        public int ItemNumMax;
        public int ItemPieceMin;
        public int ItemPieceMax;
        public int SkillPieceGetMax;

        public int TBL_ID
        {
            get { return ID; }
        }

        /// <summary>
        /// MemberwiseClone copies every field, and all of them are ints, so the copy shares nothing
        /// with the original.
        /// </summary>
        public BoxGrade ShallowCopy()
        {
            return ((BoxGrade)MemberwiseClone());
        }
    };

    public class BoxGradeManager : Container<BoxGradeManager, BoxGrade, System.Int32>
    {
    }
}

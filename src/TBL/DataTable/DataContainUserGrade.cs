/*
 * Defines the UserGrade row and the UserGradeManager container for those rows. The row is keyed by
 * integer ID and holds grade, timer and limit ints, two strings and an AddOption list of ints.
 */
using System.Collections.Generic;
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class UserGrade : ITBL<int>
    {
        public int ID;
        public int UserGradeNum;
        public int TrainTime4Next;
        public int ExpOffset;
        public int TotalTimeAtGrade;
        public int SoulTimerGrade;
        public int SoulTimerMax;
        public int HeroTrainGrade;
        public int ClanTicketMax;
        public string GradeIconPath;
        public string GradeTextColor;
        public List<int> AddOption = new List<int>();

        public int TBL_ID
        {
            get { return ID; }
        }

        /// <summary>
        /// MemberwiseClone copies the AddOption reference, not the list itself. Adding to the
        /// copy's list therefore also changes the original row's list.
        /// </summary>
        public UserGrade ShallowCopy()
        {
            return ((UserGrade)MemberwiseClone());
        }
    };

    public class UserGradeManager : Container<UserGradeManager, UserGrade, System.Int32>
    {
    }
}

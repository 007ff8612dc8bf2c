/*
 * Defines the Quest row and the QuestManager container that stores it by integer ID. Besides its
 * type, grade, award and requirement ints and three string fields, a row carries integer
 * references such as NextQuest1, GuideStringID and LobbyArrowID.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class Quest : ITBL<int>
    {
        public int ID;
        public int QuestType;
        public int HideQuest;
        public int QuestCategory;
        public int QuestGroup;
        public int QuestSequence;
        public int StartQuest;
        public int QuestGrade;
        public int AwardType;
        public int AwardItemID;
        public int AwardAmount;
        public int ExpGet;
        public int RequirementType;
        public int RequirementRefValue;
        public int ShownRequirement;
        public int QuestUpdateType;
        public int Requirement;
        public int QuestShotCut;
        public string Icon;
        public string AwardIcon;
        public string QuestDesc;
        public int NextQuest1;
        public int GuideStringID;
        public int LobbyArrowID;
        public int OptionalQuest;

        public int TBL_ID
        {
            get { return ID; }
        }

        /// <summary>
        /// The copy shares the Icon, AwardIcon and QuestDesc strings with the original; all the
        /// other fields are copied ints.
        /// </summary>
        public Quest ShallowCopy()
        {
            return ((Quest)MemberwiseClone());
        }
    };

    public class QuestManager : Container<QuestManager, Quest, System.Int32>
    {
    }
}

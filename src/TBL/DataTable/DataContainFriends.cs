/*
 * Defines the Friends row, an all-integer record keyed by ID, and the FriendsManager container
 * that stores rows by that integer key.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class Friends : ITBL<int>
    {
        public int ID;
        public int CPA_code;
        public int Grade;
        public int AwardID;
        public int UpdateType;
        public int RequiredFriends;
        public int ClearType;
        public int RequiredNum;
        public int AwardType;
        public int AwardItemID;
        public int AwardAmount;
        public int ResetDays;
        public int InviteLimit;

        public int TBL_ID
        {
            get { return ID; }
        }

        /// <summary>
        /// Every field is an int, so the MemberwiseClone copy shares nothing with the original.
        /// </summary>
        public Friends ShallowCopy()
        {
            return ((Friends)MemberwiseClone());
        }
    };

    public class FriendsManager : Container<FriendsManager, Friends, System.Int32>
    {
    }
}

/*
 * Defines the MailBox row and the MailBoxManager container keyed by its ID. The row is an
 * integer-keyed record with one string SenderIconPath and integer sender, text, award and
 * AutoDestroy fields.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class MailBox : ITBL<int>
    {
        public int ID;
        public int SenderType;
        public string SenderIconPath;
        public int TextID;
        public int AwardType;
        public int AwardItemID;
        public int AwardAmount;
        public int AutoDestroy;

        public int TBL_ID
        {
            get { return ID; }
        }

        public MailBox ShallowCopy()
        {
            return ((MailBox)MemberwiseClone());
        }
    };

    public class MailBoxManager : Container<MailBoxManager, MailBox, System.Int32>
    {
    }
}

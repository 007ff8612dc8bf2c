/*
 * Defines the small Push row, which holds ID, PushType and DelayTime as ints, and the PushManager
 * container that stores it by ID.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class Push : ITBL<int>
    {
        public int ID;
        public int PushType;
        public int DelayTime;

        public int TBL_ID
        {
            get { return ID; }
        }

        public Push ShallowCopy()
        {
            return ((Push)MemberwiseClone());
        }
    };

    public class PushManager : Container<PushManager, Push, System.Int32>
    {
    }
}

/*
 * Defines the Action row, keyed by a string ID, and the ActionManager container that holds those
 * rows under that key.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class Action : ITBL<string>
    {
        public string ID;

        public string TBL_ID
        {
            get { return ID; }
        }

        public Action ShallowCopy()
        {
            return ((Action)MemberwiseClone());
        }
    };

    public class ActionManager : Container<ActionManager, Action, System.String>
    {
    }
}

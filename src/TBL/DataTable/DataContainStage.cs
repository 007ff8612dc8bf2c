/*
 * Defines the Stage row and the StageManager container that stores it by integer ID. Each row
 * holds X/Z int pairs for the two team bases, four ForwardBase entries and four AddResource
 * entries. It also holds MaxX and MaxZ, per-team start and turn resources, and turn durations.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class Stage : ITBL<int>
    {
        public int ID;
        public int MapID;
        public int ModeType;
        public int MaxX;
        public int MaxZ;
        public int Team1BaseX;
        public int Team1BaseZ;
        public int Team1StartResource;
        public int Team1TurnResource;
        public int Team2BaseX;
        public int Team2BaseZ;
        public int Team2StartResource;
        public int Team2TurnResource;
        /// <summary>
        /// ForwardBase and AddResource entries are fixed at four X/Z pairs each. A stage cannot
        /// hold a fifth without new fields.
        /// </summary>
        public int ForwardBase1X;
        public int ForwardBase1Z;
        public int ForwardBase2X;
        public int ForwardBase2Z;
        public int ForwardBase3X;
        public int ForwardBase3Z;
        public int ForwardBase4X;
        public int ForwardBase4Z;
        public int AddResource1X;
        public int AddResource1Z;
        public int AddResource2X;
        public int AddResource2Z;
        public int AddResource3X;
        public int AddResource3Z;
        public int AddResource4X;
        public int AddResource4Z;
        public int AddResourcePerTile;
        public int TurnDuration01;
        public int TurnDuration02;
        public int TurnDurationLimited;

        public int TBL_ID
        {
            get { return ID; }
        }

        /// <summary>
        /// All fields are ints, so the copy shares nothing with the original.
        /// </summary>
        public Stage ShallowCopy()
        {
            return ((Stage)MemberwiseClone());
        }
    };

    public class StageManager : Container<StageManager, Stage, System.Int32>
    {
    }
}

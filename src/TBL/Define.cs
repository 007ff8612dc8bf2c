/*
 * Holds constants shared by the table code: the resource folder prefix, a usage flag, and
 * int-backed enums whose values count up from zero unless set.
 */
using UnityEngine;

namespace TBL {
    public class Define
    {
        public static string RESOURCES_PATH = "ScriptTable" + "/";

        public static class eIsUsed
        {
            public const int USE = 1;    // ActivatedItem / CardActivate 1 = in use
        }

        public enum eString_Define : int
        {
            LogSystem_58,
            LogSystem_59,
            Proposal_Mail_3,
            Proposal_Mail_4,
        }

        public enum eRequirementType : int
        {
            connect_win = 2,    // a guess: QuestRequirementType.WinningStreak
        }
    }
}

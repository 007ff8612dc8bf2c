/*
 * Defines the InitData row and the InitDataManager container that stores it by integer ID. Unlike
 * most tables here, it has dozens of fields. These include four string …Tid fields and float drop
 * and upgrade rates. There are also integer Min/Max pairs for gold and stone, plus many integer
 * timers, limits, resets and per-phase resource values.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class InitData : ITBL<int>
    {
        public int ID;
        public string InitCardTid;
        public string DefenseDeckTid;
        public string AggressiveDeckTid;
        public string BalanceDeckTid;
        public float UnitItemDropRate;
        public float HeroItemDropRate;
        public int ItemGetMax;
        /// <summary>
        /// GoldGetMin/GoldGetMax and StoneGetMin/StoneGetMax come in Min/Max pairs. This class does
        /// not enforce Min ≤ Max.
        /// </summary>
        public int GoldGetMin;
        public int GoldGetMax;
        public int StoneGetMin;
        public int StoneGetMax;
        public float DropItem3Rate;
        public float DropItem2Rate;
        public int MulliganTime;
        public int WinPointMax;
        public int WinPointMaxArena;
        public int BasePoint;
        public int OutpostPoint;
        public int ResourceTilePoint;
        public int TurnCountDown;
        public int TimePerStone;
        public int SkillAct1;
        public int SkillAct2;
        public int SkillAct3;
        public int ItemAct;
        public int TimePerGame;
        public int GoldPerObserver;
        public int DeckMaxCards;
        public int CurrentMaxTier;
        /// <summary>
        /// CardGet1 and CardGet2, like SkillAct1 to SkillAct3 above, are numbered individual fields
        /// rather than a collection.
        /// </summary>
        public int CardGet1;
        public int CardGet2;
        public int TimeUseMin;
        public int ReplayLimit;
        public int MyGameReplayLimit;
        public int BattleWinExp;
        public int ArenaWinExp;
        public int QuestExp;
        public int NickChangeCurrency;
        public int NickChangeCost;
        public int NickLimit;
        public int ArenaReset;
        public int MarketReset;
        public int QuestReset;
        public int MissionGetMax;
        public int WinMissionGetMax;
        public int WinMissionRequire;
        public int FreeStone;
        public int FreeStoneMaxCount;
        public int FreeBox;
        public float FreeBoxUpgradeRate;
        public int FreeBoxID;
        public int FreeBoxUpgradeID;
        public int FreeBoxMaxCount;
        public int FreeBoxUpgradeCount;
        public int PreGradeBattle;
        public int PublishSoulItem;
        public int AIBattleCount;
        public int Turn2NextPhase;
        /// <summary>
        /// Phase1 and Phase2 each have a First and a Late resource value, four ints in all.
        /// </summary>
        public int Phase1FirstResource;
        public int Phase1LateResource;
        public int Phase2FirstResource;
        public int Phase2LateResource;
        public int ChatDelay;
        public int Active14days;
        public int ActiveChat;
        public int SkillChangeGrade;
        public int ActivateAuto;

        public int TBL_ID
        {
            get { return ID; }
        }

        /// <summary>
        /// InitData holds only ints, floats and strings, so this copy can be changed field by field
        /// without touching the stored row.
        /// </summary>
        public InitData ShallowCopy()
        {
            return ((InitData)MemberwiseClone());
        }
    };

    public class InitDataManager : Container<InitDataManager, InitData, System.Int32>
    {
    }
}

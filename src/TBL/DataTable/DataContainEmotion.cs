/*
 * Defines the Emotion row and the EmotionManager container that stores it by its integer ID.
 * Besides its integer settings, each row carries seven numbered groups of Emotion, BGColor and
 * Emotion…Prefab strings, plus a float DurationLimit.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class Emotion : ITBL<int>
    {
        public int ID;
        public string SimbolHeroImage;
        public string HeroImage;
        public int NameTID;
        public int UnionID;
        public int ActiveType;
        public int GainType;
        public int ReturnCurrencyType;
        public int ReturnPrice;
        public int DelayLimit;
        public int TotalCount;
        /// <summary>
        /// Emotion01 to Emotion07 use the same 01 to 07 suffixes as the BGColor and Emotion…Prefab
        /// fields below, so there are seven sets of three string fields.
        /// </summary>
        public string Emotion01;
        public string Emotion02;
        public string Emotion03;
        public string Emotion04;
        public string Emotion05;
        public string Emotion06;
        public string Emotion07;
        public string BGColor01;
        public string BGColor02;
        public string BGColor03;
        public string BGColor04;
        public string BGColor05;
        public string BGColor06;
        public string BGColor07;
        public string Emotion01Prefab;
        public string Emotion02Prefab;
        public string Emotion03Prefab;
        public string Emotion04Prefab;
        public string Emotion05Prefab;
        public string Emotion06Prefab;
        public string Emotion07Prefab;
        public float DurationLimit;

        public int TBL_ID
        {
            get { return ID; }
        }

        /// <summary>
        /// A shallow copy: its many string fields point at the same immutable strings as the
        /// original.
        /// </summary>
        public Emotion ShallowCopy()
        {
            return ((Emotion)MemberwiseClone());
        }
    };

    public class EmotionManager : Container<EmotionManager, Emotion, System.Int32>
    {
    }
}

/*
 * Defines clan table rows for factors, donation entries, donation limits and clan card experience.
 * Each row implements ITBL<int> with ID as its key and offers a shallow copy through
 * MemberwiseClone. ClanFactor, DonationList and DonationLimit each get a Container manager.
 */
using TBL;
using UnityEngine;

namespace TBL.ClanTable
{
	[System.Serializable]
	public class ClanFactor : ITBL<int>
	{
		public int ID;

		public string LanguageGuide;

		public string TypeFactor;

		public float ValueNum;

		public int RequiredMaxPoint;

		public string ClanFlagImage;

		public int TBL_ID
		{
			get
			{
				return ID;
			}
		}

		/// <summary>
		/// The copy shares string fields such as LanguageGuide and ClanFlagImage with the source,
		/// while the numeric fields are copied.
		/// </summary>
		public ClanFactor ShallowCopy()
		{
			return (ClanFactor)MemberwiseClone();
		}
	}

	public class ClanFactorManager : Container<ClanFactorManager, ClanFactor, int>
	{
	}

	[System.Serializable]
	public class DonationList : ITBL<int>
	{
		public int ID;

		public string TypeList;

		public int ExpValue;

		public int RewardGold;

		public int ClanPoint;

		public int DonationPoint;

		public string IconPath;

		public int StringPath;

		public int TBL_ID
		{
			get
			{
				return ID;
			}
		}

		/// <summary>
		/// IconPath is a string while StringPath is an int, and the copy keeps both as they are.
		/// </summary>
		public DonationList ShallowCopy()
		{
			return (DonationList)MemberwiseClone();
		}
	}

	public class DonationListManager : Container<DonationListManager, DonationList, int>
	{
	}

	[System.Serializable]
	public class DonationLimit : ITBL<int>
	{
		public int ID;

		public int DonationMax;

		public int TBL_ID
		{
			get
			{
				return ID;
			}
		}

		public DonationLimit ShallowCopy()
		{
			return (DonationLimit)MemberwiseClone();
		}
	}

	public class DonationLimitManager : Container<DonationLimitManager, DonationLimit, int>
	{
	}

	[System.Serializable]
	public class ClanCardExp : ITBL<int>
	{
		public int ID;

		public int ClanHeroExp;

		public int CardResetReward;

		public int TBL_ID
		{
			get
			{
				return ID;
			}
		}

		public ClanCardExp ShallowCopy()
		{
			return (ClanCardExp)MemberwiseClone();
		}
	}
}

/*
 * Works out how much of one donation kind the player can give, and after a donation goes through
 * takes that amount out of local holdings. Create picks where to read the cap from, using the
 * table row's ID cast to eType. DonationComplate uses the same ID plus m_subTid and relies on
 * m_donationCount having been set beforehand.
 */
using System;
using UnityEngine;
using TBL;

public class ClanCardDonationData
{
	public enum eType
	{
		TimeDonation = 1,
		EssenceDonation = 2,
		ItemDonation = 3,
		SkillDonation = 4,
		SoulDonation = 5,
	}

	public TBL.ClanTable.DonationList m_tbl;
	public int m_subTid;
	public int m_maxCount;
	public int m_donationCount;
	public static ClanCardDonationData Create(TBL.ClanTable.DonationList _tbl, int _tid)
	{
		int max = 0;
		// Any ID outside 1 to 5 falls to default and leaves the cap at 0.
		eType type = (eType)_tbl.ID;
		switch(type)
		{
		case eType.TimeDonation:
			{
				double time = SoulzMain.Instance.m_SoulTimeBaseListener.GetChargedTotalSeconds();
				TimeSpan timeSpan = TimeSpan.FromSeconds(time);
				// Cap is whole hours, truncated: 5400 charged seconds gives 1.5 TotalHours, which
				// casts to 1.
				max = (int)timeSpan.TotalHours;
			}
			break;
		case eType.EssenceDonation:
			// Essence always reads the fixed item id 4005, whatever _tid is passed; item and skill
			// kinds read _tid instead.
			max = SoulzData.GetItemCount(4005);
			break;
		case eType.ItemDonation:
			max = SoulzData.GetItemCount(_tid);
			break;
		case eType.SkillDonation:
			max = SoulzData.GetItemCount(_tid);
			break;
		case eType.SoulDonation:
			max = SoulzData.FindCardFromMyCollection(_tid).piece_cnt;
			break;
		default:
			break;
		}

		ClanCardDonationData data = new ClanCardDonationData();
		data.m_tbl = _tbl;
		data.m_subTid = _tid;
		data.m_maxCount = max;
		return data;
	}

	public void DonationComplate()
	{
		eType type = (eType)m_tbl.ID;
		switch (type)
		{
			// Time donations change no local count here; only m_donationCount is reset below.
			case eType.TimeDonation:
				break;
			case eType.EssenceDonation:
				SoulzData.DecItem(4005, m_donationCount);
				// The cap is reread after the decrement, so it follows the new holding rather than
				// being computed by subtraction.
				m_maxCount = SoulzData.GetItemCount(4005);
				break;
			case eType.ItemDonation:
				SoulzData.DecItem(m_subTid, m_donationCount);
				m_maxCount = SoulzData.GetItemCount(m_subTid);
				break;
			case eType.SkillDonation:
				SoulzData.DecItem(m_subTid, m_donationCount);
				m_maxCount = SoulzData.GetItemCount(m_subTid);
				break;
			case eType.SoulDonation:
				SoulzData.FindCardFromMyCollection(m_subTid).piece_cnt -= m_donationCount;
				m_maxCount = SoulzData.FindCardFromMyCollection(m_subTid).piece_cnt;
				break;
			default:
				break;
		}
		// The count is cleared after every kind, so the next donation starts from zero.
		m_donationCount = 0;
	}
}

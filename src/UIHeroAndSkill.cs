/*
 * Provides Comparison-style sorters for hero cards wrapped with their network card data, and the
 * slot types used for a hero's skills and items. HeroSlotBase carries the serialized slot index,
 * tid, level and lock state. It also holds the card uid and tid that decide whether the hero
 * counts as activated. Subclasses fill these fields through their static Create methods and
 * override GetClass, whose base answer is -1.
 */
using System;

using UnityEngine;

[System.Serializable]
public class HeroCardDataWrapper
{
	public int tid;
	public Net.CardData m_data;

	public static int SorterWithTierAscending(HeroCardDataWrapper _left, HeroCardDataWrapper _right)
	{
		// A wrapper with no card data sorts as tier 1, so it ties with real tier-1 cards.
		int _ltier = 1;
		if (_left.m_data != null)
			_ltier = _left.m_data.tier;

		int _rtier = 1;
		if (_right.m_data != null)
			_rtier = _right.m_data.tier;

		// Negative means left comes first: tiers 2 and 5 give -1, putting tier 2 ahead.
		if (_ltier < _rtier)
			return -1;
		else if (_ltier > _rtier)
			return 1;

		return 0;
	}

	public static int SorterWithTierDescending(HeroCardDataWrapper _left, HeroCardDataWrapper _right)
	{
		int _ltier = 1;
		if (_left.m_data != null)
			_ltier = _left.m_data.tier;

		int _rtier = 1;
		if (_right.m_data != null)
			_rtier = _right.m_data.tier;

		// The signs are reversed from the ascending sorter, so higher tiers come first.
		if (_ltier < _rtier)
			return 1;
		else if (_ltier > _rtier)
			return -1;

		return 0;
	}

	public static int SorterWithPiecesAscending(HeroCardDataWrapper _left, HeroCardDataWrapper _right)
	{
		// Missing card data counts as zero pieces, and piece_cnt is cast to int before comparing.
		int _lpieces = 0;
		if (_left.m_data != null)
			_lpieces = (int)_left.m_data.piece_cnt;

		int _rpieces = 0;
		if (_right.m_data != null)
			_rpieces = (int)_right.m_data.piece_cnt;

		if (_lpieces < _rpieces)
			return -1;
		else if (_lpieces > _rpieces)
			return 1;

		return 0;
	}

	public static int SorterWithPiecesDescending(HeroCardDataWrapper _left, HeroCardDataWrapper _right)
	{
		int _lpieces = 0;
		if (_left.m_data != null)
			_lpieces = (int)_left.m_data.piece_cnt;

		int _rpieces = 0;
		if (_right.m_data != null)
			_rpieces = (int)_right.m_data.piece_cnt;

		if (_lpieces < _rpieces)
			return 1;
		else if (_lpieces > _rpieces)
			return -1;

		return 0;
	}
}

[System.Serializable]
public class HeroSlotBase
{
	[SerializeField]
	protected eHeroSlotIndex m_slotIndex;
	public eHeroSlotIndex SlotIndex { get { return m_slotIndex; } }

	[SerializeField]
	protected int m_tid;
	public int Tid { get { return m_tid; } }

	[SerializeField]
	protected int m_level;
	public int Level { get { return m_level; } }

	[SerializeField]
	protected int m_lockTier;
	public int LockTier { get { return m_lockTier; } }

	[SerializeField]
	protected bool m_isLock;
	public bool IsLock { get { return m_isLock; } }

	[SerializeField]
	protected ulong m_cardUid;
	[SerializeField]
	protected int m_cardTid;
	/// <summary>
	/// Evaluated on every read from the stored card uid and tid rather than cached.
	/// </summary>
	public bool IsActivatedHero
	{
		get
		{
			return GameUtil.IsActivateCard(m_cardUid, m_cardTid);
		}
	}

	public virtual int GetClass() { return (int)-1; }
}

[System.Serializable]
public class ItemSlotData : HeroSlotBase
{
	public bool m_activatedSoulItem;
	public static ItemSlotData Create(eHeroSlotIndex _slot_index, int _tid, int _level, int _lockTier, bool _isLock, ulong _cardUid, int _cardTid, bool _activateSoulItem)
	{
		ItemSlotData _Ret = new ItemSlotData();
		_Ret.m_slotIndex = _slot_index;
		_Ret.m_tid = _tid;
		_Ret.m_level = _level;
		_Ret.m_lockTier = _lockTier;
		_Ret.m_isLock = _isLock;
		_Ret.m_cardUid = _cardUid;
		_Ret.m_cardTid = _cardTid;
		_Ret.m_activatedSoulItem = _activateSoulItem;

		return _Ret;
	}

	public override int GetClass()
	{
		TBL.DataTable.SkillAndItem skill = TBL.DataTable.SkillAndItemManager.GetData(m_tid);

		// Only table rows with SectionType 4 use the Hand icon class; a missing row or any other
		// section falls back to Item.
		if (skill != null && skill.SectionType == 4)
			return (int)eIconClass.Hand;
		else
			return (int)eIconClass.Item;
	}
}

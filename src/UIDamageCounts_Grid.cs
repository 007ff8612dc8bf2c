/*
 * Pools damage-number labels under this object, with separate pools for the player's team and the
 * enemy. AddDamageLabel reuses a label whose GameObject is inactive from the matching pool, or
 * creates one through the factory, then plays it and moves it last among siblings. ExplicitDestroy
 * stops and destroys every pooled label and empties both pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDamageCounts_Grid : MonoBehaviour {

	public int m_x;
	public int m_z;

	private List<UIDamageCount> m_cellDamageList_my;
	private List<UIDamageCount> m_cellDamageList_enemy;

	private bool is_inited = false;

	public UIDamageCounts_Grid()
	{
		m_cellDamageList_my = new List<UIDamageCount>();
		m_cellDamageList_enemy = new List<UIDamageCount>();
	}


	public void InitOnce()
	{

		if(is_inited) return;
		is_inited = true;

	}


	public void AddDamageLabel(eDamageFlag _damage_type, string _str, bool _isMyTeam)
	{
		InitOnce ();

		UIDamageCount	cell=null;
		if (_isMyTeam) {
			// A label is free only while its GameObject is inactive, so a pool grows by one only
			// when all its labels are active.
			cell= m_cellDamageList_my.Find(x => x.gameObject.activeSelf == false);
			if (cell == null) {
				cell = SoulzFactory.Instance.CreateDamageLabel (_isMyTeam, gameObject.GetRectTransform ());
				m_cellDamageList_my.Add (cell);
			}
		} else {

			cell= m_cellDamageList_enemy.Find(x => x.gameObject.activeSelf == false);
			if (cell == null) {
				cell = SoulzFactory.Instance.CreateDamageLabel (_isMyTeam, gameObject.GetRectTransform ());
				m_cellDamageList_enemy.Add (cell);
			}
		}

		cell.Play (_damage_type, _str);

		// Being the last sibling draws this label above earlier labels under the same parent.
		cell.transform.SetAsLastSibling ();

	}


	public void ExplicitDestroy()
	{
		foreach (var x in m_cellDamageList_my.Iter()) {
			x.Stop ();
			Destroy (x.gameObject);
		}
		m_cellDamageList_my.Clear ();

		foreach (var x in m_cellDamageList_enemy.Iter()) {
			x.Stop ();
			Destroy (x.gameObject);
		}
		m_cellDamageList_enemy.Clear ();
	}


}

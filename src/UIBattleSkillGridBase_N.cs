/*
 * Shows a short battle popup for a skill, soul item, tactic, foothold, resource or class
 * activation, then fades it out and closes it once every shown element has hidden itself. InitOnce
 * binds the four fixed grid children and hides them. Subclasses fill m_skillCardList with a pool
 * of skill cards. ShowUI picks one element from the type in _params[0] and moves it to the first
 * sibling slot. Each ShowUI restarts coCheckActive, which polls every frame until no card or fixed
 * element is active, then plays the alpha tween and calls HideUISelf after its duration.
 */
using System.Collections.Generic;
using Edelweiss.Coroutine;
using TBL;
using UnityEngine;
using UnityEngine.UI;
using ChallengeTable = TBL.ChallengeTable;
using DataTable = TBL.DataTable;

public class UIBattleSkillGridBase_N : UIPopupBase
{
	protected UnityEngine.UI.TweenCGAlpha m_TweenCGAlpha;

	protected List<UIBattleSkillGridCard_N> m_skillCardList = new List<UIBattleSkillGridCard_N>();

	protected UIBattleGridBase m_InFoot;

	protected UIBattleGridBase m_OnResource;

	protected UIBattleGridTactic m_UseTactic;

	protected UIBattleGridActivateClass m_ActivateClass;

	private SafeCoroutine m_coroutine;

	public override void InitOnce()
	{
		// The tween is reset and disabled so it holds its starting value until coCheckActive
		// enables it for the closing fade.
		this.m_TweenCGAlpha = base.GetComponent<UnityEngine.UI.TweenCGAlpha>();
		this.m_TweenCGAlpha.ResetToBeginning();
		this.m_TweenCGAlpha.enabled = false;
		base.InitOnce();
		// The fixed elements get their components added at runtime and start hidden; coCheckActive
		// counts any of them being active as the popup still being in use.
		GameObject gameObject = base.transform.Find("grid/InFoothold").gameObject;
		this.m_InFoot = gameObject.AddComponent<UIBattleGridBase>();
		gameObject.SetActive(false);
		GameObject gameObject2 = base.transform.Find("grid/OnResource").gameObject;
		this.m_OnResource = gameObject2.AddComponent<UIBattleGridBase>();
		gameObject2.SetActive(false);
		GameObject gameObject3 = base.transform.Find("grid/UseTactic").gameObject;
		this.m_UseTactic = gameObject3.AddComponent<UIBattleGridTactic>();
		gameObject3.SetActive(false);
		GameObject gameObject4 = base.transform.Find("grid/ActivateClass").gameObject;
		this.m_ActivateClass = gameObject4.AddComponent<UIBattleGridActivateClass>();
		gameObject4.SetActive(false);
	}

	public override void ShowUI(params object[] _params)
	{
		// In single mode nothing is shown until the challenge's UIOn turn is reached; for example,
		// with UIOn 3 at turn 2 it returns early.
		if (BattleNet.Instance.IsSingleMode())
		{
			int challengeTid = BattleNet.Instance.GetChallengeTid();
			ChallengeTable.Challenge data = ChallengeTable.ChallengeManager.GetData(challengeTid);
			if (data.UIOn > BattlenetController.Instance.GetTurnNumber())
			{
				return;
			}
		}
		this.InitOnce();
		// When the popup was hidden, every element is cleared first so no stale card survives;
		// when it is already visible, active cards stay and the new one joins them.
		if (!base.gameObject.activeSelf)
		{
			GCFreeListIterator<UIBattleSkillGridCard_N> enumerator = this.m_skillCardList.Iter().GetEnumerator();
			while (enumerator.MoveNext())
			{
				UIBattleSkillGridCard_N current2 = enumerator.Current;
				current2.gameObject.SetActive(false);
			}
			this.m_InFoot.gameObject.SetActive(false);
			this.m_OnResource.gameObject.SetActive(false);
			this.m_UseTactic.gameObject.SetActive(false);
			this.m_ActivateClass.gameObject.SetActive(false);
		}
		base.ShowUI(_params);
		// _params holds the type, then two ints whose meaning depends on it: hero and skill ids
		// for Skill, hero id for SoulItem, tactic id for Tactic, job class for ActivateClass.
		eBattleGridType eBattleGridType = (eBattleGridType)((int)_params[0]);
		int heroTid = (int)_params[1];
		int skillTid = (int)_params[2];
		if (eBattleGridType == eBattleGridType.Skill)
		{
			int _heroTid = heroTid;
			int _skillTid = skillTid;
			GCFreeListIterator<UIBattleSkillGridCard_N> enumerator2 = this.m_skillCardList.Iter().GetEnumerator();
			while (enumerator2.MoveNext())
			{
				UIBattleSkillGridCard_N current3 = enumerator2.Current;
				// Uses the first inactive card in the pool; if every card is active, the request
				// is dropped.
				if (!current3.gameObject.activeSelf)
				{
					current3.transform.SetAsFirstSibling();
					current3.Show(_heroTid, _skillTid);
					break;
				}
			}
		}
		if (eBattleGridType == eBattleGridType.SoulItem)
		{
			int _heroTid2 = heroTid;
			// SoulItem reads the soul item id from the hero's card row and shows it on a pooled
			// card, the same way as a skill.
			int _skillTid2 = DataTable.CardManager.GetData(_heroTid2).SoulItemID;
			GCFreeListIterator<UIBattleSkillGridCard_N> enumerator3 = this.m_skillCardList.Iter().GetEnumerator();
			while (enumerator3.MoveNext())
			{
				UIBattleSkillGridCard_N current4 = enumerator3.Current;
				if (!current4.gameObject.activeSelf)
				{
					current4.transform.SetAsFirstSibling();
					current4.Show(_heroTid2, _skillTid2);
					break;
				}
			}
		}
		else if (eBattleGridType == eBattleGridType.Tactic)
		{
			int tactics_tid = heroTid;
			this.m_UseTactic.transform.SetAsFirstSibling();
			this.m_UseTactic.Show(tactics_tid);
		}
		else if (eBattleGridType == eBattleGridType.InFoot)
		{
			this.m_InFoot.transform.SetAsFirstSibling();
			this.m_InFoot.Show();
		}
		else if (eBattleGridType == eBattleGridType.OnResource)
		{
			this.m_OnResource.transform.SetAsFirstSibling();
			this.m_OnResource.Show();
		}
		else if (eBattleGridType == eBattleGridType.ActivateClass)
		{
			this.m_ActivateClass.transform.SetAsFirstSibling();
			this.m_ActivateClass.Show((eJobClass)heroTid);
		}
		// Restarting the watcher on each show also resets the tween, so an element that arrives
		// during a fade keeps the popup up.
		Util.StopSafeCoroutine(this, this.m_coroutine);
		this.m_coroutine = null;
		this.m_coroutine = Util.StartSafeCoroutine(this, this.coCheckActive());
	}

	public override bool CanEscapeKeyPress()
	{
		return false;
	}

	/// <summary>
	/// Each pass yields one frame and loops until a full pass finds nothing active, so it depends
	/// on the elements deactivating themselves.
	/// </summary>
	private IEnumerator<YieldInstruction> coCheckActive()
	{
		this.m_TweenCGAlpha.ResetToBeginning();
		this.m_TweenCGAlpha.enabled = false;
		bool ckeck = false;
		while (!ckeck)
		{
			ckeck = true;
			GCFreeListIterator<UIBattleSkillGridCard_N> enumerator = this.m_skillCardList.Iter().GetEnumerator();
			while (enumerator.MoveNext())
			{
				UIBattleSkillGridCard_N card = enumerator.Current;
				if (card.gameObject.activeSelf)
				{
					ckeck = false;
					break;
				}
			}
			if (this.m_InFoot.gameObject.activeSelf)
			{
				ckeck = false;
			}
			if (this.m_OnResource.gameObject.activeSelf)
			{
				ckeck = false;
			}
			if (this.m_UseTactic.gameObject.activeSelf)
			{
				ckeck = false;
			}
			if (this.m_ActivateClass.gameObject.activeSelf)
			{
				ckeck = false;
			}
			yield return null;
		}
		// Closing waits exactly one tween duration before HideUISelf.
		this.m_TweenCGAlpha.enabled = true;
		this.m_TweenCGAlpha.PlayForward();
		yield return new WaitForSeconds(this.m_TweenCGAlpha.duration);
		this.HideUISelf();
		yield break;
	}

	public override void HideUI()
	{
		// The watcher is stopped first so it cannot call HideUISelf after the popup is already
		// hidden.
		Util.StopSafeCoroutine(this, this.m_coroutine);
		GCFreeListIterator<UIBattleSkillGridCard_N> enumerator = this.m_skillCardList.Iter().GetEnumerator();
		while (enumerator.MoveNext())
		{
			UIBattleSkillGridCard_N current = enumerator.Current;
			current.gameObject.SetActive(false);
		}
		this.m_InFoot.gameObject.SetActive(false);
		this.m_OnResource.gameObject.SetActive(false);
		this.m_UseTactic.gameObject.SetActive(false);
		this.m_ActivateClass.gameObject.SetActive(false);
		base.HideUI();
	}
}

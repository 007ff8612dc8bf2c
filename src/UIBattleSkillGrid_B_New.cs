/*
 * Variant B of the battle skill popup: it builds a pool of six cards from the UISkillLabel_B0
 * template and opens itself through UIManager.
 */
using System;
using UnityEngine;

public class UIBattleSkillGrid_B_New : UIBattleSkillGridBase_N
{
	private bool is_inited;

	public override void InitOnce()
	{
		if (this.is_inited)
		{
			return;
		}
		base.InitOnce();
		GameObject gameObject = base.transform.Find("grid/UISkillLabel_B0").gameObject;
		this.m_skillCardList.Add(gameObject.AddComponent<UIBattleSkillGridCard_N>());
		gameObject.SetActive(false);
		// The template plus five clones gives six cards, so at most six can show at once; clones
		// copy the added component, hence GetComponent.
		for (int i = 0; i < 5; i++)
		{
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject);
			gameObject2.transform.SetParent(gameObject.transform.parent, false);
			this.m_skillCardList.Add(gameObject2.GetComponent<UIBattleSkillGridCard_N>());
			gameObject2.SetActive(false);
		}
		this.is_inited = true;
	}

	public static void ShowUIHelper(eBattleGridType _type, int _value_1, int _value_2 = 0)
	{
		UIManager.Instance.ShowUI_N<UIBattleSkillGrid_B_New>(new object[]
		{
			_type,
			_value_1,
			_value_2
		});
	}
}

/*
 * Pops up a title banner for a battle challenge. It shows either a skill title with its icon or a
 * tactic card name, depending on the challenge type. ShowUIHelper passes the challenge through
 * UIManager to ShowUI. ShowUI initializes the panel, reads the challenge from the first parameter,
 * and replays the matching panel's tweens from the start.
 */
using Edelweiss.Coroutine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPopupBattleTutoTitle : UIPanelBase
{
#region MEMBER VARS
	private TBL.ChallengeTable.Challenge m_tbl;

	private UITweenActivator m_tweenActivator_Skill;
	private UITweenActivator m_tweenActivator_Tactic;

	private GameObject m_Skill;
	private GameObject m_Tactic;

	private Text m_skillTitle;
	private UISkillIcon m_Skill_Icon;
	private Text m_tacticTitle;

	private SafeCoroutine m_safeCo;

	private bool m_inited;
#endregion

#region UNITY_MEMBER_METHODS
	public override void InitOnce()
	{
		if (m_inited)
			return;

		m_Skill = transform.Find("Skill").gameObject;
		// A tween activator already on the Skill or Tactic root is reused, and one is added only
		// when absent.
		m_tweenActivator_Skill = m_Skill.GetComponent<UITweenActivator>();
		if (m_tweenActivator_Skill == null)
			m_tweenActivator_Skill = m_Skill.AddComponent<UITweenActivator>();
		m_skillTitle = transform.FindChild<Text>("Skill/Title_text");
		m_Skill_Icon = transform.Find("Skill").gameObject.AddComponent<UISkillIcon>();

		m_Tactic = transform.Find("Tactic").gameObject;
		m_tweenActivator_Tactic = m_Tactic.GetComponent<UITweenActivator>();
		if (m_tweenActivator_Tactic == null)
			m_tweenActivator_Tactic = m_Tactic.AddComponent<UITweenActivator>();
		m_tacticTitle = transform.FindChild<Text>("Tactic/Title_text");

		m_inited = true;
	}
#endregion

	public static void ShowUIHelper(TBL.ChallengeTable.Challenge _tbl)
	{
		UIManager.Instance.ShowUI_N<UIPopupBattleTutoTitle>(_tbl);
	}

	public override void ShowUI(params object[] _params)
	{
		InitOnce();
		base.ShowUI(_params);
		// The first parameter must be a Challenge; any other type makes this cast throw.
		this.m_tbl = (TBL.ChallengeTable.Challenge)_params[0];

		// Challenge types other than class and card leave both panels as they were.
		if (m_tbl.ChallengeType == (int)eChallengeType.CHALLENGE_CLASS)
		{
			var skillTbl = TBL.DataTable.SkillAndItemManager.GetData(m_tbl.ChallengeTypeValue);
			m_skillTitle.text = TableLocalize.Text_Name(skillTbl);
			m_Skill_Icon.SetIcon(skillTbl.ID, 0, false);

			m_Skill.SetActive(true);
			m_Tactic.SetActive(false);

			// Resetting before playing makes the tween start over each time the popup is shown
			// again.
			m_tweenActivator_Skill.ResetToBeginningAll();
			m_tweenActivator_Skill.PlayForwardAll();
		}
		else if (m_tbl.ChallengeType == (int)eChallengeType.CHALLENGE_CARD)
		{
			m_tacticTitle.text = TBL.StringTable.CardManager.GetData(m_tbl.ChallengeTypeValue).Name;

			m_Skill.SetActive(false);
			m_Tactic.SetActive(true);

			m_tweenActivator_Tactic.ResetToBeginningAll();
			m_tweenActivator_Tactic.PlayForwardAll();
		}
	}
}

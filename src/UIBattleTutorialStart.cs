/*
 * Tutorial stage intro panel that shows a challenge's display number and stage name, then replays
 * its tween from the start. ShowUIHelper passes the Challenge row as the only parameter, and
 * ShowUI reads it back.
 */
using UnityEngine;
using UnityEngine.UI;

using TBL;
using TBL.ChallengeTable;
using TBL.DataTable;
using TBL.StringTable;

public class UIBattleTutorialStart : UIPanelBase
{
	UITweenActivator m_tweenActivator;
	private Text m_stageNum;
	private Text m_title;
	
	private bool m_inited  = false;

	public override void InitOnce()
	{
		if (m_inited) return;

		m_stageNum = transform.FindChild<Text>("Stage_Num");
		m_title = transform.FindChild<Text>("Title_text");

        // A UITweenActivator is added if the prefab lacks one, so the reset and play calls in
        // ShowUI always have a target.
        m_tweenActivator = this.gameObject.GetComponent<UITweenActivator>();
        if (m_tweenActivator == null)
            m_tweenActivator = this.gameObject.AddComponent<UITweenActivator>();

		m_inited = true;
	}

	public static void ShowUIHelper(TBL.ChallengeTable.Challenge _tblChall)
	{
		UIBattleTutorialStart ui = UIManager.Instance.ShowUI_N<UIBattleTutorialStart>(_tblChall);
	}

	public override void ShowUI(params object[] _params)
	{
		InitOnce();
		base.ShowUI(_params);

		// The stage name is looked up in the string table by the same ID as the challenge row.
		TBL.ChallengeTable.Challenge _tblChall = (TBL.ChallengeTable.Challenge)_params[0];

		m_stageNum.text = _tblChall.DisplayNum.ToString();
		m_title.text = Container<TBL.StringTable.ChallengeManager, TBL.StringTable.Challenge, int>.GetData(_tblChall.ID).StageName;

		m_tweenActivator.ResetToBeginningAll();
		m_tweenActivator.PlayForwardAll();
	}
}

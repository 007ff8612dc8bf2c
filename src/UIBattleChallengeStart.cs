/*
 * Shows the stage-start banner for a challenge. ShowUIHelper passes a challenge table row to
 * UIManager, and ShowUI expects that row as its first parameter. ShowUI writes the row's display
 * number and its localized stage name into the texts, then replays the panel's tweens from the
 * start.
 */
using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

public class UIBattleChallengeStart : UIPanelBase
{
    private UITweenActivator m_tweenActivator;

    private Text m_stageNum;
    private Text m_title;

    private bool m_inited = false;

    public override void InitOnce()
    {
        // The child lookups run only once, even though ShowUI calls this on every show.
        if (m_inited) return;

        m_stageNum = transform.FindChild<Text>("Stage_Num");
        m_title = transform.FindChild<Text>("Title_text");

        m_tweenActivator = gameObject.GetComponent<UITweenActivator>();
        // An existing UITweenActivator is reused, and one is added only if the object has none.
        if(m_tweenActivator == null) m_tweenActivator = gameObject.AddComponent<UITweenActivator>();

        m_inited = true;
    }

    public static void ShowUIHelper(TBL.ChallengeTable.Challenge _tblChall)
    {
        UIManager.Instance.ShowUI_N<UIBattleChallengeStart>(_tblChall);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        
        base.ShowUI(_params);

        // Any other type in the first parameter throws here, before any text is set.
        TBL.ChallengeTable.Challenge tblChallenge = (TBL.ChallengeTable.Challenge)_params[0];

        // set text
        m_stageNum.text = tblChallenge.DisplayNum.ToString();
        // The stage name comes from the string table, using the same ID as the challenge row.
        m_title.text = TBL.Container<TBL.StringTable.ChallengeManager, TBL.StringTable.Challenge, int>.GetData(tblChallenge.ID).StageName;

        // Resetting before playing makes every show start its tweens from the beginning, even if
        // an earlier play was cut short.
        m_tweenActivator.ResetToBeginningAll();
        m_tweenActivator.PlayForwardAll();
    }
}

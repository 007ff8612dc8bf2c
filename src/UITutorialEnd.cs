/*
 * Popup for the end of a tutorial. Its exit button asks the open battle tutorial panel, if there
 * is one, to stop the tutorial. ShowUI wires the button through InitOnce before the base show.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITutorialEnd : UISystemPopupBase
{
    bool m_inited;

    public override void InitOnce()
    {
        if (m_inited)
        {
            return;
        }

        // communication event handler
        var btn_exit = transform.FindChild<UISoulzButton>("Exit_button");
        btn_exit.onClick.AddListener(OnClick_Exit);

        m_inited = true;
    }

    public static void ShowUIHelper()
    {
        UIManager.Instance.ShowUI<UITutorialEnd>();
    }


    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);
    }

    /// <summary>
    /// The escape key cannot close this popup, so only the exit button leaves it.
    /// </summary>
    public override bool CanEscapeKeyPress() { return false; }
    public override bool DoDestoryWhenChangeScene() { return true; }

    void OnClick_Exit()
    {
        var tutorialPanel = UIManager.Instance.GetUI_N<UIBattleTutorialPanel>();
        // If no battle tutorial panel is open, the click does nothing.
        if (tutorialPanel == null)
        {
            return;
        }

        tutorialPanel.StopTutorial();
    }
}

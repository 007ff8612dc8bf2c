/*
 * A smaller mission popup for tutorial battles, showing only the stage title with start and close
 * buttons. Like the award panel, SetUI runs InitOnce, replaces the stored mission and callbacks,
 * and re-registers the start button with the tutorial system.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIChallengePanel_BattleTuto : MonoBehaviour
{
    private Mission m_data;
    private Action m_OnClick_Close;
    private Action<Mission> m_OnClick_Ok;
    private UISoulzButton m_btnStartArea;
    private Text m_descText;
    private Text m_stageName;

    private bool m_inited;

    public void InitOnce()
    {
        if (m_inited == true)
            return;

        // Award Panel
        {
            m_btnStartArea = transform.FindChild<UISoulzButton>("Buttons/Start_button/btn_Area");
            m_btnStartArea.onClick.AddListener(OnClick_Ok);
            UISoulzButton btnCloseArea = transform.FindChild<UISoulzButton>("Close_button/btn_Area");
            btnCloseArea.onClick.AddListener(OnClick_Close);

            m_stageName = transform.FindChild<Text>("Title/Title_text");
            m_descText = transform.FindChild<Text>("Title/Text");
        }

        m_inited = true;
    }

    public void SetUI(Mission _data, Action<Mission> _OnClick_Ok, Action _OnClick_Close)
    {
        InitOnce();
        gameObject.SetActive(true);

        m_data = _data;
        m_OnClick_Ok = _OnClick_Ok;
        m_OnClick_Close = _OnClick_Close;

        // Uses the same tutorial button id as UIChallengePanel_Award, so tutorial steps that
        // target the award start button work with this panel too.
        TutorialManager.Instance.ResetTutorialButton(
            eTutBtnID_Arg0.UIChallengePanel_Award_StartButton,
            m_btnStartArea);

        // The title comes from TableLocalize using the mission's table row, not from the challenge
        // string table.
        m_stageName.text = TableLocalize.Text_StageName(m_data.tbl);
    }

    private void OnClick_Ok()
    {
        if (m_OnClick_Ok != null)
        {
            m_OnClick_Ok(m_data);
        }
    }

    private void OnClick_Close()
    {
        // Hides the popup before notifying the caller.
        gameObject.SetActive(false);

        if (m_OnClick_Close != null)
        {
            m_OnClick_Close();
        }
    }
}

/*
 * Shows a question with an Ok, Yes/No or Yes/No/More Games button layout and reports the pressed
 * button to a callback supplied by the caller. ShowUIHelper passes the layout, text and callback
 * as positional parameters, which ShowUI unpacks in the same order. Every button, the background
 * block, the close button and the escape key go through HideProcess, which calls the callback at
 * once and hides the popup 0.1 seconds later.
 */
using Edelweiss.Coroutine;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_QuitApp : UISystemPopupBase
{
    public enum eLayout
    {
        Ok = 0,
        YesNo,
        YesNoMoreGames
    }

    public enum eAskResult
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 3,
        MoreGames = 4
    }

    /// <summary>
    /// Callback given by the caller; when it is null, the buttons only close the popup.
    /// </summary>
    private Action<eAskResult> m_msgDelegate = null;

    [SerializeField]
    private Text m_txtContent = null;

    [SerializeField]
    private eLayout m_layout = eLayout.Ok;

    // 다른 Popup 과 다르게 최상단에 있는 Object 를 Hide 해야 한다.
    private GameObject m_layoutOk = null;
    private GameObject m_layoutYesNo = null;
    private GameObject m_layoutMoreGames = null;
    
    private bool m_inited = false;

    public override bool IsBlockTutorial()
    {
        return true;
    }

    public override void InitOnce()
    {
        if (m_inited)
            return;

        m_txtContent = transform.FindChild<Text>("Info_Hero_DeckManager_comp/Question_text");
        m_txtContent.text = string.Empty;

        transform.FindChild<UISoulzButton>("block").onClick.AddListener(OnClick_Block);
        transform.FindChild<UISoulzButton>("Close_button").onClick.AddListener(OnClick_CloseBtn);

        m_layoutOk = transform.Find("OK").gameObject;
        transform.FindChild<UISoulzButton>("OK/BT_Ok_button/btn_Area").onClick.AddListener(OnClick_OkBtn);

        m_layoutYesNo = transform.Find("YesNo").gameObject;
        transform.FindChild<UISoulzButton>("YesNo/BT_No_button/btn_Area").onClick.AddListener(OnClick_NoBtn);
        transform.FindChild<UISoulzButton>("YesNo/BT_Yes_button/btn_Area").onClick.AddListener(OnClick_YesBtn);

        // The More Games button lives inside the YesNo group, so it can only be seen while that
        // group is active.
        m_layoutMoreGames = transform.Find("YesNo/MoreGamebutton").gameObject;
        transform.FindChild<UISoulzButton>("YesNo/MoreGamebutton/btn_Area").onClick.AddListener(OnClick_MoreGames);

        m_inited = true;
    }

    public static void ShowUIHelper(eLayout layout, string content, Action<eAskResult> dg)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_QuitApp>(layout, content, dg);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);

        // Parameters are read by position as layout, message, callback; a different order or type
        // throws on the cast.
        m_layout = (eLayout)_params[0];
        string text = (string)_params[1];
        m_msgDelegate = (System.Action<eAskResult>)_params[2];

        m_txtContent.text = text;

        // All groups are turned off first so a layout from an earlier showing does not stay
        // visible.
        m_layoutOk.SetActive(false);
        m_layoutYesNo.SetActive(false);
        m_layoutMoreGames.SetActive(false);


        if (m_layout == eLayout.Ok)
        {
            m_layoutOk.SetActive(true);
        }
        else if (m_layout == eLayout.YesNo)
        {
            m_layoutYesNo.SetActive(true);
        }
        else if (m_layout == eLayout.YesNoMoreGames)
        {
            m_layoutYesNo.SetActive(true);

            // On the iPhone player the More Games button stays hidden, leaving only Yes and No.
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                m_layoutMoreGames.SetActive(true);
            }
        }
    }

    private void OnClick_OkBtn()
    {
        HideProcess(eAskResult.Ok);
    }

    private void OnClick_NoBtn()
    {
        HideProcess(eAskResult.No);
    }

    public void OnClick_YesBtn()
    {
        HideProcess(eAskResult.Yes);
    }

    private void OnClick_MoreGames()
    {
        HideProcess(eAskResult.MoreGames);
    }

    private void OnClick_CloseBtn()
    {
        HideProcess(eAskResult.None);
    }

    /// <summary>
    /// Tapping the background block reports None, like the close button and the escape key, which
    /// calls this handler.
    /// </summary>
    private void OnClick_Block()
    {
        HideProcess(eAskResult.None);
    }

    /// <summary>
    /// The callback runs before the hide delay, whereas UIPopUp_ServerError runs its handler after
    /// the delay.
    /// </summary>
    private void HideProcess(eAskResult _ask_ret)
    {
        if (m_msgDelegate != null)
        {
            m_msgDelegate(_ask_ret);
        }

        this.WaitCoroutine(0.1f, HideUISelf);
    }

    public override void OnEscapeKeyPress()
    {
        OnClick_Block();
    }
}

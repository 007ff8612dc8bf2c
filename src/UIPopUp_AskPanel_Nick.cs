/*
 * Lets the player enter a new nickname, shows the current and next change cost, and sends the
 * change to the server. Input is cleaned on every edit and checked again when editing ends, and a
 * rejected name restores the current nickname. ShowUI sets tutorial or payment mode from the
 * helper that was used; tutorial mode hides the close button. The change button checks cost,
 * length, sameness and the word filter before calling Net.ChangeNick, and only the server callback
 * hides the popup and reports Yes. Closing or escape reports No, while keeping calls ChangeNick
 * with an empty name and reports nothing.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TBL;

public class UIPopUp_AskPanel_Nick : UIPopupBase
{
    //------------------------------------------------------------------------------ Enums
    public enum eAskResult
    {
        Yes,
        No,
        Success = Yes,	// Yes is sent once the server confirms the change
    }
    //------------------------------------------------------------------------------ Constants : Public
    public delegate void OnResult_Delegate(eAskResult _result);

    //------------------------------------------------------------------------------ Values
    OnResult_Delegate   m_OnResult_Event;

    InputField          m_input_NickName;
    Text                m_defaultAskText;

    GameObject          m_cost;
    Text                m_costNum;
    Image               m_costIcon;

    Text                m_costNum_next;
    Text                m_costName_next;
    Image               m_costIcon_next;

    GameObject          m_defaultRoot;
    
    GameObject          m_closeBtn;
    GameObject          m_keepBtn;
    UISoulzButton       m_keepBtnArea;
    GameObject          m_changeBtn;
    /// <summary>
    /// Set by ShowUI from _params[0]; true hides the close button.
    /// </summary>
    bool                m_isTutorial;

    //------------------------------------------------------------------------------ Function Breaks
    bool m_inited;
    static Action bud;

    /***********************************/
    /******* OVERRIDE - u r t h *******/
    /***********************************/
    public override void InitOnce()
    {
        // Guards against adding the input and button listeners more than once.
        if (m_inited)
            return;

        m_input_NickName = SoulzUnityExtention.FindChild<InputField>(transform, "InputField");
        // Both listeners clean the text; the value-changed listener also rewrites the field and
        // the ask text on every edit.
        m_input_NickName.onValueChanged.AddListener(OnInputTitle);
        m_input_NickName.onEndEdit.AddListener(OnInputTitleEnd);

        m_defaultAskText = SoulzUnityExtention.FindChild<Text>(transform, "Nick/BaseText/Ask_text");

        m_cost = transform.Find("Nick/Cost").gameObject;
        m_costNum = SoulzUnityExtention.FindChild<Text>(transform, "Nick/Cost/Cost_num");
        m_costIcon = SoulzUnityExtention.FindChild<Image>(transform, "Nick/Cost/Icon");

        m_costNum_next = SoulzUnityExtention.FindChild<Text>(transform, "Nick/Factor_grid/Award02/Award_num");
        m_costName_next = SoulzUnityExtention.FindChild<Text>(transform, "Nick/Factor_grid/Award02/Stone_text");
        m_costIcon_next = SoulzUnityExtention.FindChild<Image>(transform, "Nick/Factor_grid/Award02/Icon");

        var somthing = transform.Find("Nick/Buttons").gameObject;
        somthing.SetActive(true);

        // Close button
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Nick/Close_button/btn_Area").onClick.AddListener(OnClick_No);

        // Keep Btn
        m_keepBtn = transform.Find("Nick/Buttons/KeepButton").gameObject;
        m_keepBtnArea = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Nick/Buttons/KeepButton/btn_Area");
        m_keepBtnArea.onClick.AddListener(OnClick_Keep);

        // Change Btn
        m_changeBtn = transform.Find("Nick/Buttons/ChangeButton").gameObject;
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Nick/Buttons/ChangeButton/btn_Area").onClick.AddListener(OnClick_Yes);


        m_defaultRoot = transform.Find("Nick/BaseText").gameObject;
        //
        m_closeBtn = transform.Find("Nick/Close_button").gameObject;
        //
        // END
        m_inited = true;
    }

    // 입력 문구 제한
    private void OnInputTitle(string _inputString)
    {
        // Spaces are removed before GameUtil.ChangeInputString; after it, the characters \ / : * ?
        // " < > | and newline sequences are stripped. Example: after ChangeInputString, "ab:c?"
        // becomes "abc".
        var changed = GameUtil.ChangeInputString(_inputString.Replace(" ", string.Empty));

        changed = Regex.Replace(changed, @"[\\/:*?""<>|]", "", RegexOptions.Singleline);
        changed = changed.Replace(Environment.NewLine, string.Empty);
        m_input_NickName.text = changed;

        // str change
        m_defaultAskText.text = string.Format(TableUtil.GetString(1200003309), changed);
    }
    private void OnInputTitleEnd(string _inputString)
    {
        //  check profanity
        var changed = GameUtil.ChangeInputString(_inputString.Replace(" ", string.Empty));

        changed = Regex.Replace(changed, @"[\\/:*?""<>|]", "", RegexOptions.Singleline);
        changed = changed.Replace(Environment.NewLine, string.Empty);

        // A false result from GameUtil.IsBadWordsName rejects the name: the field and the ask text
        // revert to the stored nickname, and a table message is logged.
        if (GameUtil.IsBadWordsName(changed) == false)
        {
            // 복구
            m_input_NickName.text = SoulzData.mainData.t_user.nick;
            m_defaultAskText.text = SoulzData.mainData.t_user.nick;
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001569));
        }
        else
        {
            m_input_NickName.text = changed;

            // str change
            m_defaultAskText.text = string.Format(TableUtil.GetString(1200003309), changed);
        }
    }
    //
    /******* RESULT *******/
    public static void ShowUIHelper_With_Payment(OnResult_Delegate _OnResult_Event)
    {
        // Payment mode passes isTutorial false, so the close button is shown.
        ShowUIHelperWrapper(false, _OnResult_Event);
    }

    public static void ShowUIHelper_With_Tutorial(OnResult_Delegate _OnResult_Event)
    {
        ShowUIHelperWrapper(true, _OnResult_Event);
    }

    private static void ShowUIHelperWrapper(bool _isTutorial, OnResult_Delegate _OnResult_Event)
    {
        // Arguments go in as [isTutorial, handler], the order ShowUI reads them.
        UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_Nick>(_isTutorial, _OnResult_Event);
    }

    /******* OVERRIDE *******/
    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);
        //
        m_isTutorial = (bool)_params[0];
        m_OnResult_Event = (OnResult_Delegate)_params[1];

        TutorialManager.Instance.ResetTutorialButton(   eTutBtnID_Arg0.UIPopUp_AskPanel_Nick_KeepButton
                                                      , m_keepBtnArea);

        // Runs the same cleaning as typing, so the field and the ask text start from the stored
        // nickname.
        OnInputTitle(SoulzData.mainData.t_user.nick);

        //
        TBL.DataTable.SkillAndItem t_skillandItem = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(TableUtil.InitData.NickChangeCurrency);
        m_costIcon.sprite = GameUtil.GetPriceIcon(t_skillandItem);
        m_costIcon_next.sprite = GameUtil.GetPriceIcon(t_skillandItem);

        m_costName_next.text = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData(TableUtil.InitData.NickChangeCurrency).Name;

        // Cost scales with past changes. With NickChangeCost 100 and nick_change_cnt 2, the
        // current cost shows 200 and the next shows 300, formatted by N0 with group separators and
        // no decimals.
        m_costNum.text = (TableUtil.InitData.NickChangeCost * SoulzData.mainData.t_user.nick_change_cnt).ToString("N0");
        m_costNum_next.text = (TableUtil.InitData.NickChangeCost * (SoulzData.mainData.t_user.nick_change_cnt + 1)).ToString("N0");

        if (m_isTutorial == false)
        {
            m_defaultRoot.SetActive(true);

            m_closeBtn.SetActive(true);
            m_keepBtn.SetActive(true);
            m_changeBtn.SetActive(true);

            // With no past changes the current cost row is hidden; OnClick_Yes likewise skips the
            // payment check when the count is zero.
            if (SoulzData.mainData.t_user.nick_change_cnt <= 0)
            {
                m_cost.SetActive(false);
            }
            else
            {
                m_cost.SetActive(true);
            }
        }
        else
        {
            // Tutorial mode leaves m_cost untouched, so the cost row keeps whatever state it had.
            m_defaultRoot.SetActive(true);

            m_closeBtn.SetActive(false);
            m_keepBtn.SetActive(true);
            m_changeBtn.SetActive(true);
        }
    }
    public override void OnEscapeKeyPress()
    {
        HideUISelf();
        if (m_OnResult_Event != null)
            m_OnResult_Event(eAskResult.No);
    }

    /******* PRIVATE *******/
    void OnClick_No()
    {
        HideUISelf();
        if (m_OnResult_Event != null)
            m_OnResult_Event(eAskResult.No);
    }

    void OnClick_Keep()
    {
        // Hides the popup and calls ChangeNick with an empty name and true; the stored handler
        // receives no result on this path.
        HideUISelf();

        Net.Instance.ChangeNick(string.Empty, true, () => {});
    }

    void OnClick_Yes()
    {
        // Same formula as the current cost label, so a zero change count gives a price of 0.
        int price = TableUtil.InitData.NickChangeCost * SoulzData.mainData.t_user.nick_change_cnt;

        // 입력 조합(문구) 수정
        PriceType payment = (PriceType)TableUtil.InitData.NickChangeCurrency;

        // Payment is checked only once a change has already been made. When the check fails, the
        // GameUtil helper handles the cash-shop prompt and the popup stays open.
        if (SoulzData.mainData.t_user.nick_change_cnt > 0 &&
          !GameUtil.CanBuy_And_ShowGotoCashShopPopup(payment, price , PopUp_SoulCashPanel)){
              return;
        }

        // The checks run in order and stop at the first failure, each logging its own table
        // message: empty, longer than NickLimit, same as the current nickname, then the word
        // filter.
        if (string.IsNullOrEmpty(m_input_NickName.text))
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001555));
            return;
        }
        else if (m_input_NickName.text.Length > TableUtil.InitData.NickLimit)
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200003312));
            return;
        }
        else if (SoulzData.mainData.t_user.nick.Equals(m_input_NickName.text))
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200003317));
            return;
        }
        else if (GameUtil.IsBadWordsName(m_input_NickName.text) == false)
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200001569));
            return;
        }
        else
        {
            // The popup stays open until the server callback runs; the callback logs success,
            // hides the popup and reports Yes.
            Net.Instance.ChangeNick(m_input_NickName.text, false, () =>
            {
                UIManager.Instance.LogSystemMsg(TableUtil.GetString(1200003316));
                HideUISelf();
                if (m_OnResult_Event != null)
                    m_OnResult_Event(eAskResult.Yes);
            });
        }
    }
}

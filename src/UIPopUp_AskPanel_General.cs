/*
 * Shows a shared ask popup whose buttons depend on eOpenType: a single OK, Yes/No, or a time-reset
 * group that offers a stone purchase beside either a buy-time or a reduce-time button. Callers use
 * the static ShowUIHelper overloads, which pack their arguments into an object array that ShowUI
 * unpacks by position. InitOnce has already wired every button by then. UpdateUI then toggles the
 * button groups and writes the prices. An optional one-second coroutine started by
 * UpdateSoulTimePrice keeps refreshing the price labels until the popup is shown again or hidden.
 * Every button ends in HideProcess, which hides the popup and reports one ePopUpAskResult to the
 * stored handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TBL;
using Edelweiss.Coroutine;

//------------------------------------------------------------------------------
// 1. There are 3 buttons(ok, buy_stone, buy_time)
// 2. When you click buy_time button, It does NOT decrease soul_time
public class UIPopUp_AskPanel_General : UISystemPopupBase
{
    //------------------------------------------------------------------------------ Enums
    public enum eOpenType
    {
        /// <summary>
        /// No case in UpdateUI matches None, so only the question text appears and every button
        /// group that UpdateUI controls stays hidden.
        /// </summary>
        None,
        Ok,
        YesNo,
        BuyStone_Or_BuyTime, // for cost timer
        BuyStone_Or_BuyReduceTime, // for reduce timer
    }

    public enum eOption
    {
        /// <summary>
        /// When this option is passed to ShowUI, clicks on the background "block" area are ignored
        /// instead of cancelling the popup.
        /// </summary>
        DoNotUse_BlockArea,
    }

    //------------------------------------------------------------------------------ Structs
    struct TIME_RESET_INFO
    {
        /// <summary>
        /// Parent of the whole time-reset group; UpdateUI activates it only for the two BuyStone
        /// open types.
        /// </summary>
        public GameObject root;
        public GameObject cancel;
        public GameObject buy_stone;
        public Text buy_stone_text;
        /// <summary>
        /// Alternate stone button that setHottimeButton swaps with buy_stone. Both buttons route to
        /// OnClick_TimeReset_BuyStone.
        /// </summary>
        public GameObject hottime_buy_stone;
        public Text hottime_buy_stone_text;
        public GameObject buy_time;
        public Text buy_time_text;
        /// <summary>
        /// Shown only for BuyStone_Or_BuyReduceTime; InitOnce starts it hidden and the
        /// BuyStone_Or_BuyTime case hides it again.
        /// </summary>
        public GameObject buy_reduce_time;
        public UISoulzButton buy_reduce_time_btn_area;
        public Text buy_reduce_time_text;
    }

    //------------------------------------------------------------------------------ Constants : Public
    public delegate void OnResult_Delegate(ePopUpAskResult _result);
    /// <summary>
    /// Called once per second by coUpdateSoulTimePrice. Both refs arrive as zero, and whatever the
    /// handler writes becomes the displayed prices, with the time value in seconds.
    /// </summary>
    public delegate void OnUpdateTimeReset_Delegate(ref double _price_soul_time, ref int _price_soul_stone);

    //------------------------------------------------------------------------------ Data
    eOpenType                 m_dataOpenType;
    /// <summary>
    /// Seconds. In BuyStone_Or_BuyTime, a value of zero or less hides the buy-time button.
    /// </summary>
    double                    m_dataPriceSoulTime;
    int                       m_dataPriceSoulStone;
    string                    m_dataQuestion;

    //------------------------------------------------------------------------------ UI
    // root
    GameObject                m_General_Root;
    // text
    Text                      m_Question;
    // reset button
    TIME_RESET_INFO           m_TimeResetInfo = new TIME_RESET_INFO();
    // yes no button
    GameObject                m_YesNo;
    GameObject                m_YesNo_Yes;
    GameObject                m_YesNo_No;
    // ok button
    GameObject                m_Ok;
    GameObject                m_Ok_Ok;
    
    //------------------------------------------------------------------------------ Callback
    OnResult_Delegate         m_OnResult_Handler;

    //------------------------------------------------------------------------------ Coroutine
    SafeCoroutine             m_coroutine;
    
    //------------------------------------------------------------------------------ List
    List<eOption>             m_optionList = new List<eOption>();
    
    //------------------------------------------------------------------------------ Etc
    UISoulzButton             m_BuyStoneButtonArea;
    UISoulzButton             m_BuyTimeButtonArea;
    UISoulzButton             m_OkButtonArea;
    /// <summary>
    /// Last time price written by the refresh coroutine, which OnClick_TimeReset_BuyUseSoulTime
    /// compares with the charged seconds. It starts at 0, ShowUI does not reset it, and it changes
    /// only while a refresh loop runs.
    /// </summary>
    double                    m_UpdatedPriceSoulTIme;
    /// <summary>
    /// Guards InitOnce so listeners are added only once. AddListener stacks, so a second pass would
    /// make each click fire its handler twice.
    /// </summary>
    bool                      m_inited;

    //------------------------------------------------------------------------------ Function Breaks
    /***********************************/
    /******* OVERRIDE - u r t h *******/
    /***********************************/
    public override void InitOnce()
    {
        if (m_inited)
            return;

        // Background clicks go through OnClick_Block rather than straight to cancel, so the
        // DoNotUse_BlockArea option can suppress them.
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "block").onClick.AddListener(OnClick_Block);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/Close_button/btn_Area").onClick.AddListener(OnClick_Cancel);
        
        // General
        m_General_Root = transform.Find("General").gameObject;
        // Stays hidden until UpdateUI activates it during ShowUI.
        m_General_Root.SetActive(false);
        // General/Question_text
        m_Question = SoulzUnityExtention.FindChild<Text>(transform, "General/Question_text");
        // General/TimeResetButtons
        m_TimeResetInfo.root = transform.Find("General/TimeResetButtons").gameObject;
        // General/TimeResetButtons/NoButton
        m_TimeResetInfo.cancel = transform.Find("General/TimeResetButtons/NoButton").gameObject;
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/TimeResetButtons/NoButton/btn_Area").onClick.AddListener(OnClick_Cancel);
        // General/TimeResetButtons/StoneBuyButton
        m_TimeResetInfo.buy_stone = transform.Find("General/TimeResetButtons/StoneBuyButton").gameObject;
        m_TimeResetInfo.buy_stone_text = SoulzUnityExtention.FindChild<Text>(transform, "General/TimeResetButtons/StoneBuyButton/Cost_num");
        m_BuyStoneButtonArea = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/TimeResetButtons/StoneBuyButton/btn_Area");
        m_BuyStoneButtonArea.onClick.AddListener(OnClick_TimeReset_BuyStone);
        // General/TimeResetButtons/StoneBuyButton_Hot
        m_TimeResetInfo.hottime_buy_stone = transform.Find("General/TimeResetButtons/StoneBuyButton_Hot").gameObject;
        m_TimeResetInfo.hottime_buy_stone_text = SoulzUnityExtention.FindChild<Text>(transform, "General/TimeResetButtons/StoneBuyButton_Hot/Cost_num");
        // Shares the normal stone button's handler, so whichever variant is visible yields
        // BuyStone.
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/TimeResetButtons/StoneBuyButton_Hot/btn_Area").onClick.AddListener(OnClick_TimeReset_BuyStone);
        // General/TimeResetButtons/TimeBuyButton
        m_TimeResetInfo.buy_time = transform.Find("General/TimeResetButtons/TimeBuyButton").gameObject;
        m_TimeResetInfo.buy_time_text = SoulzUnityExtention.FindChild<Text>(transform, "General/TimeResetButtons/TimeBuyButton/Cost_num");
        m_BuyTimeButtonArea = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/TimeResetButtons/TimeBuyButton/btn_Area");
        m_BuyTimeButtonArea.onClick.AddListener(OnClick_TimeReset_BuyTime);
        // General/TimeResetButtons/TimeReduceButton
        m_TimeResetInfo.buy_reduce_time = transform.Find("General/TimeResetButtons/TimeReduceButton").gameObject;
        m_TimeResetInfo.buy_reduce_time.SetActive(false);
        m_TimeResetInfo.buy_reduce_time_text = SoulzUnityExtention.FindChild<Text>(transform, "General/TimeResetButtons/TimeReduceButton/Cost_num");
        // General/TimeResetButtons/TimeReduceButton/btn_Area
        m_TimeResetInfo.buy_reduce_time_btn_area = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/TimeResetButtons/TimeReduceButton/btn_Area");
        // Unlike the other buttons, this one does not close at once; its handler first checks the
        // player's charged soul time.
        m_TimeResetInfo.buy_reduce_time_btn_area.onClick.AddListener(OnClick_TimeReset_BuyUseSoulTime);
        
        // General/YesNo
        m_YesNo = transform.Find("General/YesNo").gameObject;
        m_YesNo_Yes = transform.Find("General/YesNo/YesButton").gameObject;
        m_YesNo_No = transform.Find("General/YesNo/NoButton").gameObject;
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/YesNo/YesButton/btn_Area").onClick.AddListener(OnClick_Yes);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/YesNo/NoButton/btn_Area").onClick.AddListener(OnClick_Cancel);
        // General/OK
        m_Ok = transform.Find("General/OK").gameObject;
        m_Ok_Ok = transform.Find("General/OK/OKButton").gameObject;
        m_OkButtonArea = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/OK/OKButton/btn_Area");
        m_OkButtonArea.onClick.AddListener(OnClick_Ok);
        
        // END
        m_inited = true;
    }
    /******* DELEGATE *******/
    public static void ShowUIHelper(   eOpenType _open_type
                                     , string _question
                                     , OnResult_Delegate _OnResult_Handler = null
                                     , params eOption[] _options)
    {
        // Forwards to the full overload with both prices set to zero; in BuyStone_Or_BuyTime that
        // hides the buy-time button.
        ShowUIHelper( _open_type
                    , _question
                    , /* _price_soul_time */ 0
                    , /* _price_soul_stone */ 0
                    , _OnResult_Handler
                    , _options);
    }
    /******* RESULT *******/
    public static UIPopUp_AskPanel_General ShowUIHelper(   eOpenType _open_type
                                       , string _question
                                       , double _price_soul_time            // for cost timer
                                       , int _price_soul_stone              // for cost timer and reduce timer
                                       , OnResult_Delegate _OnResult_Handler
                                       , params eOption[] _options)
    {
        // The element order here must match the indexes read in ShowUI. The typed parameters
        // matter because ShowUI unboxes with exact casts: a boxed int at index 2 would throw
        // InvalidCastException when cast to double.
        object[] array = new object[]
        {
            _open_type,
            _question,
            _price_soul_time,
            _price_soul_stone,
            _OnResult_Handler,
            _options,
        };
        return UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_General>(array);
    }
    public static void HideUIHelper()
    {
        UIManager.Instance.HideUI_N<UIPopUp_AskPanel_General>();
    }
    /******* OVERRIDE *******/
    public override void ShowUI(params object[] _params)
    {
        // Calling InitOnce here lets the popup be shown without a separate init step; the guard
        // turns repeat calls into no-ops.
        InitOnce();

        base.ShowUI(_params);
        // Hands the three button areas to TutorialManager under their tutorial button IDs on every
        // show.
        TutorialManager.Instance.ResetTutorialButton(   eTutBtnID_Arg0.UIPopup_AskPanel_General_BuyButtonStone
                                                      , m_BuyStoneButtonArea);
        TutorialManager.Instance.ResetTutorialButton(   eTutBtnID_Arg0.UIPopup_AskPanel_General_BuyButtonTime
                                                      , m_BuyTimeButtonArea);
        TutorialManager.Instance.ResetTutorialButton(   eTutBtnID_Arg0.UIPopup_AskPanel_General_Ok
                                                      , m_OkButtonArea);
        
        // Stops any price-refresh loop from a previous show so that it cannot overwrite the new
        // prices.
        Util.StopSafeCoroutine(this, m_coroutine);
        m_coroutine                                   = null;
        //
        m_dataOpenType                                = (eOpenType)_params[0];
        m_dataQuestion                                = (string)_params[1];
        m_dataPriceSoulTime                           = (double)_params[2];
        m_dataPriceSoulStone                          = (int)_params[3];

        m_OnResult_Handler                            = (OnResult_Delegate)_params[4];
        
        eOption[] options                             = (eOption[])_params[5];
        // A fresh list is built on each show, so options from an earlier call do not carry over;
        // an empty params array gives an empty list.
        m_optionList                                  = new List<eOption>(options);
        
        UpdateUI();
    }
    
    /// <summary>
    /// Replaces any running refresh with a new loop driven by the given handler and puts the normal
    /// stone button back in place of the hot-time one. The loop runs until the next ShowUI, HideUI
    /// or UpdateSoulTimePrice call.
    /// </summary>
    public void UpdateSoulTimePrice(OnUpdateTimeReset_Delegate _OnUpdateSoulTimePrice_Handler)
    {
        Util.StopSafeCoroutine(this, m_coroutine);
        m_coroutine                                   = null;
        setHottimeButton(false);

        m_coroutine                                   = Util.StartSafeCoroutine(this, coUpdateSoulTimePrice(_OnUpdateSoulTimePrice_Handler));
    }
    IEnumerator coUpdateSoulTimePrice(OnUpdateTimeReset_Delegate _OnUpdateSoulTimePrice_Handler)
    {
        // A null handler ends the loop at once, leaving the prices UpdateUI wrote. The caller has
        // already stopped the previous loop by this point.
        if (_OnUpdateSoulTimePrice_Handler == null)
            yield break;

        // Check price every 1 seconds
        while (true)
        {
            // Both prices are reset to zero on each tick, so the handler must fill both values
            // every time.
            double price_soul_time = 0.0;
            int price_soul_stone = 0;
            _OnUpdateSoulTimePrice_Handler(ref price_soul_time, ref price_soul_stone);

            m_UpdatedPriceSoulTIme = price_soul_time;

            // One string feeds both time labels, so whichever time button is visible shows the
            // same value.
            string price_soul_time_string = Util.ConvertSecondTimeToDigitString(price_soul_time);

            m_TimeResetInfo.buy_time_text.text = price_soul_time_string;
            m_TimeResetInfo.buy_reduce_time_text.text = price_soul_time_string;
            m_TimeResetInfo.buy_stone_text.text = price_soul_stone.ToString();
            m_TimeResetInfo.hottime_buy_stone_text.text = price_soul_stone.ToString();

            yield return(new WaitForSeconds(1.0f));
        }
    }
    /******* PRIVATE *******/
    void UpdateUI()
    {
        // Every group is hidden first, so a popup reused with a different eOpenType shows only the
        // buttons of the new type.
        m_General_Root.SetActive(true);
        m_Question.text = m_dataQuestion;
        //
        m_TimeResetInfo.root.SetActive(false);
        m_YesNo.SetActive(false);
        m_Ok.SetActive(false);
        setHottimeButton(false);

        switch (m_dataOpenType)
        {
            case eOpenType.BuyStone_Or_BuyTime:
            {
                // cost timer
                m_TimeResetInfo.buy_reduce_time.SetActive(false);
                m_TimeResetInfo.root.SetActive(true);
                m_TimeResetInfo.cancel.SetActive(true);
                // Example: a time price of 0 leaves only cancel and stone visible, while 90 also
                // shows buy-time with the 90 seconds formatted as a digit string.
                m_TimeResetInfo.buy_time.SetActive(m_dataPriceSoulTime > 0);
                m_TimeResetInfo.buy_stone.SetActive(true);
                m_TimeResetInfo.buy_time_text.text = Util.ConvertSecondTimeToDigitString(m_dataPriceSoulTime);
                m_TimeResetInfo.buy_stone_text.text = m_dataPriceSoulStone.ToString();
                m_TimeResetInfo.hottime_buy_stone_text.text = m_dataPriceSoulStone.ToString();
            }
            break;
            case eOpenType.BuyStone_Or_BuyReduceTime:
            {
                // reduce timer
                m_TimeResetInfo.buy_time.SetActive(false);
                m_TimeResetInfo.root.SetActive(true);
                m_TimeResetInfo.cancel.SetActive(true);
                m_TimeResetInfo.buy_reduce_time.SetActive(true);
                m_TimeResetInfo.buy_stone.SetActive(true);
                // Uses the same time price as the buy-time case, but writes it to the reduce-time
                // label.
                m_TimeResetInfo.buy_reduce_time_text.text = Util.ConvertSecondTimeToDigitString(m_dataPriceSoulTime);
                m_TimeResetInfo.buy_stone_text.text = m_dataPriceSoulStone.ToString();
                m_TimeResetInfo.hottime_buy_stone_text.text = m_dataPriceSoulStone.ToString();
            }
            break;
            case eOpenType.YesNo:
            {
                m_YesNo.SetActive(true);
                m_YesNo_Yes.SetActive(true);
                m_YesNo_No.SetActive(true);
            }
            break;
            case eOpenType.Ok:
            {
                m_Ok.SetActive(true);
                m_Ok_Ok.SetActive(true);
            }
            break;
        }
    }
    public override void HideUI()
    {
        // The refresh loop is also stopped on hide, so no labels are written while the popup is
        // closed.
        base.HideUI();

        Util.StopSafeCoroutine(this, m_coroutine);
        m_coroutine                                   = null;
    }

    /// <summary>
    /// Hides the popup before invoking the handler; a null handler just closes it.
    /// </summary>
    void HideProcess(ePopUpAskResult _result)
    {
        HideUISelf();
        if (m_OnResult_Handler != null)
            m_OnResult_Handler(_result);
    }
    
    void OnClick_Block()
    {
        // Checked against the option list stored by the latest ShowUI.
        if (m_optionList.Contains(eOption.DoNotUse_BlockArea)) return;
        HideProcess(ePopUpAskResult.Cancel);
    }
    void OnClick_Cancel()
    {
        HideProcess(ePopUpAskResult.Cancel);
    }
    void OnClick_Ok()
    {
        HideProcess(ePopUpAskResult.OK);
    }
    void OnClick_Yes()
    {
        HideProcess(ePopUpAskResult.Yes);
    }

    void OnClick_TimeReset_BuyTime()
    {
        HideProcess(ePopUpAskResult.BuyTime);
    }
    void OnClick_TimeReset_BuyUseSoulTime()
    {
        double have_soul_time = SoulTimeBaseListener.Instance.GetChargedTotalSeconds();

        // For BuyStone_Or_BuyReduceTime, when the refreshed price is at least the charged total,
        // the click completes at once without the minimum check. Example: a price of 250 s against
        // 200 s charged finishes here.
        if (m_dataOpenType == eOpenType.BuyStone_Or_BuyReduceTime && m_UpdatedPriceSoulTIme >= have_soul_time)
        {
            HideProcess(ePopUpAskResult.BuyUseSoulTime);
        }
        else if (have_soul_time < TableUtil.InitData.TimeUseMin * 60.0)
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1000000221));
        }
        // 시간이 충분하지 않아도, 사용완료는 자유롭게 할 수 있도록 하자
        else
        {
            HideProcess(ePopUpAskResult.BuyUseSoulTime);
        }
    }
    void OnClick_TimeReset_BuyStone()
    {
        HideProcess(ePopUpAskResult.BuyStone);
    }
    void OnClick_UseStone()
    {
        // Reports Yes, the same result as OnClick_Yes.
        HideProcess(ePopUpAskResult.Yes);
    }
    /// <summary>
    /// Shows exactly one of the two stone buttons. UpdateUI and UpdateSoulTimePrice both reset it
    /// to the normal one.
    /// </summary>
    public void setHottimeButton(bool visible)
    {
        m_TimeResetInfo.buy_stone.gameObject.SetActive(!visible);
        m_TimeResetInfo.hottime_buy_stone.gameObject.SetActive(visible);
    }
}

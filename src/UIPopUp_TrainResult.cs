/*
 * Shows the outcome of a hero training: it compares the card before and after training, fills in
 * the title, tier, stats, train and piece counts and an optional reward item, and picks which
 * button section is visible. ShowUIHelper passes four values through UIManager.ShowUI_N into
 * ShowUI, which casts them back in the same fixed order, runs InitOnce lazily, then calls UpdateUI
 * and replays the tween. ShowUI_PostProcess reads the layout state that UpdateUI left behind to
 * decide on the tier-up tutorial. Every button and the escape key end in HideProcess, which hides
 * the popup (except for tier-up) and reports an eResult with the current card to the stored
 * handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

using TBL;
using TBL.GeneralCard;
using TBL.DataTable;
using TBL.StringTable;
using DataTable = TBL.DataTable;
using StringTable = TBL.StringTable;

using static Net;
using SkillAndItemManager = TBL.StringTable.SkillAndItemManager;

public class UIPopUp_TrainResult : UIPopupBase
{
    /// <summary>
    /// Outcome handed to the OnResult_Delegate together with the current card data.
    /// </summary>
    public enum eResult
    {
        /// <summary>
        /// 닫기 (X 버튼) (남은 조련 횟수가 없는 경우)
        /// </summary>
        Cancel,
        /// <summary>
        /// 백키, 확인 버튼, X 버튼 (남은 조련 횟수가 있는 경우)
        /// </summary>
        ClickGeneralTrain,
        /// <summary>
        /// 계급 상승하기 버튼
        /// </summary>
        ClickTierUp,
        /// <summary>
        /// 일반 조련 성공 시 NEXT Train (남은 조련 횟수가 있는 경우)
        /// </summary>
        ClickNextGeneralTrain,
        ClickSkip,
    }

    public enum eTrainRepeatType
    {
        Single,
        Multiple,
    }

    /// <summary>
    /// Card state before this training; UpdateUI subtracts its training_cnt from the current one
    /// and UIHeroStat compares the two.
    /// </summary>
    [SerializeField]
    private CardData m_cardData_Prev = null;

    [SerializeField]
    private CardData m_cardData_Curr = null;

    /// <summary>
    /// Optional reward item; when null, UpdateUI hides the item slot and clears its text.
    /// </summary>
    private ItemData m_getItemData = null;

    /// <summary>
    /// Handler supplied at show time and invoked from HideProcess with the chosen eResult.
    /// </summary>
    OnResult_Delegate m_OnResult = null;
    public delegate void OnResult_Delegate(eResult _ret, CardData _data);

    Text m_Title_text = null;
    Text m_Sub_text = null;
    Text m_heroName = null;
    UIHeroTier m_heroTier = null;
    Image m_heroImageFull = null;
    Image m_heroClassIcon = null;
    UIHeroStat m_heroStat = null;

    Text m_heroTrainCount = null;
    Text m_heroPieceCount = null;

    /// <summary>
    /// Filled in InitOnce; ShowLayout, HideLayoutAll and IsActiveLayout only touch sections
    /// registered here.
    /// </summary>
    Dictionary<eLayout, GameObject> m_Layout = new Dictionary<eLayout, GameObject>();
    /// <summary>
    /// BtnNextTrain's object lives under the GeneralTrain object, so it can only be seen when
    /// GeneralTrain is also shown.
    /// </summary>
    enum eLayout
    {
        GeneralTrain,
        GeneralTrain_Basic,
        GeneralTrain_Additional,
        BtnTierUp,
        BtnNextTrain,
    }
    Text m_generalTrainCount = null;

    UIItemBase_N m_getItem = null;
    Text m_getItemText = null;

    UISoulzButton m_tierUpBtnArea = null;
    UISoulzButton m_okBtnArea = null;

    UITweenActivator m_tweenActivator = null;

    /// <summary>
    /// ShowUI calls InitOnce on every show, so this flag keeps listeners and added components from
    /// being registered twice.
    /// </summary>
    bool m_inited = false;

    public UIPopUp_TrainResult()
    {
    }

    public override void InitOnce()
    {
        /*================================================================================
         ++ 흐름성을 유지하기 위해 파일 중간에 선언해두었던 영역을 가능한 초기화 함수로 옮김.
            (초기화 함수로 이동한 선언과 항목이 많아 진다고 해도, 관리가 더 편할 것으로 예상.)
        ================================================================================*/
        if (m_inited)
            return;

        // All the title bar callbacks route to OnClick_Cancel, so closing from the title bar
        // reports Cancel even when training count remains, unlike Close_button, which goes through
        // OnClick_Close.
        CreateTitleTop().InitOnce(OnClick_Cancel, OnClick_Cancel, null, PopUp_HelpPanel, OnClick_Cancel);

        m_Title_text = this.transform.FindChild<Text>("Title_text");
        m_Sub_text = this.transform.FindChild<Text>("Sub_text");
        // UpdateUI writes Sub_text itself, so its UITextLocalize component is removed once here.
        Util.DestoryComponent(m_Sub_text.GetComponent<UITextLocalize>());

        m_heroTrainCount = this.transform.FindChild<Text>("Stats/Train/Current_num");
        m_heroPieceCount = this.transform.FindChild<Text>("Stats/HeroSoul/Current_num");
        // The UpData marker is hidden once at init, and nothing in this class turns it back on.
        this.transform.Find("Stats/HeroSoul/UpData").gameObject.SetActive(false);

        m_heroName = this.transform.FindChild<Text>("HeroName");
        // UIHeroTier is added at runtime and must be initialised before UpdateUI calls SetTier on
        // it.
        m_heroTier = this.transform.Find("TierSlot").gameObject.AddComponent<UIHeroTier>();
        m_heroTier.InitOnce();
        m_heroImageFull = this.transform.FindChild<Image>("HeroIllust_root/Image");
        m_heroClassIcon = this.transform.FindChild<Image>("Class_icon");

        m_Layout.Add( eLayout.GeneralTrain, this.transform.Find("GeneralTrain").gameObject );
        m_Layout.Add( eLayout.GeneralTrain_Basic, this.transform.Find("GeneralTrain/Basic").gameObject );
        m_Layout.Add( eLayout.GeneralTrain_Additional, this.transform.Find("GeneralTrain/Additional").gameObject );
        m_generalTrainCount = this.transform.FindChild<Text>("GeneralTrain/Basic/Times_num");

        m_okBtnArea = this.transform.FindChild<UISoulzButton>("GeneralTrain/ConfirmButton/btn_area");
        // The confirm button reports ClickGeneralTrain whatever the remaining count.
        m_okBtnArea.onClick.AddListener( () => OnClick_GeneralTrain() );

        m_getItem = SoulzFactory.Instance.CreateUIItem_N_Train(transform.Find("SkillBook"));
        m_getItemText = this.transform.FindChild<Text>("SkillBook/Text");

        m_Layout.Add( eLayout.BtnTierUp, this.transform.Find("TierUp").gameObject );
        m_tierUpBtnArea = this.transform.FindChild<UISoulzButton>("TierUp/TierUpButton/btn_area");
        m_tierUpBtnArea.onClick.AddListener(OnClick_TierUp);

        // Registered like the other sections so HideLayoutAll also turns it off at the start of
        // each UpdateUI.
        m_Layout.Add(eLayout.BtnNextTrain, this.transform.Find("GeneralTrain/NextTrainButton").gameObject);
        this.transform.FindChild<UISoulzButton>("GeneralTrain/NextTrainButton/btn_area").onClick.AddListener(OnClick_NextTrain);

        this.transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(this.OnClick_Close);

        m_heroStat = this.transform.Find("Stats").gameObject.AddComponent<UIHeroStat>();
        m_heroStat.InitOnce();

        GameUtil.CheckAssignAll<eLayout>(m_Layout);

        // Every section starts hidden; UpdateUI decides which ones to show.
        HideLayoutAll();

        m_tweenActivator = this.gameObject.GetComponent<UITweenActivator>();
        if (m_tweenActivator != null)
        {
            // Auto-play is turned off because ShowUI resets and plays the tweens forward itself,
            // after UpdateUI has filled the content.
            m_tweenActivator.playOnEnable = false;
        }

        m_inited = true;
    }

    /// <summary>
    /// The argument order must match the casts in ShowUI: previous card, current card, reward item
    /// (may be null), handler.
    /// </summary>
    public static void ShowUIHelper(CardData _card_data_prev, CardData _card_data_curr, ItemData _getItem, OnResult_Delegate _result_handler)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_TrainResult>(
            _card_data_prev,
            _card_data_curr,
            _getItem,
            _result_handler
            );
    }

    public override void ShowUI(params object[] _params)
    {
        SingletonDestroy<EffectInstance>.Instance.FireLocal(932, UIManager.Instance.transform, Vector3.zero, false);
        base.ShowUI(_params);

        // Runs after base.ShowUI; on later shows it returns at once because of m_inited.
        InitOnce();

        // Moving to the last sibling makes Unity UI draw this popup above its siblings.
        this.transform.SetAsLastSibling();

        TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyTrainPanelTrainResult);

        //[ 초기 정보 설정 ]
        {
            // Each cast assumes the order used by ShowUIHelper; a value of another type in a slot
            // throws InvalidCastException.
            m_cardData_Prev = (CardData)_params[0];
            m_cardData_Curr = (CardData)_params[1];
            m_getItemData = (ItemData)_params[2];

            m_OnResult = (OnResult_Delegate)_params[3];
        }

        UpdateUI();

        if (m_tweenActivator != null)
        {
            m_tweenActivator.ResetToBeginningAll();
            m_tweenActivator.PlayForwardAll();
        }
    }

    public override void ShowUI_PostProcess()
    {
        base.ShowUI_PostProcess();

        // Tutorial buttons are registered again on each show so they point at this popup's current
        // buttons.
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopUp_TrainResult_TierUp, m_tierUpBtnArea);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UITrainResult_OK, m_okBtnArea);

        // IsActiveLayout uses activeInHierarchy, so this only succeeds after UpdateUI has shown
        // the tier-up section and the popup is active.
        if( IsActiveLayout(eLayout.BtnTierUp) )
        {
            TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyTrainResultTierUp, -1, -1, m_cardData_Curr.tid);
        }
    }

    /// <summary>
    /// Rebuilds the whole popup from the previous and current cards and the reward item; every
    /// section is hidden first, so a repeated show leaves nothing visible from before.
    /// </summary>
    void UpdateUI()
    {
        HideLayoutAll();

        m_TitleTopPanel.SetData(eTitleMenuID.Popup_Train_Result);

        // 이번 조련으로 늘어난 조련 횟수.
        int diff = m_cardData_Curr.training_cnt - m_cardData_Prev.training_cnt;
        // Example: previous training_cnt 3 and current 4 give diff 1, so the single-success title
        // with an empty subtitle; 3 and 6 give diff 3, so the consecutive title and a subtitle
        // formatted with 3. A diff of 0 or less also takes the single branch.
        if (diff <= 1)
        {
            m_Title_text.text = TableUtil.GetString(1100003102); // "조련 성공"
            m_Sub_text.text = string.Empty;
        }
        else
        {
            m_Title_text.text = TableUtil.GetString(1100003141); // "연속 조련 성공"
            m_Sub_text.text = Util.Format(TableUtil.GetString(1100003142), diff); // "%1회 성공"
        }

        DataTable.Card cardTable = TBL.Container<DataTable.CardManager, DataTable.Card, int>.GetData(m_cardData_Curr.tid);
        DataTable.HeroGrade heroGradeTable = TBL.Container<HeroGradeManager, DataTable.HeroGrade, int>.GetData(m_cardData_Curr.tier);
        eJobClass jobClass = cardTable.GetJobClass();

        m_heroTier.SetTier(m_cardData_Curr.tier);
        m_heroName.text = cardTable.Text_Name();
        m_heroImageFull.sprite = GameUtil.GetHeroImageFull(cardTable);
        // Shows current progress against the current tier's HeroGrade row, e.g. "2/5" for
        // training_cnt 2 and TrainTimes2Next 5.
        m_heroTrainCount.text = m_cardData_Curr.training_cnt + "/" + heroGradeTable.TrainTimes2Next;
        m_heroPieceCount.text = m_cardData_Curr.piece_cnt + "/" + heroGradeTable.HeroPiecePerTrain;
        m_heroClassIcon.sprite = GameUtil.GetClassIcon(jobClass);

        m_heroStat.SetUI(m_cardData_Prev, m_cardData_Curr);

        // 버튼 상황에 따른 UI 표시.
        bool generalTrainLayoutShow = false;
        // The max-tier check comes first, so a card meeting both conditions gets the GeneralTrain
        // section with Additional; a finished current tier shows only the tier-up button;
        // otherwise GeneralTrain with Basic.
        if (GameUtil.IsAllTrainedUntilMaxTier(m_cardData_Curr))
        {
            generalTrainLayoutShow = true;

            ShowLayout(eLayout.GeneralTrain);
            ShowLayout(eLayout.GeneralTrain_Additional);
        }
        else if (GameUtil.IsAllTrainedCurrentTier(m_cardData_Curr))
        {
            ShowLayout(eLayout.BtnTierUp);
        }
        else
        {
            generalTrainLayoutShow = true;

            ShowLayout(eLayout.GeneralTrain);
            ShowLayout(eLayout.GeneralTrain_Basic);
        }

        {
            int _tier;
            int _piece_or_mileage;

            // The && operators short-circuit, so the grade and piece checks run only while the
            // general train section is shown, and the piece check only after the grade check
            // passes.
            if (generalTrainLayoutShow
            && GameUtil.IsEnoughUserGrade(m_cardData_Curr, out _tier)
            && GameUtil.IsEnoughHeroTrainPiece(m_cardData_Curr, out _piece_or_mileage))
            {
                // 조련 조건(유저 계급, 계급 상승\조련 횟수)이 모두 충족된 상황
                ShowLayout(eLayout.BtnNextTrain);
            }
        }


        // Written on every update, even when the GeneralTrain section holding this text is hidden.
        m_generalTrainCount.text = GameUtil.GetRemainTrainCountToNextTier( m_cardData_Curr ).ToString();

        if(m_getItemData != null)
        {
            m_getItem.gameObject.SetActive(true);
            m_getItem.SetData(m_getItemData);

            // The item name comes from the string table keyed by the item tid, and the format
            // receives the name and the item count.
            StringTable.SkillAndItem itemString = TBL.Container<SkillAndItemManager, StringTable.SkillAndItem, int>.map[m_getItemData.tid];
            m_getItemText.text = string.Format(TableUtil.GetString(1100003139), itemString.Name, m_getItemData.cnt);
        }
        else
        {
            m_getItem.gameObject.SetActive(false);
            m_getItemText.text = string.Empty;
        }
    }

    /// <summary>
    /// A layout missing from m_Layout leaves obj null, and the call does nothing.
    /// </summary>
    void ShowLayout(eLayout _layout)
    {
        GameObject obj;
        m_Layout.TryGetValue(_layout, out obj);
        if (obj != null)
        {
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// activeInHierarchy is false when any parent is inactive, so a shown child under a hidden
    /// parent counts as inactive.
    /// </summary>
    bool IsActiveLayout(eLayout _layout)
    {
        GameObject obj;
        m_Layout.TryGetValue(_layout, out obj);

        if (obj != null && obj.activeInHierarchy)
            return true;

        return false;
    }

    /// <summary>
    /// Turns off every registered section; the values are copied into a list first and then
    /// deactivated.
    /// </summary>
    void HideLayoutAll()
    {
        m_Layout.Values.ToList().ForEach(
            it => it.SetActive(false)
        );
    }

    //================================================================
    void HideProcess(eResult _ret)
    {
        // Apart from ClickTierUp, which leaves this popup open, every path hides the popup and
        // then invokes the handler with m_cardData_Curr.
        if (_ret != eResult.ClickTierUp) // 계급상승 (조련 팝업에서 띄우는것), 이건 예외.
        {
            HideUISelf();
        }

        // 이벤트 - 로비의 조련 완료 메시지 팝업에서 계급 상승 시에 ' 조련 -> 계급 상승' 팝업을 보여주는 것, 이건 계급상승 이전에 현재 카드 정보가 와야 된다.
        m_OnResult.Invoke(_ret, m_cardData_Curr);
    }

    #region OnClick
    /// <summary>
    /// Reached from the title bar callbacks.
    /// </summary>
    void OnClick_Cancel()
    {
        HideProcess(eResult.Cancel);
    }

    // 일반 조련, X버튼
    void OnClick_Close()
    {
        // Example: with 2 trainings left toward the next tier this reports ClickGeneralTrain; with
        // 0 left it reports Cancel.
        int remaincount = GameUtil.GetRemainTrainCountToNextTier( m_cardData_Curr );
        if( remaincount > 0 )
        {
            HideProcess( eResult.ClickGeneralTrain );
        }
        else
        {
            HideProcess( eResult.Cancel );
        }
    }

    void OnClick_GeneralTrain()
    {
        HideProcess(eResult.ClickGeneralTrain);
    }

    void OnClick_TierUp()
    {
        // A pending input delay swallows the tap; after reporting, a 2 second delay is set so
        // repeated taps in that window are ignored.
        if (InputDelayManager.Instance.HasDelay())
            return;

        HideProcess(eResult.ClickTierUp);
        InputDelayManager.Instance.SetDelay(2f);
    }

    void OnClick_NextTrain()
    {
        // Without a current card or with a uid of 0 or less, the tap is ignored and the popup
        // stays open.
        if (m_cardData_Curr == null)
            return;

        if (m_cardData_Curr.uid <= 0)
            return;

        HideProcess(eResult.ClickNextGeneralTrain);
    }
    #endregion

    /// <summary>
    /// The escape key always reports ClickGeneralTrain, whereas the Close button picks between that
    /// and Cancel by remaining count.
    /// </summary>
    public override void OnEscapeKeyPress()
    {
        HideProcess(eResult.ClickGeneralTrain);
    }
}

/*
 * Drives one cell of a hero list in the training tab. SetData stores a card record and four click
 * callbacks, finds the child widgets once through InitOnce, and then UpdateUI fills the cell from
 * the card's table row and from the hero grade row for the card's tier. The activation check and
 * the trainable state from GameUtil.CanTrainableCard decide which block-reason overlay or which
 * action button is shown. Button clicks go through private handlers to the stored callbacks, each
 * passing the current card record. The train handler checks the state again at click time and
 * reports any blocker as a system message instead of calling back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TBL.DataTable;
using TBL.StringTable;
using static Net;

/// <summary>
/// 영웅목록 - 훈련 탭에서 쓰이는 셀 UI.
/// </summary>
public class UICell_HeroTrain : MonoBehaviour
{
    #region Type
    /// <summary>
    /// Keys into m_blockReasonLayout, each naming one child object under root/BlockReason; Root is
    /// that parent object, so it must be active for any other overlay to be visible.
    /// </summary>
    public enum eBlockReasonLayout
    {
        Root,
        FrameCover,
        NotActivated,
        NotActivatedGlow,
        NotEnoughPieces,
        NotEnoughUserGrade,
        AlreadyTraining,
    }
    #endregion //Type

    /// <summary>
    /// Card shown by this cell; SetData replaces it each time, and every click callback receives
    /// it.
    /// </summary>
    [SerializeField] private CardData m_cardData;

    #region UI
    private Image m_illust;
    private Image m_classIcon;
    private Image m_grade;
    private Text m_trainCurrentNum;
    private Text m_peiceCurrentNum;
    /// <summary>
    /// Filled by InitOnce; UpdateUI switches every entry off before turning on the set that matches
    /// the current state.
    /// </summary>
    private Dictionary<eBlockReasonLayout, GameObject> m_blockReasonLayout = new Dictionary<eBlockReasonLayout, GameObject>();
    private Text m_blockReasonUserGradeText;
    private GameObject m_redDot;
    private GameObject m_tierSlot;
    private GameObject m_selectMarking;

    private UISoulzButton m_btnInfo;
    /// <summary>
    /// Set at the end of InitOnce so lookups and AddListener calls run once; repeated listeners
    /// would make one click invoke a callback several times.
    /// </summary>
    private bool m_inited = false;
    private Text m_requiredTime;

    private GameObject m_btnTrainRoot;
    private UISoulzButton m_btnTrain;

    private GameObject m_btnTierUpRoot;

    /// <summary>
    /// Graphics that all receive the same job class color on each UpdateUI.
    /// </summary>
    private List<Graphic> m_jobClassColorTargets = new List<Graphic>();
    #endregion

    #region 영웅활성화
    private UISoulzButton m_activateButtonArea;
    private Text m_activatedHeroSoul;
    #endregion //영웅활성화

    private Image m_Union_icon;
    #region 외부 콜백
    /// <summary>
    /// Callbacks stored by SetData; each may be null, and every handler checks before invoking.
    /// </summary>
    private Action<CardData> m_OnClick_Train;
    private Action<CardData> m_OnClick_TierUp;
    private Action<CardData> m_OnClick_Info;

    private Action<CardData> m_OnClick_Activate;
    #endregion //외부 콜백
    #region Function

    /// <summary>
    /// Resolves child widgets by hierarchy path, so the paths must match the prefab; Transform.Find
    /// returns null for a missing path and the following .gameObject access then throws.
    /// </summary>
    public void InitOnce()
    {
        if (m_inited)
            return;

        m_illust = transform.FindChild<Image>("root/HeroIllust_root/HeroIllustration_image");
        m_classIcon = transform.FindChild<Image>("root/Class_icon");
        m_grade = transform.FindChild<Image>("root/TierSlot/HeroGrade_roman");
        m_trainCurrentNum = transform.FindChild<Text>("root/Train/Current_num");
        // Cleared first because Dictionary.Add throws on a key that is already present.
        m_blockReasonLayout.Clear();
        m_blockReasonLayout.Add(eBlockReasonLayout.Root, transform.Find("root/BlockReason").gameObject);
        m_blockReasonLayout.Add(eBlockReasonLayout.FrameCover, transform.Find("root/BlockReason/FrameCover").gameObject);
        m_blockReasonLayout.Add(eBlockReasonLayout.NotActivated, transform.Find("root/BlockReason/NotActivated").gameObject);
        m_blockReasonLayout.Add(eBlockReasonLayout.NotActivatedGlow, transform.Find("root/BlockReason/NotActivated/Glow").gameObject);
        m_blockReasonLayout.Add(eBlockReasonLayout.NotEnoughPieces, transform.Find("root/BlockReason/NotSoul").gameObject);
        m_blockReasonLayout.Add(eBlockReasonLayout.NotEnoughUserGrade, transform.Find("root/BlockReason/UserGrade").gameObject);
        m_blockReasonLayout.Add(eBlockReasonLayout.AlreadyTraining, transform.Find("root/BlockReason/OnAltar").gameObject);
        m_blockReasonUserGradeText = transform.FindChild<Text>("root/BlockReason/UserGrade/Text");
        //활성화 영역-
        m_activateButtonArea = transform.FindChild<UISoulzButton>("root/BlockReason/NotActivated/Active_button/btnInfo");
        m_activateButtonArea.onClick.AddListener(this.OnClick_Activate);
        m_activatedHeroSoul = transform.FindChild<Text>("root/BlockReason/NotActivated/HeroSoul/Current_num");
        // Kept empty until UpdateUI writes the pieces-versus-activation-cost text.
        m_activatedHeroSoul.text = string.Empty;
        //선택표시
        m_selectMarking = transform.Find("root/SelectMarking").gameObject;

        m_peiceCurrentNum = transform.FindChild<Text>("root/HeroSoul/Current_num");
        this.m_redDot = this.transform.Find("root/RedDot").gameObject;
        // Starts hidden; UpdateUI decides visibility from the card's state.
        this.m_redDot.SetActive(false);
        m_tierSlot = transform.Find("root/TierSlot").gameObject;
        m_tierSlot.SetActive(true);
        this.m_btnTrainRoot = this.transform.Find("root/Train_button").gameObject;
        this.m_btnTierUpRoot = this.transform.Find("root/Tier_button").gameObject;

        m_requiredTime = transform.FindChild<Text>("root/RequiredTime/Time_text");
        this.m_btnTrain = transform.FindChild<UISoulzButton>("root/Train_button/btnInfo");
        this.m_btnTrain.onClick.AddListener(this.OnClick_Train);
        // Only held locally; later updates toggle its root object m_btnTierUpRoot, never the
        // button itself.
        var btnTierUp = transform.FindChild<UISoulzButton>("root/Tier_button/btnInfo");
        btnTierUp.onClick.AddListener(this.OnClick_TierUp);
        this.m_btnInfo = transform.FindChild<UISoulzButton>("root/UIInfo_button/btnInfo");
        this.m_btnInfo.onClick.AddListener(this.OnClick_Info);
        this.m_jobClassColorTargets.Clear();
        this.m_jobClassColorTargets.Add(transform.FindChild<Image>("root/UIInfo_button/Class_BG"));
        this.m_jobClassColorTargets.Add(transform.FindChild<Text>("root/Train/Current_num"));
        this.m_jobClassColorTargets.Add(transform.FindChild<Image>("root/Train/Icon"));
        this.m_jobClassColorTargets.Add(transform.FindChild<Image>("root/RequiredTime/Icon"));
        this.m_jobClassColorTargets.Add(transform.FindChild<Text>("root/RequiredTime/Time_text"));

        this.m_Union_icon = transform.FindChild<Image>("root/UIInfo_button/Union_icon");
        // Cleared until UpdateUI assigns the sprite for the card's union type.
        this.m_Union_icon.sprite = null;

        m_inited = true;
    }

    /// <summary>
    /// 갱신.
    /// </summary>
	/// <param name="_cardData">_cardData</param>
    /// <param name="_OnClick_Train">OnClick_Train</param>
    /// <param name="_OnClick_TierUp">OnClick_TierUp</param>
    /// <param name="_OnClick_Info">OnClick_Info</param>
    public void SetData(CardData _cardData, Action<CardData> _OnClick_Train, Action<CardData> _OnClick_TierUp, Action<CardData> _OnClick_Info, Action<CardData> _OnClick_Activate)
    {
        // Runs first so every widget field is assigned before UpdateUI reads it; later calls
        // return at once.
        this.InitOnce();

        m_cardData = _cardData;
        m_OnClick_Train = _OnClick_Train;
        m_OnClick_TierUp = _OnClick_TierUp;
        m_OnClick_Info = _OnClick_Info;

        m_OnClick_Activate = _OnClick_Activate;


        // Registers this cell's info button with the tutorial manager under the newly assigned
        // card's tid.
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopup_HeroList_Train_Cell, this.m_cardData.tid, this.m_btnInfo);

        UpdateUI();
    }

    private void UpdateUI()
    {
        // A card with no table row returns here, leaving the widgets showing whatever the previous
        // update set.
        var cardData = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(m_cardData.tid);

        if (null == cardData)
            return;

        // The tier is the key for the HeroGrade row that supplies counters, icon and required
        // time; a missing row also returns early.
        int tier = GameUtil.GetCardTierOrDefaultTier(m_cardData);
        int piece = 0;
        int train = 0;
        if (null != m_cardData)
        {
            piece = m_cardData.piece_cnt;
            train = m_cardData.training_cnt;
        }
        // Drives the illustration tint and whether the tier slot is shown.
        bool bIsActivatedCard = GameUtil.IsActivateCard(m_cardData.uid, m_cardData.tid);

        eJobClass jobClass;
        if (m_cardData != null)
        {
            jobClass = SoulzData.GetJobClass(m_cardData);
        }
        else
        {
            jobClass = cardData.GetJobClass();
        }

       
        TBL.DataTable.HeroGrade grade = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData(tier);

        if (null == grade)
            return;
        HeroTrainableResult result;
        // The state written into result selects the overlay or button further down.
        GameUtil.CanTrainableCard(m_cardData, out result);



        // The red dot shows only when gid is zero or below, tier is above zero and
        // GameUtil.ExistUpgradableSlot reports true for the card.
        if (null != m_cardData && m_cardData.gid <= 0 && m_cardData.tier > 0 && GameUtil.ExistUpgradableSlot(m_cardData))
        {
            m_redDot.SetActive(true);
        }
        else
        {
            m_redDot.SetActive(false);
        }

        m_illust.sprite = GameUtil.GetHeroImageQuick(cardData);
        if (bIsActivatedCard == false)
        {
            // A card that is not activated gets its illustration tinted black; activated cards use
            // white, which shows the sprite unchanged.
            m_illust.color = Color.black;
        }
        else
        {
            m_illust.color = Color.white;
        }
        m_classIcon.sprite = GameUtil.GetClassIcon(AtlasType.CardHeroQuick, jobClass);
        m_grade.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, grade.GradeIcon);
        this.m_Union_icon.sprite = GameUtil.GetUnionSprite(cardData.GetUnionType());
        // Progress counters as count/target; for example training_cnt 2 with TrainTimes2Next 5
        // shows "2/5", and the line below does the same for pieces against HeroPiecePerTrain.
        m_trainCurrentNum.text = Util.Format("{0}/{1}", train, grade.TrainTimes2Next);
        m_peiceCurrentNum.text = Util.Format("{0}/{1}", piece, grade.HeroPiecePerTrain);

        Color jobClassColor = TableUtil.GetJobClassColor(jobClass);
        m_jobClassColorTargets.ForEach((it) => { it.color = jobClassColor; });
        m_requiredTime.text = Util.ConvertMinuteTimeToString(grade.RequestedTime);

        string currency = TableUtil.GetString(eStringID.CURRENCY_FORMAT);
        // Uses the localized currency format with the owned piece count and the activation cost
        // from TableUtil.
        m_activatedHeroSoul.text = Util.Format(currency, piece, TableUtil.GetActivateHeroCost());

        if (bIsActivatedCard)
        {
            m_tierSlot.SetActive(true);
        }
        else
        {
            m_tierSlot.SetActive(false);
        }

        // Both action buttons are hidden first; only the CanTrain and CanTierUp branches show one
        // again.
        m_btnTrainRoot.SetActive(false);
        m_btnTierUpRoot.SetActive(false);

        // Every overlay is switched off through a copied list before one branch enables its set.
        // The CanActivateHero check is tested ahead of every trainable state, so a card that can
        // be activated shows the activation overlay whatever result.state holds.
        m_blockReasonLayout.Values.ToList().ForEach((it) => { it.SetActive(false); });
        //--훈련불가 사유
        if (GameUtil.CanActivateHero(m_cardData.uid, m_cardData.tid))
        {
            // 영웅활성화
            m_blockReasonLayout[eBlockReasonLayout.Root].SetActive(true);
            m_blockReasonLayout[eBlockReasonLayout.FrameCover].SetActive(true);
            m_blockReasonLayout[eBlockReasonLayout.NotActivated].SetActive(true);
            m_blockReasonLayout[eBlockReasonLayout.NotActivatedGlow].SetActive(true);
        }
        else if (result.state == eTrainableState.AlreadyTraining)
        {
            // The train button is put into its disabled layout while its root stays hidden from
            // the reset above.
            m_btnTrain.SetLayoutDisable();
            m_blockReasonLayout[eBlockReasonLayout.Root].SetActive(true);
            m_blockReasonLayout[eBlockReasonLayout.FrameCover].SetActive(true);
            m_blockReasonLayout[eBlockReasonLayout.AlreadyTraining].SetActive(true);
        }
        else if (result.state == eTrainableState.NotEnoughUserGrade)
        {
            m_btnTrain.SetLayoutDisable();
            m_blockReasonLayout[eBlockReasonLayout.Root].SetActive(true);
            m_blockReasonLayout[eBlockReasonLayout.FrameCover].SetActive(true);
            m_blockReasonLayout[eBlockReasonLayout.NotEnoughUserGrade].SetActive(true);

            // Fills the localized message with the user grade the result reports as needed.
            m_blockReasonUserGradeText.text = Util.Format(TableUtil.GetString(eStringID.NOT_ENOUGH_USER_GRADE), result.needUserGrade);
        }
        else if (result.state == eTrainableState.NotEnoughHeroPieces)
        {
            m_btnTrain.SetLayoutDisable();
            m_blockReasonLayout[eBlockReasonLayout.Root].SetActive(true);
            m_blockReasonLayout[eBlockReasonLayout.FrameCover].SetActive(true);
            m_blockReasonLayout[eBlockReasonLayout.NotEnoughPieces].SetActive(true);

        }
        else if (result.state == eTrainableState.CanTrain)
        {
            // Shows the train button and puts back its normal layout, undoing a disabled layout
            // left by an earlier update of this cell.
            m_btnTrainRoot.SetActive(true);
            m_btnTrain.SetLayoutNormal();
        }
        else if (result.state == eTrainableState.CanTierUp)
        {
            // Any state not tested here leaves both buttons and all overlays hidden.
            m_btnTierUpRoot.SetActive(true);
        }
    }
    /// <summary>
    /// 선택 마킹.
    /// </summary>
	/// <param name="_select">_select</param>
    public void SetSelect(bool _select)
    {
        // Guards against a call before InitOnce has found the marker.
        if(m_selectMarking != null)
        {
            m_selectMarking.SetActive(_select);
        }
    }

    private void OnClick_TierUp()
    {
        if(m_OnClick_TierUp != null)
        {
            m_OnClick_TierUp(m_cardData);
        }
    }
    /// <summary>
    /// Checks trainability again at click time rather than trusting the display, since the card may
    /// have changed since the last UpdateUI.
    /// </summary>
    private void OnClick_Train()
    {
        // Defaults used only in the messages below when no card is set.
        int tier = 1;
        int piece = 0;
        if (null != m_cardData)
        {
            tier = m_cardData.tier;
            piece = m_cardData.piece_cnt;
        }

        HeroTrainableResult trainableResult;
        GameUtil.CanTrainableCard(m_cardData, out trainableResult);

        switch (trainableResult.state)
        {
            case eTrainableState.AlreadyTraining:
                {
                    UIManager.Instance.LogSystemMsg(eStringID.ALREADY_TRAINING);
                }
                break;
            case eTrainableState.NotEnoughUserGrade:
                {
                    // Fills the message with the card's tier and the user grade reported as
                    // needed.
                    string log = Util.Format(TableUtil.GetString(eStringID.TRAIN_NOT_ENOUGH_USER_GRADE), tier, trainableResult.needUserGrade);
                    UIManager.Instance.LogSystemMsg(log);
                }
                break;
            case eTrainableState.NotEnoughHeroPieces:
                {
                    // For example 3 owned pieces against 10 needed fills the message with 3 and
                    // 10.
                    string log = Util.Format(TableUtil.GetString(eStringID.NOT_ENOUGH_PIECES), piece, trainableResult.needHeroPieces);
                    UIManager.Instance.LogSystemMsg(log);
                }
                break;
            // Only this state reaches the external callback; CanTierUp and any other state do
            // nothing here.
            case eTrainableState.CanTrain:
                {
                    if (m_OnClick_Train != null)
                    {
                        m_OnClick_Train(m_cardData);
                    }

                }
                break;
        }
    }
    private void OnClick_Info()
    {
        if(m_OnClick_Info != null)
        {
            // Forwards the info click with the current card record.
            m_OnClick_Info(m_cardData);
        }
    }
    private void OnClick_Activate()
    {
        if(this.m_OnClick_Activate != null)
        {
            // Forwards the activate click from the activation overlay button with the current card
            // record.
            this.m_OnClick_Activate(m_cardData);
        }
    }
    #endregion
}

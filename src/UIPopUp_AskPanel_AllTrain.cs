/*
 * Asks for confirmation before training a hero card up to its next tier with stones. ShowUIHelper
 * ignores a null card and otherwise has UIManager pass the card and a result callback to ShowUI,
 * in that order. UpdateUI fills the texts from the card's table rows, both on show and on
 * ManagedRefresh. Every exit goes through HideProcess: Yes, No, the close button, the title bar
 * and Escape. HideProcess hides the popup and then reports Yes or Cancel to the callback if there
 * is one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_AskPanel_AllTrain : UISystemPopupBase
{
    //Data
    Net.CardData m_cardData;

    //delegate
    public delegate void OnResult_Delegate(eAskResult _result);

    //
    OnResult_Delegate m_OnResult_Handler;

    //
    Image m_heroImage;
    Text m_Question_text;
    Text m_Desc_text;
    Text m_Amount_text;
    Text m_Get_text;
    Text m_PriceStone_text;

    //
    bool m_inited = false;

    public UIPopUp_AskPanel_AllTrain() { }

    public override void InitOnce()
    {
        if (m_inited == true) return;

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "AllTrain/UseStoneButtons/StoneBuyButton/btn_Area").onClick.AddListener(OnClick_Yes);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "AllTrain/UseStoneButtons/NoButton/btn_Area").onClick.AddListener(OnClick_Cancel);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "AllTrain/Close_button/btn_Area").onClick.AddListener(OnClick_Cancel);

        //
        m_heroImage = SoulzUnityExtention.FindChild<Image>(transform, "AllTrain/HeroImage");

        m_Question_text = SoulzUnityExtention.FindChild<Text>(transform, "AllTrain/Question_text");
        m_Desc_text = SoulzUnityExtention.FindChild<Text>(transform, "AllTrain/Des_text");
        m_Amount_text = SoulzUnityExtention.FindChild<Text>(transform, "AllTrain/Amount_text");
        // With UITextLocalize removed, this text is left to UpdateUI alone; the same is done for
        // the Get text below.
        Util.DestoryComponent(m_Amount_text.GetComponent<UITextLocalize>());

        m_Get_text = SoulzUnityExtention.FindChild<Text>(transform, "AllTrain/Get_text");
        Util.DestoryComponent(m_Get_text.GetComponent<UITextLocalize>());

        m_PriceStone_text = SoulzUnityExtention.FindChild<Text>(transform, "AllTrain/UseStoneButtons/StoneBuyButton/Cost_num");

        //
        m_TitleTopPanel = UIBase.CreateTitleTop(transform);
        // Both title-bar actions given here (escape and close) resolve to Cancel.
        m_TitleTopPanel.InitOnce(OnClick_Cancel, OnClick_Cancel, PopUp_SoulCashPanel, PopUp_HelpPanel);

        //
        m_inited = true;
    }

    public static void ShowUIHelper(Net.CardData _card_data, OnResult_Delegate _OnResult_Handler)
    {
        // A null card opens nothing, so UpdateUI never reads a null m_cardData through this path.
        if (_card_data == null)
            return;

        UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_AllTrain>(_card_data, _OnResult_Handler);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        //
        base.ShowUI(_params);

        // Order must match ShowUIHelper: card first, callback second.
        m_cardData = (Net.CardData)_params[0];
        m_OnResult_Handler = (OnResult_Delegate)_params[1];
        m_TitleTopPanel.SetData(eTitleMenuID.Popup_AskPanel_TrainAll);

        //UI 갱신
        UpdateUI();
    }

    public override void ManagedRefresh()
    {
        base.ManagedRefresh();

        UpdateUI();
    }

    void UpdateUI()
    {
        TBL.DataTable.Card sChar = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(m_cardData.tid);
        // Logs without returning, so both missing tables are reported before the combined check
        // returns.
        if (sChar == null)
        {
            NLib.Log.Trace("캐릭터 테이블이 존재하지않습니다. " + m_cardData.tid);
        }

        TBL.DataTable.HeroGrade sHeroGrade = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData(m_cardData.tier);
        if (sHeroGrade == null)
        {
            NLib.Log.Trace("진화단계 테이블이 존재하지않습니다.  HeroClass=" + (sChar != null ? sChar.HeroCategory.ToString() : "null") + ",HeroGradeID=" + m_cardData.tier);
        }

        //
        if (sChar == null || sHeroGrade == null)
            return;

        int requestBook = GameUtil.GetRemainTrainCountToNextTier(m_cardData);
        // RequestedTime is multiplied by 60 and by the remaining train count to get seconds.
        // Example: RequestedTime 10 with 3 trains gives 10*60*3 = 1800, and the piece values below
        // are each the per-train value times 3.
        int requestTime = sHeroGrade.RequestedTime * 60 * requestBook;
        int copyMin = sHeroGrade.SkillPieceGetMin * requestBook;
        int copyMax = sHeroGrade.SkillPieceGetMax * requestBook;
        int getExp = sHeroGrade.HeroPiecePerTrain * requestBook;
        // The stone price is derived from the total time, and the same value goes into the Get
        // text and onto the buy button.
        int priceStone = GameUtil.SoulTimeSecond_To_SoulStone(requestTime);

        //
        m_heroImage.sprite = GameUtil.GetHeroImageFull(sChar);
        m_Question_text.text = Util.Format(TableUtil.GetString(1100003146), TableLocalize.Text_Name(sChar), requestBook);
        m_Desc_text.text = TableUtil.GetString(1100003147);
        m_Amount_text.text = Util.Format(TableUtil.GetString(1100003148), requestBook, copyMin, copyMax);
        m_Get_text.text = Util.Format(TableUtil.GetString(1100003149), getExp, priceStone);
        m_PriceStone_text.text = priceStone.ToString();
    }

    public override void HideUI()
    {
        base.HideUI();
    }

    void OnClick_Yes()
    {
        HeroTrainableResult trainableResult;
        GameUtil.CanTrainableCard(m_cardData, out trainableResult);

        // The price checked here comes from CanTrainableCard, not from the displayed priceStone.
        // If the check returns false, the popup stays open and no result is reported.
        bool canBuy = GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Stone, trainableResult.priceTrainAll_Stone, PopUp_SoulCashPanel);
        if (canBuy == false)
            return;

        HideProcess(eAskResult.Yes);
    }

    void OnClick_Cancel()
    {
        HideProcess(eAskResult.Cancel);
    }

    public enum eAskResult
    {
        Yes,
        Cancel,
    }

    public override void OnEscapeKeyPress()
    {
        HideProcess(eAskResult.Cancel);
    }

    void HideProcess(eAskResult _result)
    {
        // Hiding comes first, so a callback that opens another popup does so after this one is
        // closed.
        HideUISelf();

        if (m_OnResult_Handler != null)
            m_OnResult_Handler(_result);
    }
}

/*
 * Shows a popup that offers two alternative base ids for one card, either a class change or a
 * troops change, and reports the player's choice through a callback. ShowUIHelper passes the card
 * uid, mode and callback through the UI manager into ShowUI, which stores them and calls UpdateUI.
 * UpdateUI builds the current card and two preview cards whose base_id comes from GetBaseID, and
 * it resets the selection. OnSelect records the clicked preview's base id and enables confirm.
 * Confirming or closing hides the popup, and HideUI hands the uid and select_base_id to the
 * callback.
 */
using UnityEngine;


using static Net;

using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopUp_TroopsSelect : UIPopupBase 
{
    /// <summary>
    /// Numeric values matter only for the cast from _params[1] in ShowUI; UpdateUI tests only for
    /// Class, so any other value takes the troops branch.
    /// </summary>
    public enum SelectType
    {
        Class=1,
        Troops=2,
    }

    SelectType selectType;
    System.Action<ulong, int> callback;
    ulong card_uid;
    /// <summary>
    /// Holds -1 after each UpdateUI, the clicked card's base id after OnSelect, and 0 after
    /// OnClose; HideUI passes whatever it holds to callback.
    /// </summary>
    int select_base_id = -1;

    /// <summary>
    /// Card views are created on the first UpdateUI and reused through SetData on later refreshes.
    /// </summary>
    UICardBase_N uiCardCurrent;
    UICardBase_N uiCard1;
    UICardBase_N uiCard2;
    GameObject uiCard1_effect;
    GameObject uiCard2_effect;

    bool m_inited = false;
    public override void InitOnce()
    {
        // ShowUI calls InitOnce on every show, so this guard keeps the click handlers from being
        // registered again.
        if (m_inited) return;
        m_inited = true;

        SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "Buttons/Info/btn_area").onClick.AddListener(OnDetail);
        SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "Buttons/Confirm/btn_area").onClick.AddListener(OnSelectComplete);

        // The highlight objects for the two preview cards start hidden; OnSelect turns on only the
        // one for the clicked card.
        uiCard1_effect = this.transform.Find("TargetTroops01/UICardEffect_NX2").gameObject;
        uiCard2_effect = this.transform.Find("TargetTroops02/UICardEffect_NX2").gameObject;
        uiCard1_effect.SetActive(false);
        uiCard2_effect.SetActive(false);

        CreateTitleTop().InitOnce(OnClose, OnClose
            , base.PopUp_SoulCashPanel, base.PopUp_HelpPanel);
    }

    /// <summary>
    /// The argument order here must match the indexes ShowUI reads from _params.
    /// </summary>
    public static void ShowUIHelper(ulong card_uid, SelectType _selectType, System.Action<ulong, int> _callback)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_TroopsSelect>(card_uid, _selectType, _callback);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);

        // The casts need the exact types: the uid must be boxed as a ulong and the callback must
        // be an Action<ulong, int>, or the cast throws.
        card_uid = (ulong)_params[0];
        selectType = (SelectType)_params[1];
        callback = (System.Action<ulong, int>)_params[2];
        UpdateUI();
    }

    /// <summary>
    /// The ids 9001 to 9009 form a 3 by 3 grid: each row of three consecutive ids shares a troops
    /// label (GetBaseTroops), and ids 3 apart share a class label (GetBaseClass). A class change
    /// returns the other two ids in the same row, and a troops change returns the other two in the
    /// same column; firstCard picks the lower id. Example: 9005 gives 9004 and 9006 for a class
    /// change, and 9002 and 9008 for a troops change. Ids outside the range give -1.
    /// </summary>
    int GetBaseID(int baseid, bool classChange, bool firstCard )
    {
        if (baseid < 9001 || baseid > 9009) return -1;

        
        if (baseid == 9001)
            return (classChange) ? (firstCard ? 9002 : 9003) : (firstCard ? 9004 : 9007);
        if (baseid == 9002)
            return (classChange) ? (firstCard ? 9001 : 9003) : (firstCard ? 9005 : 9008);
        if (baseid == 9003)
            return (classChange) ? (firstCard ? 9001 : 9002) : (firstCard ? 9006 : 9009);

        if (baseid == 9004)
            return (classChange) ? (firstCard ? 9005 : 9006) : (firstCard ? 9001 : 9007);
        if (baseid == 9005)
            return (classChange) ? (firstCard ? 9004 : 9006) : (firstCard ? 9002 : 9008);
        if (baseid == 9006)
            return (classChange) ? (firstCard ? 9004 : 9005) : (firstCard ? 9003 : 9009);

        if (baseid == 9007)
            return (classChange) ? (firstCard ? 9008 : 9009) : (firstCard ? 9001 : 9004);
        if (baseid == 9008)
            return (classChange) ? (firstCard ? 9007 : 9009) : (firstCard ? 9002 : 9005);
        if (baseid == 9009)
            return (classChange) ? (firstCard ? 9007 : 9008) : (firstCard ? 9003 : 9006);

        return -1;
    }
    /// <summary>
    /// Groups ids by column of the grid used in GetBaseID; any other id, including -1, gives an
    /// empty label.
    /// </summary>
    string GetBaseClass(int baseid)
    {
        if (baseid == 9001 || baseid == 9004 || baseid == 9007)
            return TableUtil.GetString(1100000302);
        if (baseid == 9002  || baseid == 9005 || baseid == 9008)
            return TableUtil.GetString(1100000301);
        if (baseid == 9003  || baseid == 9006 || baseid == 9009)
            return TableUtil.GetString(1100000300);
        return string.Empty;
    }
    /// <summary>
    /// Groups ids by row of the same grid; any other id gives an empty label.
    /// </summary>
    string GetBaseTroops(int baseid)
    {
        if (baseid == 9001 || baseid == 9002 || baseid == 9003)
            return TableUtil.GetString(1100000303);
        if (baseid == 9004 || baseid == 9005 || baseid == 9006)
            return TableUtil.GetString(1100000304);
        if (baseid == 9007 || baseid == 9008 || baseid == 9009)
            return TableUtil.GetString(1100000305);
        return string.Empty;
    }

    void UpdateUI()
    {
        m_TitleTopPanel.SetData(eTitleMenuID.Change_Class_Troops);

        // Each refresh drops any earlier pick and disables confirm until OnSelect runs again.
        select_base_id = -1;
        SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "Buttons/Confirm/btn_area").enabled = false;



        var data = SoulzData.FindCard(card_uid);
        if( uiCardCurrent == null)
        {
            uiCardCurrent = SoulzFactory.Instance.CreateUICard_Nx2(this.transform.Find("CurrentTroops"), data);
        }
        else
        {
            uiCardCurrent.SetData(data);
        }
        // Clicking the current card opens its detail view, the same as the info button.
        uiCardCurrent.m_clickAction = OnDetail;
        var currentClaseiColor = TableUtil.GetJobClassColor(SoulzData.GetJobClass(data));
        SoulzUnityExtention.FindChild<Text>(this.transform, "CurrentTroops/Text").color = currentClaseiColor;
        SoulzUnityExtention.FindChild<Image>(this.transform, "CurrentTroops/FG").color = currentClaseiColor;




        // The preview keeps the current card's fields except base_id, which GetBaseID replaces;
        // for an id outside 9001 to 9009 it becomes -1.
        var data1 = data.ShallowCopy();
        data1.base_id = GetBaseID(data.base_id, selectType == SelectType.Class, true);
        if (uiCard1 == null)
        {
            uiCard1 = SoulzFactory.Instance.CreateUICard_Nx2(this.transform.Find("TargetTroops01"), data1);
        }
        else
        {
            uiCard1.SetData(data1);
        }
        // m_clickThis passes the clicked card itself, which OnSelect compares with uiCard1 to
        // choose the highlight.
        uiCard1.m_clickThis = OnSelect;
        var claseiColor1 = TableUtil.GetJobClassColor(SoulzData.GetJobClass(data1));
        SoulzUnityExtention.FindChild<Text>(this.transform, "TargetTroops01/Text").color = claseiColor1;
        SoulzUnityExtention.FindChild<Image>(this.transform, "TargetTroops01/FG").color = claseiColor1;




        var data2 = data.ShallowCopy();
        data2.base_id = GetBaseID(data.base_id, selectType == SelectType.Class, false);
        if (uiCard2 == null)
        {
            uiCard2 = SoulzFactory.Instance.CreateUICard_Nx2(this.transform.Find("TargetTroops02"), data2);
        }
        else
        {
            uiCard2.SetData(data2);
        }
        uiCard2.m_clickThis = OnSelect;
        var claseiColor2 = TableUtil.GetJobClassColor(SoulzData.GetJobClass(data2));
        SoulzUnityExtention.FindChild<Text>(this.transform, "TargetTroops02/Text").color = claseiColor2;
        SoulzUnityExtention.FindChild<Image>(this.transform, "TargetTroops02/FG").color = claseiColor2;

        // Clears the highlights to match the selection reset above.
        uiCard1_effect.SetActive(false);
        uiCard2_effect.SetActive(false);

        // The mode decides both the texts and the label source: class mode labels the previews
        // with GetBaseClass, and troops mode uses GetBaseTroops.
        if (selectType == SelectType.Class)
        {
            SoulzUnityExtention.FindChild<Text>(this.transform, "Title_text").text = TableUtil.GetString(1100000325);
            SoulzUnityExtention.FindChild<Text>(this.transform, "Buttons/Confirm/Title_text").text = TableUtil.GetString(1100000325);
            SoulzUnityExtention.FindChild<Text>(this.transform, "Sub_Text").text = TableUtil.GetString(1100000322);

            SoulzUnityExtention.FindChild<UISoulzInfoButton>(this.transform, "Title_text/UIInfo_button").SetTextID(1100000312);

            SoulzUnityExtention.FindChild<Text>(this.transform, "CurrentTroops/Text").text = TableUtil.GetString(1100000326);
            SoulzUnityExtention.FindChild<Text>(this.transform, "TargetTroops01/Text").text = GetBaseClass(data1.base_id);
            SoulzUnityExtention.FindChild<Text>(this.transform, "TargetTroops02/Text").text = GetBaseClass(data2.base_id);

            
        }
        else
        {
            SoulzUnityExtention.FindChild<Text>(this.transform, "Title_text").text = TableUtil.GetString(1100000324);
            SoulzUnityExtention.FindChild<Text>(this.transform, "Buttons/Confirm/Title_text").text = TableUtil.GetString(1100000324);
            SoulzUnityExtention.FindChild<Text>(this.transform, "Sub_Text").text = TableUtil.GetString(1100000323);

            SoulzUnityExtention.FindChild<UISoulzInfoButton>(this.transform, "Title_text/UIInfo_button").SetTextID(1100000313);

            SoulzUnityExtention.FindChild<Text>(this.transform, "CurrentTroops/Text").text = TableUtil.GetString(1100000327);
            SoulzUnityExtention.FindChild<Text>(this.transform, "TargetTroops01/Text").text = GetBaseTroops(data1.base_id);
            SoulzUnityExtention.FindChild<Text>(this.transform, "TargetTroops02/Text").text = GetBaseTroops(data2.base_id);

            
        }
    }

    void OnSelect(UICardBase_N card)
    {
        SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "Buttons/Confirm/btn_area").enabled = true;
        // The id is read back from the card's data, so it is the base id UpdateUI assigned to that
        // preview.
        select_base_id = card.GetCardData().base_id;


        // Any card other than uiCard1 is treated as the second preview.
        if (uiCard1 == card)
        {
            uiCard1_effect.SetActive(true);
            uiCard2_effect.SetActive(false);
        }
        else
        {
            uiCard1_effect.SetActive(false);
            uiCard2_effect.SetActive(true);
        }
    }

    void OnDetail()
    {
        var switching_card = uiCardCurrent.GetCardData();
        UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.HeroCollection, switching_card.tid, switching_card);
    }

    void OnClose()
    {
        // Setting 0 rather than keeping the chosen id lets the callback in HideUI tell a close
        // apart from a confirm.
        select_base_id = 0;
        this.HideUISelf();
    }

    /// <summary>
    /// Keeps select_base_id as OnSelect set it; confirm is enabled only after a selection, so the
    /// callback receives a preview's base id.
    /// </summary>
    void OnSelectComplete()
    {
        this.HideUISelf();
    }

    public override void HideUI()
    {
        // The callback runs after the base hide on every hide, so it also fires when the popup is
        // hidden by other means, with whatever select_base_id holds then.
        base.HideUI();

        if(callback != null)
            callback(card_uid, select_base_id);
    }


    public override void ManagedRefresh()
    {
        // Rebuilds all cards from the current data for card_uid and clears any pending selection.
        base.ManagedRefresh();
        UpdateUI();
    }
}

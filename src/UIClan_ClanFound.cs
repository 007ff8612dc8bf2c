/*
 * Lets the user set up and found a new clan with a name, description, join type, required point
 * value and flag. The name and description fields are filtered and trimmed on every change. The
 * tab buttons record the join type and point requirement, and the flag popup reports back through
 * SetFlag. OnClick_Found checks the name, censors the description and checks the gold cost before
 * sending ClanCreate. ShowUI resets the choices to defaults using the buttons bound in InitOnce,
 * so InitOnce must already have run.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using TBL;
using TBL.ClanTable;
using System.Text;

public class UIClan_ClanFound : UIClanPageBase
{
    InputField m_input_ClanName;
    InputField m_input_ClanDesc;

    Text m_reqPoint;

    Image m_clanFlagImage;

    /// <summary>
    /// Point requirement sent with ClanCreate, set by the requirement buttons.
    /// </summary>
    int m_requiredMaxPoint;
    /// <summary>
    /// Flag sent with ClanCreate; only SetFlag changes it, and only when a sprite exists for the
    /// new id.
    /// </summary>
    int m_flagID = 1;

    CLAN_JOIN_TYPE m_joinType;

    private bool is_inited = false;

    Dictionary<CLAN_JOIN_TYPE, UISoulzButton> m_joinBtns = new Dictionary<CLAN_JOIN_TYPE, UISoulzButton>();
    List<UISoulzButton> m_reqPointBtns = new List<UISoulzButton>();

    public override void InitOnce()
    {
        if (is_inited == true)
            return;

        m_input_ClanName = this.transform.FindChild<InputField>("UIClanInfoDetail/ClanTitle/InputField");
        m_input_ClanName.onValueChanged.AddListener(OnInputTitle);

        m_input_ClanDesc = this.transform.FindChild<InputField>("UIClanInfoDetail/Description/InputField");
        m_input_ClanDesc.onValueChanged.AddListener(OnInputDesc);

        m_clanFlagImage = this.transform.FindChild<Image>("ClanFlagSetting/FlagImage");
        // The flag image stays empty until ShowUI calls SetFlag(1).
        m_clanFlagImage.sprite = null;

        UISoulzButton curBtn = SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "ClanFlagSetting/btn_Area");
        curBtn.onClick.AddListener(OnClick_FlagSetting);

        m_joinBtns.Add(CLAN_JOIN_TYPE.OPEN, this.transform.FindChild<UISoulzButton>("UIClanInfoDetail/Type/TypeSetting/OpenButton/btnArea"));
        m_joinBtns[CLAN_JOIN_TYPE.OPEN].onClick.AddListener(() => OnClick_TabJoinTypeBtn(CLAN_JOIN_TYPE.OPEN));

        m_joinBtns.Add(CLAN_JOIN_TYPE.INVITED_ONLY, this.transform.FindChild<UISoulzButton>("UIClanInfoDetail/Type/TypeSetting/InviteOnlyButton/btnArea"));
        m_joinBtns[CLAN_JOIN_TYPE.INVITED_ONLY].onClick.AddListener(() => OnClick_TabJoinTypeBtn(CLAN_JOIN_TYPE.INVITED_ONLY));

        m_reqPoint = this.transform.FindChild<Text>("UIClanInfoDetail/Requirement/SubTitle_text/Text");
        m_reqPointBtns.Clear();

        // Binds five requirement buttons to ClanFactor rows 1 to 5 and labels each with that row's
        // RequiredMaxPoint. The button index is the list count before adding, so row 1 is index 0
        // and row 5 is index 4.
        for (int i = 1; i <= 5; i++)
        {
            int index = m_reqPointBtns.Count;
            ClanFactor factor = Container<ClanFactorManager, ClanFactor, int>.GetData(i);
            string TransformPath = string.Format("UIClanInfoDetail/Requirement/RequireSetting/Button_{0}/", i);
            this.transform.FindChild<Text>(TransformPath + "Point_num").text = factor.RequiredMaxPoint.ToString();

            UISoulzButton reqPoint = this.transform.FindChild<UISoulzButton>(TransformPath + "btnArea");
            reqPoint.onClick.AddListener(() => OnClick_TabReqPointBtn(factor.RequiredMaxPoint, index));
            m_reqPointBtns.Add(reqPoint);
        }

        SoulzUnityExtention.FindChild<Text>(this.transform, "Found_button/Cost_num").text = TableUtil.GetClanFactorValue(eClanFactorType.ClanFoundCost).ToString();
        SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "Found_button/btnArea").onClick.AddListener(OnClick_Found);

        is_inited = true;
    }

    /// <summary>
    /// Removes spaces, normalizes the text, then strips the characters \ / : * ? " &lt; &gt; | and
    /// line breaks before cutting to the NameLetterMax clan factor; "My Clan?" loses its space and
    /// its question mark.
    /// </summary>
    void OnInputTitle(string _inputString)
    {
        string filter = GameUtil.ChangeInputString(_inputString.Replace(" ", string.Empty));
        filter = Regex.Replace(filter, @"[\\/:*?""<>|]", string.Empty, RegexOptions.Singleline);
        filter = filter.Replace(System.Environment.NewLine, string.Empty);

        int letterMax = (int)TableUtil.GetClanFactorValue(eClanFactorType.NameLetterMax);
        if (filter.Length > letterMax)
            m_input_ClanName.text = filter.Substring(0, letterMax);
        else
            m_input_ClanName.text = filter;
    }

    /// <summary>
    /// Normalizes the description and cuts it to the NoteLetterMax clan factor, without the
    /// character stripping applied to the name.
    /// </summary>
    void OnInputDesc(string _inputString)
    {
        string filter = GameUtil.ChangeInputString(_inputString);
        int letterMax = (int)TableUtil.GetClanFactorValue(eClanFactorType.NoteLetterMax);
        if (filter.Length > letterMax)
            m_input_ClanDesc.text = filter.Substring(0, letterMax);
        else
            m_input_ClanDesc.text = filter;
    }

    private void OnClick_FlagSetting()
    {
        UIPopup_ClanFlagSelection.ShowUIHelper(m_flagID, SetFlag);
    }

    /// <summary>
    /// The chosen join type's button gets SetLayoutActive(false) and the other gets true.
    /// </summary>
    private void OnClick_TabJoinTypeBtn(CLAN_JOIN_TYPE _joinType)
    {
        m_joinType = _joinType;

        foreach (var Button in m_joinBtns)
            Button.Value.SetLayoutActive(!(Button.Key == _joinType));
    }

    /// <summary>
    /// Marks the button at _index as selected in the same way and shows the chosen point value.
    /// </summary>
    private void OnClick_TabReqPointBtn(int _point, int _index)
    {
        for (int i = 0; i < m_reqPointBtns.Count; i++)
            m_reqPointBtns[i].SetLayoutActive(!(i == _index));

        m_requiredMaxPoint = _point;
        m_reqPoint.text = m_requiredMaxPoint.ToString();
    }

    /// <summary>
    /// An empty name shows a popup and stops, and so does a name for which IsBadWordsName returns
    /// false. A non-empty description is passed through the bad-word censor before sending.
    /// </summary>
    private void OnClick_Found()
    {
        UIClanPanel clanPanel = UIManager.Instance.GetUI_N<UIClanPanel>();

        string gName = m_input_ClanName.text;
        string gPostMemo = m_input_ClanDesc.text;

        if (!string.IsNullOrEmpty(gName))
        {
            if (GameUtil.IsBadWordsName(gName) == false)
            {
                UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, TableUtil.GetString(1200001569));

                return;
            }

            if (!string.IsNullOrEmpty(gPostMemo))
                gPostMemo = GameUtil.CensorBadWordsSend(gPostMemo);

            int costGold = (int)TableUtil.GetClanFactorValue(eClanFactorType.ClanFoundCost);

            // ClanCreate is sent only when the gold check for the ClanFoundCost clan factor
            // passes; the language setting is sent as its SystemLanguage integer value.
            if (GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Gold, costGold, clanPanel.PopUp_SoulCashPanel))
            {
                SystemLanguage curLang = PlayerPrefsManager.Option.GetLanguage();
                Net.Instance.ClanCreate(gName, (int)m_joinType, m_requiredMaxPoint, m_flagID, (int)curLang, gPostMemo, () =>
                {
                    m_input_ClanName.text = string.Empty;
                    m_input_ClanDesc.text = string.Empty;
                });
            }
        }
        else
        {
            UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.Ok, TableUtil.GetString(1200001580));
        }

    }

    /// <summary>
    /// An id without a sprite is ignored, and the previous flag id and image are kept.
    /// </summary>
    public void SetFlag(int _flagID)
    {
        Sprite sp = GameUtil.GetFlagImage(_flagID);
        if (sp != null)
        {
            m_flagID = _flagID;
            m_clanFlagImage.sprite = sp;
        }
    }

    /// <summary>
    /// Sets defaults each time the page opens: open joining, the first requirement row and flag 1.
    /// The name and description fields are not cleared here.
    /// </summary>
    public override void ShowUI()
    {
        base.ShowUI();

        OnClick_TabJoinTypeBtn(CLAN_JOIN_TYPE.OPEN);

        ClanFactor factor = Container<ClanFactorManager, ClanFactor, int>.GetData(1);
        OnClick_TabReqPointBtn(factor.RequiredMaxPoint, 0);

        SetFlag(1);
    }

    public override void HideUI()
    {
        
        base.HideUI();
    }
}

/*
 * Shows a popup with a mission's details and rewards. InitOnce caches child nodes, creates the
 * gold, stone and experience award cells, and wires the start and close buttons. SetUI calls
 * InitOnce, stores the mission and callbacks, fills the text from string tables, and uses the
 * mission state to choose between the award and no-award sections. It then rebuilds up to three
 * reward card views. Start passes the stored mission to the ok callback, and close hides the panel
 * before calling the close callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIChallengePanel_Award : MonoBehaviour
{
    private Mission m_data;
    private Action m_OnClick_Close;
    private Action<Mission> m_OnClick_Ok;
    private Text m_stageName;
    private Text m_stageNum;

    private Text m_DescText;

    private GameObject m_Plus_1;
    private GameObject m_Plus_2;

    private Transform m_GoldRoot;
    private Transform m_StoneRoot;

    // 보상
    private Transform m_ExpRoot;
    private UIAwardItem_N m_cellViewItem_Gold;
    private UIAwardItem_N m_cellViewItem_Stone;
    private UIAwardItem_N m_cellViewItem_Exp;

    private GameObject m_btnStart;
    private UISoulzButton m_btnStartArea;

    private GameObject m_award;
    private GameObject m_noAward;

    // Card
    private GameObject m_awardCardRoot;
    private List<Transform> m_cardRoots = new List<Transform>();
    private List<GameObject> m_uiCards = new List<GameObject>();

    /// <summary>
    /// Serialized by Unity, so it is stored with the component rather than only at runtime.
    /// </summary>
    [SerializeField]
    bool m_Inited;
    
    public void InitOnce()
    {
        if (m_Inited == true)
            return;

        m_stageName = transform.FindChild<Text>("Title/Title_text");

        m_stageNum = transform.FindChild<Text>("Title/Stage_num");

        m_DescText = transform.FindChild<Text>("DesText");
        m_DescText.text = string.Empty;

        // 보상
        m_award = transform.Find("Awards").gameObject;
        m_noAward = transform.Find("NoAwards").gameObject;

        m_GoldRoot = transform.Find("Awards/General/AwardsGrid/UICellSoulGold_root");
        // Each award cell is created with the same tid that SetUI later writes into its item data.
        m_cellViewItem_Gold = SoulzFactory.Instance.CreateUIAwardItem_N(m_GoldRoot, 4001);

        m_Plus_1 = transform.Find("Awards/General/AwardsGrid/Add1").gameObject;

        m_StoneRoot = transform.Find("Awards/General/AwardsGrid/UICellSoulStone_root");
        m_cellViewItem_Stone = SoulzFactory.Instance.CreateUIAwardItem_N(m_StoneRoot, 4002);

        m_Plus_2 = transform.Find("Awards/General/AwardsGrid/Add2").gameObject;

        m_ExpRoot = transform.Find("Awards/General/AwardsGrid/UICellSoulExp_root");
        m_cellViewItem_Exp = SoulzFactory.Instance.CreateUIAwardItem_N(m_ExpRoot, 4006);

        // Card
        {
            // The three roots are stored in the same order as Award0, Award1 and Award2, so index
            // i in SetUI matches the table slot. Each root's parent is the node shown or hidden
            // for that slot.
            Transform card01 = transform.Find("Awards/Card/Cards/Card01/Card_root");
            Transform card02 = transform.Find("Awards/Card/Cards/Card02/Card_root");
            Transform card03 = transform.Find("Awards/Card/Cards/Card03/Card_root");

            m_cardRoots.Add(card01);
            m_cardRoots.Add(card02);
            m_cardRoots.Add(card03);

            m_awardCardRoot = transform.FindChild<Transform>("Awards/Card").gameObject;
        }

        // Start
        m_btnStart = transform.Find("Buttons/Start_button").gameObject;
        m_btnStartArea = transform.FindChild<UISoulzButton>("Buttons/Start_button/btn_Area");
        m_btnStartArea.onClick.AddListener(OnClick_Ok);

        // Close Area
        UISoulzButton btnCloseArea = transform.FindChild<UISoulzButton>("Close_button/btn_Area");
        btnCloseArea.onClick.AddListener(OnClick_Close);

        m_Inited = true;
    }

    public void SetUI(Mission _data, Action<Mission> _OnClick_Ok, Action _OnClick_Close)
    {
        InitOnce();

        gameObject.SetActive(true);

        m_data = _data;
        m_OnClick_Ok = _OnClick_Ok;
        m_OnClick_Close = _OnClick_Close;

        // Re-registers the start button with the tutorial system on every show.
        // UIChallengePanel_BattleTuto uses the same button id.
        TutorialManager.Instance.ResetTutorialButton(
            eTutBtnID_Arg0.UIChallengePanel_Award_StartButton,
            m_btnStartArea);

        TBL.ChallengeTable.Challenge tblData = m_data.tbl;

        // Title and brief text come from the string table entry that shares the mission's table
        // ID.
        var sData = TBL.Container<TBL.StringTable.ChallengeManager, TBL.StringTable.Challenge, int>.GetData(m_data.tbl.ID);

        m_stageName.text = sData.StageName;
        m_DescText.text = sData.BriefText;
        m_stageNum.text = string.Format(TableUtil.GetString(1000010076), tblData.DisplayNum); //| {0} 스테이지 |

        // Open shows the rewards and the start button. Clear shows the no-award section and keeps
        // the start button. Close shows the rewards but hides the start button. Any other state
        // leaves bHasAward true and the start button as it was.
        bool bHasAward = true;
        if (_data.state == Mission.eState.Open)
        {
            bHasAward = true;
            m_btnStart.SetActive(true);
        }
        else if (_data.state == Mission.eState.Clear)
        {
            bHasAward = false;
            m_btnStart.SetActive(true);
        }
        else if (_data.state == Mission.eState.Close)
        {
            bHasAward = true;
            m_btnStart.SetActive(false);
        }

        m_award.SetActive(bHasAward);
        m_noAward.SetActive(!bHasAward);

        if (bHasAward)
        {
            //1) 보상
            if (tblData.GoldAward > 0)
            {
                Net.ItemData data = new Net.ItemData();
                data.tid = 4001; // 아이템 아이디 (AssetTID)
                data.cnt = tblData.GoldAward;

                m_cellViewItem_Gold.SetData(data);

                m_GoldRoot.gameObject.SetActive(true);
                m_cellViewItem_Gold.gameObject.SetActive(true);
            }
            else
            {
                m_GoldRoot.gameObject.SetActive(false);
                m_cellViewItem_Gold.gameObject.SetActive(false);
            }

            if (tblData.StoneAward > 0)
            {
                Net.ItemData data = new Net.ItemData();
                data.tid = 4002; // 아이템 아이디 (AssetTID)
                data.cnt = tblData.StoneAward;

                m_cellViewItem_Stone.SetData(data);

                // The first plus sign is tied to the stone reward and the second to the experience
                // reward, so each separator appears only with the item after it.
                m_Plus_1.SetActive(true);
                m_StoneRoot.gameObject.SetActive(true);
                m_cellViewItem_Stone.gameObject.SetActive(true);
            }
            else
            {
                m_Plus_1.SetActive(false);
                m_StoneRoot.gameObject.SetActive(false);
                m_cellViewItem_Stone.gameObject.SetActive(false);
            }

            if (tblData.ExpGet > 0)
            {
                Net.ItemData data = new Net.ItemData();
                data.tid = 4006; // 아이템 아이디 (AssetTID)
                data.cnt = tblData.ExpGet;

                m_cellViewItem_Exp.SetData(data);

                m_Plus_2.SetActive(true);
                m_ExpRoot.gameObject.SetActive(true);
                m_cellViewItem_Exp.gameObject.SetActive(true);
            }
            else
            {
                m_Plus_2.SetActive(false);
                m_ExpRoot.gameObject.SetActive(false);
                m_cellViewItem_Exp.gameObject.SetActive(false);
            }

            //2) 카드
            List<int> awardCardTid = new List<int>();
            List<int> awardCardPieceCnt = new List<int>();
            awardCardTid.Add(tblData.Award0);
            awardCardPieceCnt.Add(tblData.Award0Count);
            awardCardTid.Add(tblData.Award1);
            awardCardPieceCnt.Add(tblData.Award1Count);
            awardCardTid.Add(tblData.Award2);
            awardCardPieceCnt.Add(tblData.Award2Count);

            // Destroys the card views made by the previous SetUI so repeated calls do not stack
            // cards under the roots.
            SoulzUnityExtention.ClearAndDestroy(m_uiCards);

            int count = 0;
            for (int i = 0; i < awardCardTid.Count; i++)
            {
                // A tid of zero or below marks an empty slot, and its card frame is hidden.
                if (awardCardTid[i] <= 0)
                {
                    m_cardRoots[i].parent.gameObject.SetActive(false);
                    continue;
                }

                count++;

                var cData = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(awardCardTid[i]);

                // Builds a preview card at tier 1 and level 1 with the card's default skill.
                // base_id is set from CardType only for heroes, and piece_cnt carries the reward
                // amount.
                Net.CardData card = new Net.CardData();
                card.tid = awardCardTid[i];
                card.tier = 1;
                card.skill1_tid = cData.DefaultSkill;
                card.skill1_level = 1;
                card.item_level = 1;
                if (DefineValue.IsHero(cData.ID))
                {
                    card.base_id = cData.CardType;
                }
                card.piece_cnt = awardCardPieceCnt[i];

                m_cardRoots[i].parent.gameObject.SetActive(true);

                // Soul cards use the hero soul cell, and every other category uses the standard
                // card view.
                var category = DefineValue.GetCardCategory(card.tid);
                if (category == CardCategory.CARD_SOUL)
                {
                    UICellHeroSoul uiHero = SoulzFactory.Instance.CreateUICellHeroSoul(m_cardRoots[i], card);
                    m_uiCards.Add(uiHero.gameObject);
                }
                else
                {
                    UICardBase_N uiCard = SoulzFactory.Instance.CreateUICard_Nx2(m_cardRoots[i], card);
                    m_uiCards.Add(uiCard.gameObject);
                }
            }

            // Hides the whole card section when every slot is empty. For example, with Award0 = 0,
            // Award1 = 12 and Award2 = 0, count ends at 1 and the section stays visible with one
            // frame.
            m_awardCardRoot.SetActive(count > 0);
        }
    }

    private void OnClick_Ok()
    {
        if (m_OnClick_Ok != null)
        {
            m_OnClick_Ok(m_data);
        }
    }

    /// <summary>
    /// The panel hides itself before the callback runs, so the caller sees it already closed.
    /// </summary>
    private void OnClick_Close()
    {
        gameObject.SetActive(false);

        if (m_OnClick_Close != null)
        {
            m_OnClick_Close();
        }
    }
}

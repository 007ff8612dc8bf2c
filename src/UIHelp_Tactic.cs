/*
 * Shows every active magic card in a scrolling list and the details of the selected one in a
 * UITactic_Info panel. InitOnce queries the Card table once and builds one card prefab per row.
 * Each prefab gets a UICell_CardSelected marker parented under it and a click handler that selects
 * that card. ShowUI refreshes the cards, reselects the first card and scrolls to the top.
 * m_cardList, m_cardSelectedList and m_datas share indices, which UpdateSelect relies on.
 */
using System.Collections.Generic;
using UnityEngine;
using TBL.DataTable;
using TBL;


// 도움말 작전 리스트
public class UIHelp_Tactic : UIBase
{
    private Card m_selectData;
    private int m_skillClassID;

    private Transform m_cardListRoot;
    private UnityEngine.UI.ScrollRect m_cardListScroll;

    UITactic_Info m_tacticInfo;

	private bool m_inited;

    List<UICardMagic_N> m_cardList = new List<UICardMagic_N>();
    List<GameObject> m_cardSelectedList = new List<GameObject>();
    List<Card> m_datas = new List<Card>();


	// UIBase override functions
	public override void InitOnce()
	{
		if (m_inited) return;

        m_cardListScroll = transform.FindChild<UnityEngine.UI.ScrollRect>("Card_List_Scroll");
        m_cardListRoot = (Transform)transform.Find("Card_List_Scroll/Viewport/Content");
        m_tacticInfo = transform.Find("Tactic_Info").gameObject.AddComponent<UITactic_Info>();
        m_tacticInfo.InitOnce();

        // The card set is read only here, so it stays fixed for the life of this object.
        m_datas = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.list.FindAll(x => x.SectionType == (int)TBL.Enum.Skill.SectionType.MAGIC && x.CardActivate == Define.eIsUsed.USE);
        foreach (var cardData in m_datas)
        {
            UICardMagic_N PB = SoulzFactory.Instance.CreateUICardPrefab_N(m_cardListRoot, CardCategory.Magic) as UICardMagic_N;
            PB.SetData(cardData.ID);
            // Since C# 5, foreach gives each iteration its own cardData, so each closure selects
            // its own card.
            PB.m_clickAction = () => {
                OnClickCard(cardData);
            };
            
            // The marker is a child of its card, so toggling it highlights that card alone.
            GameObject iconDummy = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_CardSelected");
            iconDummy.transform.SetParent( PB.transform, false);

            m_cardList.Add(PB);

            m_cardSelectedList.Add(iconDummy);
        }

        m_inited = true;
	}

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);

        foreach (var card in m_cardList)
        {
            card.SetUI();
        }

        // Each show resets the selection to the first card instead of keeping the last pick.
        if (m_datas.Count > 0)
            m_selectData = m_datas[0];

        m_cardListScroll.verticalNormalizedPosition = 1f;

        UpdateSelect();

    }

    void OnClickCard(Card _selectData)
    {
        m_selectData = _selectData;

        UpdateSelect();

    }

    void UpdateSelect()
    {
        for (int i = 0; i < m_datas.Count; i++)
        {
            // Cards are compared by reference, so only the marker of the clicked row turns on.
            m_cardSelectedList[i].SetActive(m_datas[i] == m_selectData);
        }

        m_tacticInfo.SetData(m_selectData.ID);
    }


}

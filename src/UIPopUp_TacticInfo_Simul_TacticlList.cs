/*
 * Shows a scrollable list of card-type challenges from the challenge table and reports which one
 * the player picks. InitOnce must run before the other members. It stores the select and back
 * callbacks, filters the challenges, and builds the scroller from a card prefab whose
 * LayoutElement minWidth sets the cell width. Each cell shows the card given by its challenge's
 * ChallengeTypeValue, and a click maps that card tid back to the challenge. GetNext and GetPrev
 * step through the same filtered order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPopUp_TacticInfo_Simul_TacticlList : MonoBehaviour
{
    System.Action<TBL.ChallengeTable.Challenge> m_selectAction;
    System.Action m_backBtnAction;

	List<TBL.ChallengeTable.Challenge> m_tacticChallangeDatas = new List<TBL.ChallengeTable.Challenge>();
    SoulzScrollerController m_scroler;
    GameObject m_backBtnRoot;

    bool m_Inited;
    public void InitOnce(System.Action<TBL.ChallengeTable.Challenge> _selectAction, System.Action _backBtnAction)
    {
        if (m_Inited)
            return;

        m_selectAction = _selectAction;
        m_backBtnAction = _backBtnAction;
        m_tacticChallangeDatas = TBL.ChallengeTable.ChallengeManager.list.FindAll(x => x.ChallengeType == (int)eChallengeType.CHALLENGE_CARD);
		
		m_scroler = transform.Find("Contents").gameObject.AddComponent<SoulzScrollerController>();
		// The card built here only supplies the cell width and the object handed to the scroller,
		// and it is hidden afterwards.
		var _UICardMagic_N = SoulzFactory.Instance.CreateUICardPrefab_Nx2(transform, CardCategory.Magic) as UICardMagic_N;
		int cellWidth = (int)_UICardMagic_N.GetComponent<LayoutElement>().minWidth;
		m_scroler.Set(m_tacticChallangeDatas.Count, cellWidth, _UICardMagic_N.gameObject, SetCellView);
		_UICardMagic_N.gameObject.SetActive(false);

		m_backBtnRoot = transform.Find("Back_button").gameObject;
		transform.FindChild<UISoulzButton>("Back_button/btn_Area").onClick.AddListener(OnClickBackBtn);

        m_Inited = true;
    }

    public void SetActiveBackBtn(bool _active)
    { m_backBtnRoot.SetActive(_active); }

    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (_Go == null)
            return;

        // Cells whose index runs past the end of the list are hidden rather than filled.
        if (m_tacticChallangeDatas.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }

        _Go.SetActive(true);
        var _controller = _Go.GetComponent<UICardMagic_N>();
		_controller.SetData(m_tacticChallangeDatas[_dataIndex].ChallengeTypeValue); //CardTid
		_controller.m_clickData = OnClickCell;
    }

    void OnClickCell(int _tid, Net.CardData _cardData)
    {
        // If two challenges share a card tid, the first one is chosen; a tid with no match passes
        // null to the select callback.
        var selectTbl = m_tacticChallangeDatas.Find(x => x.ChallengeTypeValue == _tid);

        if (m_selectAction != null)
            m_selectAction(selectTbl);
    }

    void OnClickBackBtn()
    {
        if (m_backBtnAction != null)
            m_backBtnAction();
    }

    public void ShowUI()
    {
        BattleNetPacketManager.Instance.ClearPacketQueue();
        UIHudTextManager.Instance.ExplicitDestroy();
        UIManager.Instance.HideUI_N<UIBattleSkillGrid_A_New>();
        UIManager.Instance.HideUI_N<UIBattleSkillGrid_B_New>();
        this.gameObject.SetActive(true);
        m_scroler.RefreshActiveCellViews();
    }

    public void HideUI()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 다음 UITacticInfo_Simul<para/>
    /// NullCheck 하면서 사용해주세요
    /// </summary>
    public TBL.ChallengeTable.Challenge GetNext(TBL.ChallengeTable.Challenge _cur)
    {
        // If _cur is not in the list, FindIndex gives -1, so this returns the first challenge. The
        // last challenge returns null.
        var idx = m_tacticChallangeDatas.FindIndex(x => x.ID == _cur.ID);
        var _next = idx + 1;

        if (_next < m_tacticChallangeDatas.Count)
            return m_tacticChallangeDatas[_next];

        return null;
    }

    /// <summary>
    /// 이전 UITacticInfo_Simul<para/>
    /// NullCheck 하면서 사용해주세요
    /// </summary>
    public TBL.ChallengeTable.Challenge GetPrev(TBL.ChallengeTable.Challenge _cur)
    {
        // A missing _cur gives -2 here, so it returns null, just as the first entry does.
        var idx = m_tacticChallangeDatas.FindIndex(x => x.ID == _cur.ID);
        var _prev = idx - 1;

        if (_prev >= 0)
            return m_tacticChallangeDatas[_prev];

        return null;
    }
}

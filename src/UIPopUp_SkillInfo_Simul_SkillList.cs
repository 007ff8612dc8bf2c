/*
 * Skill challenge list shown inside the skill replay popup. InitOnce gathers every challenge whose
 * ChallengeType equals 3, pairs each with the skill named by its ChallengeTypeValue, and sorts the
 * pairs by skill class, then by skill id. SelectMenu filters that list by class and passes the
 * count to a scroller, which calls SetCellView to fill each cell. Cell clicks and the back button
 * are forwarded to the callbacks given to InitOnce, and GetNext and GetPrev walk the full sorted
 * list rather than the filtered one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using TBL;
using TBL.DataTable;
using TBL.ChallengeTable;
using Action = System.Action;

public class UIPopUp_SkillInfo_Simul_SkillList : MonoBehaviour
{
    private Action<Challenge> m_selectAction;
    private Action m_backBtnAction;

    List<SkillChallenge> m_skillChallangeDatas = new List<SkillChallenge>();
    eSkillClass m_selectSkillClass = eSkillClass.Honor;
    List<SkillChallenge> m_selectDatas = new List<SkillChallenge>();
    /// <summary>
    /// Pairs a challenge row with the skill row it refers to.
    /// </summary>
    struct SkillChallenge
    {
        public Challenge tblChall;
        public SkillAndItem tblSkill;
    }

    SoulzScrollerController m_scroler;
    Image m_colorBG;
    GameObject m_backBtnRoot;
    bool m_Inited;
    public void InitOnce(Action<Challenge> _selectAction, Action _backBtnAction)
    {
        if (m_Inited) return;

        m_selectAction = _selectAction;
        m_backBtnAction = _backBtnAction;

        m_skillChallangeDatas.Clear();

        // 스킬 챌린지 정보 수집
        var _challs = Container<ChallengeManager, Challenge, int>.list.FindAll( x => x.ChallengeType == 3);

        foreach(var _chall in _challs.Iter())
        {
            var _info = new SkillChallenge { tblChall = _chall, tblSkill = Container<SkillAndItemManager, SkillAndItem, int>.GetData(_chall.ChallengeTypeValue) };
            m_skillChallangeDatas.Add(_info);
        }

        // Example of the sort order: skills (class 2, id 10), (class 1, id 30) and (class 1, id
        // 20) end up as (1, 20), (1, 30), (2, 10). GetNext and GetPrev step through this order.
        m_skillChallangeDatas.Sort((SkillChallenge l, SkillChallenge r) =>
        {
            return l.tblSkill.SkillClass1 == r.tblSkill.SkillClass1 ? l.tblSkill.ID.CompareTo(r.tblSkill.ID) : l.tblSkill.SkillClass1.CompareTo(r.tblSkill.SkillClass1);
        });

        m_scroler = transform.Find("Contents").gameObject.AddComponent<SoulzScrollerController>();

        // A template cell is created and measured, using its LayoutElement minWidth as the
        // scroller's cell width. It is then handed to the scroller and hidden.
        GameObject cell = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICellViewSkillHelpList");
        cell.transform.SetParent(transform, false);
        UICellViewSkillHelpList uiCell = cell.AddComponent<UICellViewSkillHelpList>();
        int width = (int)cell.GetComponent<LayoutElement>().minWidth;
        m_scroler.Set(0, width, cell, SetCellView);
        cell.SetActive(false);

        #region Button Event
        transform.FindChild<UISoulzButton>("SkillCategory/Honor/btn_Area").onClick.AddListener(() =>
        {
            SelectMenu(eSkillClass.Honor);
        });
        transform.FindChild<UISoulzButton>("SkillCategory/Defense/btn_Area").onClick.AddListener(() =>
        {
            SelectMenu(eSkillClass.Defence);
        });
        transform.FindChild<UISoulzButton>("SkillCategory/Attack/btn_Area").onClick.AddListener(() =>
        {
            SelectMenu(eSkillClass.Attack);
        });
        transform.FindChild<UISoulzButton>("SkillCategory/Agility/btn_Area").onClick.AddListener(() =>
        {
            SelectMenu(eSkillClass.Agility);
        });
        transform.FindChild<UISoulzButton>("SkillCategory/Intelligence/btn_Area").onClick.AddListener(() =>
        {
            SelectMenu(eSkillClass.Intelligence);
        });
        transform.FindChild<UISoulzButton>("SkillCategory/Legend/btn_Area").onClick.AddListener(() =>
        {
            SelectMenu(eSkillClass.Legend);
        });
        m_colorBG = transform.FindChild<Image>("ColorBG");
        // This call must come after the scroller and the colour background are assigned, because
        // SelectMenu uses both.
        SelectMenu(m_selectSkillClass);

        m_backBtnRoot = transform.Find("Back_button").gameObject;
        transform.FindChild<UISoulzButton>("Back_button/btn_Area").onClick.AddListener(OnClickBackBtn);
        #endregion

        m_Inited = true;
    }

    public void SetActiveBackBtn(bool _active)
    {
        m_backBtnRoot.SetActive(_active);
    }

    public void SelectMenu(eSkillClass _skillClass)
    {
        m_selectSkillClass = _skillClass;

        // 선택된 스킬들만 가져옴
        m_selectDatas = m_skillChallangeDatas.FindAll(x => x.tblSkill.SkillClass1 == (int)m_selectSkillClass);
        m_scroler.SetCount(m_selectDatas.Count);

        m_colorBG.color = GameUtil.GetItemClassColor(m_selectSkillClass);
    }

    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (_Go == null) return;

        // Indexes past the filtered list hide the cell. For example, with 4 skills in the class,
        // the cells for index 4 and up are switched off.
        if (m_selectDatas.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }

        _Go.SetActive(true);
        var _uiCell = _Go.GetComponent<UICellViewSkillHelpList>();
        _uiCell.SetData(m_selectDatas[_dataIndex].tblSkill, OnClickCell);

    }

    void OnClickCell(SkillAndItem _data)
    {
        // The match is by reference to the skill row the cell was given. If nothing matches, Find
        // returns a default SkillChallenge whose tblChall is null, and that null is what the
        // callback receives.
        var _chall = m_selectDatas.Find(x => x.tblSkill == _data);

        if(m_selectAction != null)
        {
            m_selectAction.Invoke(_chall.tblChall);
        }
    }

    void OnClickBackBtn()
    {
        if(m_backBtnAction != null)
        {
            m_backBtnAction.Invoke();
        }
    }

    #region SHOW_HIDE
    public void ShowUI()
    {
        
        // Before the list appears, queued battle packets are dropped, HUD text is destroyed and
        // both battle skill grids are hidden.
        BattleNetPacketManager.Instance.ClearPacketQueue();
        
        UIHudTextManager.Instance.ExplicitDestroy();
        UIManager.Instance.HideUI_N<UIBattleSkillGrid_A_New>();
        UIManager.Instance.HideUI_N<UIBattleSkillGrid_B_New>();
        
        gameObject.SetActive(true);
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// 다음 순서의 스킬 챌린지
    /// </summary>
    /// <param name="_cur"></param>
    /// <returns></returns>
    public TBL.ChallengeTable.Challenge GetNext(TBL.ChallengeTable.Challenge _cur)
    {
        // If _cur isn't in the list, FindIndex gives -1 and the first entry is returned. For the
        // last entry, _nextIdx equals Count and null is returned.
        int _idx = m_skillChallangeDatas.FindIndex(x => x.tblChall.ID == _cur.ID);
        int _nextIdx = _idx + 1;

        if(_nextIdx < m_skillChallangeDatas.Count)
        {
            return m_skillChallangeDatas[_nextIdx].tblChall;
        }

        return null;
    }

    /// <summary>
    /// 이전 순서의 스킬 챌린지
    /// </summary>
    /// <param name="_cur"></param>
    /// <returns></returns>
    public TBL.ChallengeTable.Challenge GetPrev(TBL.ChallengeTable.Challenge _cur)
    {
        // A missing _cur gives -2 here and the first entry gives -1; both return null.
        int _idx = m_skillChallangeDatas.FindIndex(x => x.tblChall.ID == _cur.ID);
        int _prevIdx = _idx - 1;
        if (_prevIdx >= 0)
        {
            return m_skillChallangeDatas[_prevIdx].tblChall;
        }
        return null;
    }

}

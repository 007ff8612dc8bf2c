/*
 * Rank-by-grade screen. On the left is a menu of battle grades (table IDs above 1, highest first)
 * followed by one filler cell, and on the right is a list of players for the selected grade,
 * fetched from the server. Selecting a grade, from ShowUI or a menu click, sets m_selectedGrade.
 * UpdateMenuList then moves the menu and redraws it along with the empty-list text, and
 * GetRankList clears the players and requests new data, whose callback SetRankData resizes the
 * scroller. Both scrollers pull cell type, size and content through the callbacks registered in
 * InitOnce.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using System;
using System.Linq;

public class UIRankGrade : MonoBehaviour
{
    GameObject m_emptyRank;
    Text m_emptyRankText;

    bool m_inited;

    SoulzScrollerController m_scroler;

    List<TBL.MatchingTable.BattleGrade> m_mainMenuList = new List<TBL.MatchingTable.BattleGrade>();
    List<Net.RankData> m_rankList = new List<Net.RankData>();

    float m_paddingSize;
    float m_spancingSize;
    float m_mainMenuSize;

    int m_selectMainMenuIndex;

    int m_selectedGrade;

    SoulzScrollerController_Multi m_menuList;

    public void InitOnce()
    {
        if (m_inited) return;
        m_mainMenuList.Clear();

        // Grades with ID 1 or below never get a menu entry, and the sort puts the highest ID at
        // index 0; e.g. IDs 2 to 5 are listed as 5, 4, 3, 2.
        m_mainMenuList = TBL.Container<TBL.MatchingTable.BattleGradeManager, TBL.MatchingTable.BattleGrade, int>.list.FindAll(x => x.ID > 1);
        m_mainMenuList.Sort((l, r) => { return r.ID.CompareTo(l.ID); });

        /* 왼쪽 - */
        m_menuList = this.transform.Find("TabList").gameObject.AddComponent<SoulzScrollerController_Multi>();
        List<GameObject> prefabs = new List<GameObject>();
        List<float> cellsize = new List<float>();

        GameObject mainMenuPrefab = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_RankListTab_Main");
        mainMenuPrefab.transform.SetParent(this.transform, false);
        mainMenuPrefab.AddComponent<UICell_RankListTab_Main>();
        // The main cell's LayoutElement minHeight is the height of one grade entry, and it feeds
        // the filler-size arithmetic below.
        m_mainMenuSize = mainMenuPrefab.GetComponent<LayoutElement>().minHeight;
        prefabs.Add(mainMenuPrefab);
        cellsize.Add(mainMenuPrefab.GetComponent<LayoutElement>().minHeight);


        GameObject emptyDummyTab = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_EmptyDummyTab");
        emptyDummyTab.transform.SetParent(this.transform, false);

        var menuScroll = m_menuList.GetComponent<EnhancedScroller>();

        float tabSize;
        m_paddingSize = menuScroll.padding.top + menuScroll.padding.bottom;
        m_spancingSize = menuScroll.spacing;

        float h = m_menuList.GetRectTransform().rect.height;

        // The filler is the viewport height minus one grade entry, the padding and one spacing;
        // e.g. 600 - 80 - 20 - 10 gives 490.
        tabSize = h - m_mainMenuSize - m_paddingSize - m_spancingSize;

        prefabs.Add(emptyDummyTab);
        cellsize.Add(tabSize);

        // The extra index past the grade list is the filler cell, which uses prefab type 1.
        int count = m_mainMenuList.Count + 1;
        m_menuList.Set(count, cellsize, prefabs, GetPrefabType, SetCellView_Menu);
        m_menuList.m_getCellSize = GetPrefabSize;

        // The template object is hidden once it has been handed to the scroller.
        mainMenuPrefab.SetActive(false);

        /* 우측 - 계급별 유저 리스트 */
        m_scroler = this.transform.Find("Players/ScrollRect").gameObject.AddComponent<SoulzScrollerController>();
        var rank = SoulzFactory.Instance.CreateUICell_RankPlayer(this.transform);
        m_scroler.Set(0, (int)rank.GetRectTransform().rect.height, rank.gameObject, SetCellView_Rank);

        /* empty */
        m_emptyRank = this.transform.Find("EmptyRank").gameObject;
        m_emptyRankText = this.transform.FindChild<Text>("EmptyRank/NoOne_text");

        m_inited = true;
    }

    float GetPrefabSize(int _dataIndex)
    {
        // Returns the filler height only for the filler index, and only while the last grade is
        // selected; every other case returns 0. E.g. with 4 grades, index 4 gets the height only
        // when m_selectMainMenuIndex is 3.
        if (m_mainMenuList.Count <= _dataIndex && m_selectMainMenuIndex == m_mainMenuList.Count - 1)
        {  // 맨 아래가 보이는 경우.
            return m_menuList.GetRectTransform().rect.height - m_mainMenuSize - m_paddingSize - m_spancingSize;
        }

        return 0;
    }

    int GetPrefabType(int _dataIndex)
    {
        if (m_mainMenuList.Count <= _dataIndex)
        {
            return 1; //Dummy
        }
        else
        {
            return 0; //Main
        }
    }

    void SetCellView_Menu(GameObject _Go, int _dataIndex)
    {

        if (_Go == null) return;

        _Go.SetActive(true);

        // The filler cell carries no data and is only activated.
        if (m_mainMenuList.Count <= _dataIndex)
        {//Dummy
            return;
        }
        //Main
        var cell = _Go.GetComponent<UICell_RankListTab_Main>();

        var tbl = m_mainMenuList[_dataIndex];
        cell.SetData(tbl.ID);

        // Selection compares list positions, not grade IDs, so m_selectMainMenuIndex must be
        // updated before the cells are redrawn.
        cell.SetSelected(m_selectMainMenuIndex == _dataIndex);

        cell.m_OnClickEvent = OnClickMainMenu;
    }

    void OnClickMainMenu(int _ladder_grade)
    {
        m_selectedGrade = _ladder_grade;

        UpdateMenuList();

        GetRankList();
    }

    void UpdateMenuList()
    {
        int count = m_mainMenuList.Count;
        // FindIndex returns -1 when m_selectedGrade has no menu entry, and that value is passed on
        // to the jump and to the selection check.
        m_selectMainMenuIndex = m_mainMenuList.FindIndex(x => x.ID == m_selectedGrade);

        m_menuList.JumpToIndexForce(m_selectMainMenuIndex, 0.1f);

        // Redraws the visible cells so the highlight follows the new index.
        m_menuList.RefreshActiveCellViews();

        var tbl = TBL.Container<TBL.MatchingTable.BattleGradeManager, TBL.MatchingTable.BattleGrade, int>.GetData(m_selectedGrade);

        var GradeText = tbl.TextString;
        var text1 = TableUtil.GetString(GradeText);

        // The no-players message is worded with the grade's name here, before any rank data
        // arrives.
        m_emptyRankText.text = string.Format(TableUtil.GetString(1000013455), text1);
    }

    // -----

    public void ShowUI()
    {
        InitOnce();

        gameObject.SetActive(true);

        m_selectedGrade = SoulzData.mainData.t_user.ladder_grade;
        // Grades of 1 or lower have no menu entry, so the lowest listed grade is used instead;
        // after the descending sort, that is the last element.
        if (m_selectedGrade <= 1)
        {
            m_selectedGrade = m_mainMenuList.Last().ID;
        }

        UpdateMenuList();

        GetRankList();
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    void GetRankList()
    {
        m_rankList.Clear();
        // The player list is emptied while the request is pending, so players from the previous
        // grade are not shown under the new one.
        m_scroler.SetCount(0);

        Net.Instance.GetRankList(m_selectedGrade, SetRankData);
    }

    public void SetRankData(List<Net.RankData> _rankList)
    {
        m_rankList = _rankList;
        m_scroler.SetCount(m_rankList.Count);

        // An empty result shows the message that UpdateMenuList prepared.
        m_emptyRank.SetActive(m_rankList.Count <= 0);
    }

    void SetCellView_Rank(GameObject _Go, int _dataIndex)
    {
        if (_Go == null) return;
        if (m_rankList.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }
        _Go.SetActive(true);

        var cell = _Go.GetComponent<UICell_RankPlayer>();
        // Passing false selects per-grade mode: each row hides its battle-grade badge and its
        // movement arrows.
        cell.SetData(m_rankList[_dataIndex], false);
        cell.m_OnClick_Event = OnClick_Cell;
    }

    // -----

    void OnClick_Cell(UICell_RankPlayer _Cell)
    {
        // A shared input delay blocks repeated clicks; each popup that opens starts a new 0.5
        // second delay.
        if(InputDelayManager.Instance.HasDelay())
        {
            return;
        }
        if (_Cell.GetRankData() != null)
        {
            InputDelayManager.Instance.SetDelay(0.5f);
            UIPopUp_UserInfoNew.ShowUIHelper(_Cell.GetRankData().user_uid);
        }
    }

}

/*
 * Finds clans by name or shows recommended clans in a recycled scroll list. ShowUI sets up the
 * widgets once, then loads the recommended list, and the Search button asks the server for clans
 * matching the typed name. Both replies go through RefreshUI, which records the active tab,
 * updates the tab button and hands the list to SetCellView through the scroller's count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIClan_ClanSearch : UIClanPageBase
{
    private enum eSortTab
    {
        Search,
        Recommanded,
    }
    /// <summary>
    /// Set to Recommanded on each ShowUI, then to whichever tab last received a reply.
    /// </summary>
    eSortTab                            m_sortTab               = eSortTab.Recommanded;

    InputField                          m_input_Search          = null;
    SoulzScrollerController             m_scroler               = null;

    /// <summary>
    /// Only the Recommanded button is registered, so RefreshUI toggles just that one.
    /// </summary>
    Dictionary<eSortTab, UISoulzButton> m_sortTabBtnDic         = new Dictionary<eSortTab, UISoulzButton>();
    List<Net.ClanInfoData>              m_searchDatas           = new List<Net.ClanInfoData>();
    
    bool                                is_inited               = false;

    public UIClan_ClanSearch() { }

    public override void InitOnce()
    {
        if (is_inited == true)
            return;

        m_scroler = transform.Find("Content").gameObject.AddComponent<SoulzScrollerController>();
        UICell_ClanList prefab = SoulzFactory.Instance.CreateUICell_ClanList(transform);
        m_scroler.Set ( 0, (int)prefab.GetComponent<LayoutElement>().minHeight, prefab.gameObject, SetCellView );

        m_input_Search = transform.FindChild<InputField>("Search/InputField");
        m_input_Search.onValueChanged.AddListener(OnInput);

        m_sortTabBtnDic.Clear();

        UISoulzButton btn = null;
        btn = transform.FindChild<UISoulzButton>("Search/SearchBT/btn_Area");
        btn.onClick.AddListener(OnClick_Search);

        btn = transform.FindChild<UISoulzButton>("SortingTab/Recommanded/btn_Area");
        btn.onClick.AddListener(OnClick_Recommanded);
        m_sortTabBtnDic.Add(eSortTab.Recommanded, btn);

        is_inited = true;
    }

    private void OnInput(string _inputString)
    {
        // Leading and trailing spaces are trimmed before ChangeInputString, and the result is
        // written back into the field.
        string inputString = GameUtil.ChangeInputString(_inputString.Trim());

        m_input_Search.text = inputString;
    }

    void OnClick_Recommanded()
    {
        Net.Instance.ClanRecommend((List<Net.ClanInfoData> _result) =>
        {
            RefreshUI(eSortTab.Recommanded, _result);
        });
    }

    void OnClick_Search()
    {
        string searchName = m_input_Search.text;
        // Names of zero or one character send no request and leave the list as it is.
        if (searchName.Length > 1)
        {
            Net.Instance.ClanSearch(searchName, (List<Net.ClanInfoData> _result) =>
            {
                RefreshUI(eSortTab.Search, _result);
            });
        }
    }

    public override void ShowUI()
    {
        InitOnce();

        base.ShowUI();

        m_sortTab = eSortTab.Recommanded;

        OnClick_Recommanded();
    }

    void RefreshUI(eSortTab _sort_tab, List<Net.ClanInfoData> _result)
    {
        m_sortTab = _sort_tab;
        // ToList takes a snapshot of the pairs so ForEach can run over them; the Recommanded
        // button gets false while that tab is shown and true after a search.
        m_sortTabBtnDic.ToList().ForEach(kv =>
        {
            bool isActive = kv.Key != m_sortTab;
            kv.Value.SetLayoutActive(isActive);
        });

        m_searchDatas = _result;
        m_scroler.SetCount(m_searchDatas.Count);
    }

    public override void HideUI()
    {
        base.HideUI();
    }


    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (_Go == null)
            return;

        // Cells past the end of the result list are hidden.
        if (m_searchDatas.Count <= _dataIndex)
        {
            _Go.SetActive(false);
        }
        else
        {
            _Go.SetActive ( true );
            var script = _Go.GetComponent<UICell_ClanList>();
            script.SetData(m_searchDatas[_dataIndex]);
        }
    }
}

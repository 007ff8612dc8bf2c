/*
 * Lists table emoticon sets whose ActiveType is 1 in a scroller and lets the player pick one, then
 * either make it current or open its slot list popup. InitOnce builds the scroller from a hidden
 * template cell and fills the list once; ShowUI reorders it and scrolls to the current set.
 * m_selectTid is shared by the cell view callback, the buttons and both change paths, which run
 * the action set through SetChagetAction before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

using TBL.DataTable;

using System.Collections.Generic;
using ContainerEmotion = TBL.Container<TBL.DataTable.EmotionManager, TBL.DataTable.Emotion, int>;

// 심볼 관리
public class UISimbolHero : MonoBehaviour
{
    SoulzScrollerController m_scroler;
    List<Emotion> emotions = new List<Emotion>(); // 이모티콘 리스트 데이터

    bool isInited = false;
    public void InitOnce()
    {
        if (isInited)
            return;

        // The template cell supplies the scroller's cell width and prefab and is then hidden.
        UICellHeroSimbol cell = SoulzFactory.Instance.CreateUICellHeroSimbol(transform);
        m_scroler = transform.Find("HeroList/Grid").gameObject.AddComponent<SoulzScrollerController>();
        m_scroler.Set(0, cell.GetComponent<LayoutElement>().minWidth, cell.gameObject, SetCellView);
        cell.gameObject.SetActive(false);

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Close_button/btnArea").onClick.AddListener(HideUI);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "MenuGrid/Cancel/btnArea").onClick.AddListener(HideUI);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "MenuGrid/Change/btnArea").onClick.AddListener(OnClick_Change);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "MenuGrid/ViewList/btnArea").onClick.AddListener(OnClick_ViewList);

        emotions.Clear();
        foreach (TBL.DataTable.Emotion emotion in TBL.Container<TBL.DataTable.EmotionManager, TBL.DataTable.Emotion, int>.list)
        {
            if (emotion.ActiveType == 1)
            {
                emotions.Add(emotion);
            }
        }

        isInited = true;
    }

    private int m_selectTid = 0;
    /// <summary>
    /// Choosing the already current set only hides, as in the list popup.
    /// </summary>
    void OnClick_Change()
    {
        if (m_selectTid == SoulzData.mainData.t_user.select_emoticon)
        {
            HideUI();
        }
        else
        {

            Net.Instance.ChangeEmoticon(m_selectTid, () =>
            {
                if (m_changeAction != null)
                    m_changeAction();

                HideUI();
            });
        }
    }

    /// <summary>
    /// Returns the player's record when one exists, otherwise a new record carrying only the table
    /// id, so the list popup can show sets not yet owned.
    /// </summary>
    public static Net.Emoticon GetEmotionData(int tid)
    {
        Net.Emoticon emo = null;
        if (SoulzData.mainData.t_emoticon.ContainsKey(tid))
        {
            emo = SoulzData.mainData.t_emoticon[tid];
        }
        else
        {
            emo = new Net.Emoticon();
            emo.tid = ContainerEmotion.map[tid].ID;
        }

        return emo;
    }

    void OnClick_ViewList()
    {
        // Slot index 0 matches no slot, so no cell shows reward amounts; the callback acts only
        // when the popup reports a change.
        UIPopUp_SimbolHeroSelect_List.ShowUIHelper(GetEmotionData(m_selectTid), 0, 0, 0, (changed) => 
        {
            if (changed)
            {
                if (m_changeAction != null)
                    m_changeAction();

                HideUI();
            }
        });
    }


    void OnClick_Select(int _tid)
    {
        // A second tap on the selected cell opens its slot list.
        if (m_selectTid == _tid)
        {
            OnClick_ViewList();
            return;
        }


        m_selectTid = _tid;

        // Redraws visible cells so the disabled-layout highlight moves to the new selection.
        m_scroler.RefreshActiveCellViews();

        bool isGet = SoulzData.mainData.t_emoticon.ContainsKey(m_selectTid);
        transform.Find("MenuGrid/Change").gameObject.SetActive(isGet);
    }

    public void ShowUI(params object[] _params)             //! UI 보이기.
    {
        InitOnce();
        gameObject.SetActive(true);

        m_selectTid = SoulzData.mainData.t_user.select_emoticon;
        // Sorts descending by count*1000000 + ID: higher counts first, ties broken by higher ID.
        // Example: count 2 with ID 5 gives 2000005 and count 1 with ID 900 gives 1000900, so the
        // first sorts ahead.
        emotions.Sort((emot, emot2) => SoulzData.EmoticonCount(emot2.ID) * 1000000 + emot2.ID - (SoulzData.EmoticonCount(emot.ID) * 1000000 + emot.ID));

        m_scroler.SetCount(emotions.Count);
        int selectIndex = emotions.FindIndex(x => x.ID == m_selectTid);
        m_scroler.JumpToIndex(0, 0);
        m_scroler.JumpToIndex(selectIndex, 0.5f);

        bool isGet = SoulzData.mainData.t_emoticon.ContainsKey(m_selectTid);
        transform.Find("MenuGrid/Change").gameObject.SetActive(isGet);
    }

    System.Action m_changeAction = null;
    public void SetChagetAction(System.Action _action)
    {
        m_changeAction = _action;
    }

    void SetCellView(GameObject _Go, int _bundleIndex)          //! UI_obj 동적 할당 붙는 개념.
    {
        if (_Go == null)
            return;

        UICellHeroSimbol cell = _Go.GetComponent<UICellHeroSimbol>();
        _Go.SetActive(true);
        int tid = emotions[_bundleIndex].ID;

        cell.SetData(tid, OnClick_Select);
        // The selected set's cell gets the disable layout and every other cell the normal one.
        if (m_selectTid != tid)
            cell.m_button.SetLayoutNormal();
        else
            cell.m_button.SetLayoutDisable();
    }

    //! UI 숨기기.
    public void HideUI()                                        
    {
        gameObject.SetActive(false);
    }
}

/*
 * Manages a grid of ten mission cells split between two child containers, with previous and next
 * page buttons. InitOnce runs once: it creates the cells, wires the page buttons and stores the
 * callbacks. SetUI then shows or hides the page buttons and fills the cells in order from a
 * mission list. Clicks on cells that hold a mission go to the handler given to InitOnce. The
 * selected mission is kept in m_LastSelectedData, and SetUI and SetSelected compare it by
 * reference against each cell's data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIChallengePanelMissionGridList : MonoBehaviour
{
    public delegate void OnDoubleClick_Delegate(Mission _data);

    /// <summary>
    /// Set at the end of InitOnce so later calls return early and do not add a second listener to
    /// the page buttons.
    /// </summary>
    private bool m_Inited;
    private CanvasGroup m_GoPrevTab;
    private CanvasGroup m_GoNextTab;

    public Mission m_LastSelectedData;
    private Action m_OnClick_Tap_Prev;
    private Action m_OnClick_Tap_Next;
    private OnDoubleClick_Delegate m_OnClick_Handler;

    public List<UICellViewMission> m_GridList = new List<UICellViewMission>();

    public void InitOnce(Action _OnClick_Tap_Prev, Action _OnClick_Tap_Next, OnDoubleClick_Delegate _OnDoubleClick_Handler)
    {
        if (m_Inited)
            return;

        m_OnClick_Tap_Prev = _OnClick_Tap_Prev;
        m_OnClick_Tap_Next = _OnClick_Tap_Next;
        m_OnClick_Handler = _OnDoubleClick_Handler;

        // Reset
        {
            // The paths alternate between the Missions02 and Missions01 containers. The order of
            // m_GridList therefore follows the numeric suffix, not the container, and index i
            // becomes the cell's tab index.
            string[] path = new string[]{
                "Missions02/UICellViewMission 01",
                "Missions01/UICellViewMission 02",
                "Missions02/UICellViewMission 03",
                "Missions01/UICellViewMission 04",
                "Missions02/UICellViewMission 05",
                "Missions01/UICellViewMission 06",
                "Missions02/UICellViewMission 07",
                "Missions01/UICellViewMission 08",
                "Missions02/UICellViewMission 09",
                "Missions01/UICellViewMission 10"
            };

            // Clearing first keeps the list at exactly the ten cells created below.
            m_GridList.Clear();

            for(int i = 0; i < path.Length; ++i)
            {
                GameObject newObj = SoulzFactory.Instance.CreateUIcellObject(transform.Find(path[i]), "UICellViewMission");
                newObj.SetActive(true);

                UICellViewMission viewMission = newObj.AddComponent<UICellViewMission>();
                viewMission.InitOnce(i); // i = tab index
                m_GridList.Add(viewMission);
            }
        }
        // Insert All Object.
        {
            // Prev Tab
            m_GoPrevTab = transform.FindChild<CanvasGroup>("Missions01/GoBack/Selected");
            // The Selected overlay starts hidden. The pointer-down and pointer-up handlers show it
            // only while the button is held.
            m_GoPrevTab.gameObject.SetActive(false);
            UISoulzButton prevButton = transform.FindChild<UISoulzButton>("Missions01/GoBack/Button_root");
            prevButton.onClick.AddListener(OnClick_Prev);
            prevButton.m_onPointerDown_Handler = delegate ()
            {
                m_GoPrevTab.gameObject.SetActive(true);
            };
            prevButton.m_onPointerUp_Handler = delegate ()
            {
                m_GoPrevTab.gameObject.SetActive(false);
            };

            // Next Tab
            m_GoNextTab = transform.FindChild<CanvasGroup>("Missions02/Next/Selected");
            m_GoNextTab.gameObject.SetActive(false);
            UISoulzButton nextButton = transform.FindChild<UISoulzButton>("Missions02/Next/Button_root");
            nextButton.onClick.AddListener(OnClick_Next);
            nextButton.m_onPointerDown_Handler = delegate ()
            {
                m_GoNextTab.gameObject.SetActive(true);
            };
            nextButton.m_onPointerUp_Handler = delegate ()
            {
                m_GoNextTab.gameObject.SetActive(false);
            };
        }

        m_Inited = true;
    }

    public void SetUI(List<Mission> _data_list, bool hideFirst, bool hideLast)
    {
        gameObject.SetActive(true);

        // Tab Visible
        {
            // hideFirst and hideLast turn off the whole GoBack or Next node, so a hidden page
            // button cannot be clicked.
            SetVisiblePrevious(!hideFirst);
            SetVisibleNext(!hideLast);
        }

        // A null list returns only after the buttons are updated, so the cells keep whatever data
        // they showed before.
        if (_data_list == null)
            return;

        // Missions are taken in list order. Extra missions beyond ten are ignored, and when there
        // are fewer, the remaining cells are emptied. For example, with three missions, cells 0–2
        // are filled and cells 3–9 get null data with selection cleared.
        Queue<Mission> queue = new Queue<Mission>(_data_list);
        foreach (UICellViewMission cell in m_GridList)
        {
            if (queue.Count <= 0)
            {
                cell.SetSelect(false);
                cell.SetData(null, OnClick_Cell);
            }
            else
            {
                Mission data = queue.Dequeue();
                // This is a reference comparison, so the highlight only survives if the same
                // Mission instance is passed again.
                if (m_LastSelectedData == data)
                {
                    cell.SetSelect(true);
                }
                else
                {
                    cell.SetSelect(false);
                }
                cell.SetData(data, OnClick_Cell);
            }
        }
    }

    public void OnClick_Cell(UICellViewMission _selected_cell)
    {
        Mission data = _selected_cell.GetData();
        // Empty cells are ignored, so the handler is never invoked with null.
        if (data == null)
            return;

        if (m_OnClick_Handler != null)
        {
            m_OnClick_Handler(data);
        }
    }

    public void DeSelectAll()
    {
        m_LastSelectedData = null;
        
        // Clears the remembered selection as well, so the next SetUI does not highlight the old
        // mission again.
        m_GridList.ForEach(delegate (UICellViewMission it) { it.SetSelect(false); });
    }

    public void SetSelected(Mission _selected_cell)
    {
        // Stores the selection first so a later SetUI keeps highlighting it. Each cell is then
        // highlighted only if its data is this same instance.
        m_LastSelectedData = _selected_cell;
        foreach (UICellViewMission cell in m_GridList)
        {
            if (cell.GetData() == m_LastSelectedData)
            {
                cell.SetSelect(true);
            }
            else
            {
                cell.SetSelect(false);
            }
        }
    }

    private void OnClick_Prev()
    {
        if (m_OnClick_Tap_Prev != null)
        {
            m_OnClick_Tap_Prev();
        }
    }

    private void OnClick_Next()
    {
        if (m_OnClick_Tap_Next != null)
        {
            m_OnClick_Tap_Next();
        }
    }

    private void SetVisiblePrevious(bool visible)
    {
        transform.Find("Missions01/GoBack").gameObject.SetActive(visible);
    }

    private void SetVisibleNext(bool visible)
    {
        transform.Find("Missions02/Next").gameObject.SetActive(visible);
    }

    public Transform GetGrid(int _index)
    {
        // Any index equal to or larger than the number of cells returns null instead of throwing.
        if (_index < m_GridList.Count)
            return m_GridList[_index].transform;

        return null;
    }
}

/*
 * Guide-mission page: builds the list of guide-type quests once, then feeds it to a recycling
 * scroller. The scroller calls SetCellView for each visible cell. A cell click either jumps to a
 * lobby menu or claims the quest reward.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class UIEvent_GuideMission : UIEventPageBase {
    private bool is_inited = false;

    [SerializeField]
    private List<TBL.DataTable.Quest> m_tblGuideList = null;    

    private SoulzScrollerController m_scroler = null;

    public override void InitOnce() {
        if( is_inited == true ) {
            return;
        }
        
        // Filtered only here, inside InitOnce; every later ShowUI reuses this same list and count.
        m_tblGuideList = TBL.Container<TBL.DataTable.QuestManager, TBL.DataTable.Quest, int>.list.FindAll(it => it.QuestType == (int)(eQuestType.Guide));       
        
        var goCell_dummy = SoulzFactory.Instance.CreateUICell_GuideMission( transform );

        var srcll_rect = transform.FindChild<ScrollRect>( "Contents" );
        m_scroler = srcll_rect.gameObject.AddComponent<SoulzScrollerController>();
        // The dummy cell's LayoutElement.minWidth is passed as the cell size, so that prefab must
        // carry a LayoutElement.
        m_scroler.Set( 0, (int)goCell_dummy.GetComponent<LayoutElement>().minWidth, goCell_dummy.gameObject, SetCellView );

        is_inited = true;
    }

    public override void ShowUI() {
        InitOnce();

        base.ShowUI();
        
        m_scroler.SetCount(m_tblGuideList.Count);
    }

    public override void HideUI() {
        base.HideUI();
    }

    void SetCellView(GameObject _Go, int _dataIndex) {
        if (_Go == null) {
            return;
        }

        // Recycled objects whose index is past the end of the list are hidden rather than filled.
        if (m_tblGuideList.Count <= _dataIndex) {
            _Go.SetActive(false);
            return;
        }
        _Go.SetActive(true);
        var cell = _Go.GetComponent<UICell_GuideMission>();
        TBL.DataTable.Quest preData = null;
        int preDataIndex = _dataIndex-1;
        if (preDataIndex >= 0 && preDataIndex < m_tblGuideList.Count) {
            preData = m_tblGuideList[preDataIndex];
        }
        TBL.DataTable.Quest curData = m_tblGuideList[_dataIndex];
        // True for every entry except the final one in the list.
        bool is_lastData = (curData != m_tblGuideList.Last());
        cell.SetData(curData, is_lastData,OnClick_Cell);
    }


    void OnClick_Cell(UICell_GuideMission.eState _state, TBL.DataTable.Quest _data) {
        

        if ( _state == UICell_GuideMission.eState.Locked
          || _state == UICell_GuideMission.eState.Goto) {
            // Locked and Goto both jump to the lobby menu whose value is the quest's QuestShotCut.
            LobbyController.Instance.Shortcut((LobbyMenu)_data.QuestShotCut);

        } else if (_state == UICell_GuideMission.eState.Claim) {
            // The callback is empty, so the cell is not refreshed from here after the claim.
            Net.Instance.RewardQuestReq( _data.ID, () => {
              
            });
        } 

    }

}

/*
 * Shows the total ranking in a scroller, with each player's rank change measured against a backup
 * ranking. ShowUI clears the list and requests the current ranking, and it also requests the
 * backup when SoulzData has none cached. UpdateUI fills the scroller only after both have arrived,
 * in whichever order the callbacks come. Cells are then filled by SetCellView_Rank.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIRankTotral : MonoBehaviour
{
    //====================================
    SoulzScrollerController m_scroler;
    List<Net.RankData> m_rankList;    
    bool m_inited;

    //====================================
    public void InitOnce()
    {
        if (m_inited)
            return;

        m_scroler = this.transform.Find("Players/ScrollRect").gameObject.AddComponent<SoulzScrollerController>();

        UICell_RankPlayer Cell = SoulzFactory.Instance.CreateUICell_RankPlayer(this.transform);
        // The scroller starts with zero rows, and the row height is taken from the template cell's
        // rect.
        m_scroler.Set(0, (int)Cell.GetRectTransform().rect.height, Cell.gameObject, SetCellView_Rank);

        m_inited = true;
    }

    //====================================
    public void ShowUI()
    {
        InitOnce();

        // Active
        this.gameObject.SetActive(true);

        // 리스트
        if (SoulzData.m_RankTotalBackup == null)
        {
            Net.Instance.GetRankTotalBackup((Net.GetRankTotalBackupAck _data) =>
            {
                SoulzData.m_RankTotalBackup = _data;
                UpdateUI();
            });
        }
        // Clearing the list first keeps UpdateUI from showing the previous ranking while the new
        // request is pending.
        m_rankList = null;
        m_scroler.SetCount(0);
        Net.Instance.GetRankTotal((List<Net.RankData> _rankList) =>
        {
            m_rankList = _rankList;
            UpdateUI();
        });
    }

    //====================================
    public void HideUI()
    {
        this.gameObject.SetActive(false);
    }

    //====================================
    void UpdateUI()
    {
        // Both data sets are required, so a cached backup plus a freshly received list is enough
        // to fill the rows.
        if (SoulzData.m_RankTotalBackup != null && m_rankList != null)
        {
            m_scroler.SetCount(m_rankList.Count);
        }
    }

    void GetRankList()
    {
    }

    //====================================
    public void SetRankTotalData(List<Net.RankData> _rankList)
    {
        // Lets a caller supply the list directly; rows still appear only once a backup is cached.
        m_rankList = _rankList;
        UpdateUI();
    }

    //====================================
    void SetCellView_Rank(GameObject _Go, int _dataIndex)
    {
        if (null == _Go)
            return;

        if (m_rankList.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }
        _Go.SetActive(true);

        // updown
        int _updown = 0;
        Net.RankData RankData = m_rankList[_dataIndex];
        if (SoulzData.m_RankTotalBackup != null)
        {
            Net.GetRankTotalBackupData BackupData = SoulzData.m_RankTotalBackup.backup_list.Find(x => x.user_uid == RankData.user_uid);
            if (BackupData != null)
            {
                // This is backup rank minus current rank: a player ranked 10 in the backup and 7
                // now gets 3, and a player missing from the backup gets 0.
                _updown = BackupData.ranking - RankData.rank;
            }
        }

        // Data
        UICell_RankPlayer Cell = _Go.GetComponent<UICell_RankPlayer>();
        Cell.SetData(m_rankList[_dataIndex], true);
        Cell.SetUpDown(_updown);

        // Listener
        Cell.m_OnClick_Event = OnClick_Cell;
    }

    //====================================
    void    OnClick_Cell(UICell_RankPlayer _Cell)
    {
        // Clicks during an active input delay are ignored. Opening a profile sets a half-second
        // delay so repeat clicks are blocked.
        if (InputDelayManager.Instance.HasDelay())
            return;

        if (_Cell.GetRankData() != null)
        {
            InputDelayManager.Instance.SetDelay(0.5f);
            UIPopUp_UserInfoNew.ShowUIHelper(_Cell.GetRankData().user_uid);
        }
    }
}

/*
 * Tracks which game contents are unlocked by using FlowDefine table rows, where one content ID can
 * have several rows. ResetFromTable fills m_contentsDic. Init then records the rows already
 * unlocked, and UpdateNewUnlocked collects rows unlocked since into a pending set. The message
 * routine shows popups for pending rows and moves each one into the already-unlocked set. Lock
 * queries read FlowDefineManager.list directly rather than the grouped dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using Edelweiss.Coroutine;
using TBL;
using TBL.ClientTable;

public class ContentsManager : MonoBehaviour
{
    /// <summary>
    /// Null when SoulzMain.Instance is null.
    /// </summary>
    public static ContentsManager Instance { get { return SoulzMain.Instance != null ? SoulzMain.Instance.m_ContentsManager : null; } }

    /// <summary>
    /// Only IsLockedProcess honors this flag. The Challenge and Clan helpers call the out overload
    /// directly, so they still see real locks.
    /// </summary>
    [SerializeField]
    bool m_cheatIgnoreContentsLock = false;

    /// <summary>
    /// Content ID to its rows, in table order.
    /// </summary>
    Dictionary<int, List<FlowDefine>> m_contentsDic = new Dictionary<int, List<FlowDefine>>();
    /// <summary>
    /// Keyed by row ID. When two rows share an ID, the first one added is kept.
    /// </summary>
    Dictionary<int, FlowDefine> m_alreadyUnlockedContents = new Dictionary<int, FlowDefine>();
    /// <summary>
    /// Rows unlocked after Init whose popup has not been processed yet.
    /// </summary>
    Dictionary<int, FlowDefine> m_newUnlockedContents = new Dictionary<int, FlowDefine>();

    public void CheatToggleContentsLock() {
        m_cheatIgnoreContentsLock = !m_cheatIgnoreContentsLock;
    }
    public bool CheatIgnoreContentsLock() {
        return m_cheatIgnoreContentsLock;
    }

    /// <summary>
    /// Clears and regroups only the row lists. The unlocked sets keep their entries.
    /// </summary>
    public void ResetFromTable() {
        m_contentsDic.Clear();
        foreach (FlowDefine tbl in FlowDefineManager.list) {
            int contentID = tbl.ContentID;
            List<FlowDefine> list;
            if (m_contentsDic.TryGetValue(contentID, out list) == false) {
                list = new List<FlowDefine>();
                m_contentsDic.Add(contentID, list);
            }
            list.Add(tbl);
        }
    }

    /// <summary>
    /// Clears the already-unlocked set but not the pending set, and takes the current unlocked rows
    /// as the baseline.
    /// </summary>
    public void Init() {
        m_cheatIgnoreContentsLock = false;

        m_alreadyUnlockedContents.Clear();
        foreach (KeyValuePair<int, List<FlowDefine>> contentsPair in m_contentsDic) {
            List<FlowDefine> unlockedFlowList = new List<FlowDefine>();
            foreach (FlowDefine tblContent in contentsPair.Value) {
                if (IsLockedContents(tblContent)) { continue; }
                unlockedFlowList.Add(tblContent);
            }
            foreach (FlowDefine tblUnlocked in unlockedFlowList) {
                if (m_alreadyUnlockedContents.ContainsKey(tblUnlocked.ID) == false) {
                    m_alreadyUnlockedContents.Add(tblUnlocked.ID, tblUnlocked);
                }
            }
        }
        UpdateDebugInfo();
    }

    /// <summary>
    /// Adds only rows in neither set. Rows that become locked again are not removed.
    /// </summary>
    public void UpdateNewUnlocked() {
        foreach (KeyValuePair<int, List<FlowDefine>> contentsPair in m_contentsDic) {
            List<FlowDefine> unlockedFlowList = new List<FlowDefine>();
            foreach (FlowDefine tblContent in contentsPair.Value) {
                if (IsLockedContents(tblContent)) { continue; }
                unlockedFlowList.Add(tblContent);
            }
            
            foreach (FlowDefine tblUnlocked in unlockedFlowList) {
                if (m_alreadyUnlockedContents.ContainsKey(tblUnlocked.ID) == false &&
                    m_newUnlockedContents.ContainsKey(tblUnlocked.ID) == false) {
                    m_newUnlockedContents.Add(tblUnlocked.ID, tblUnlocked);
                }
            }
        }
        UpdateDebugInfo();
    }
    
    public bool IsLocked(eTitleMenuID _content_id) {
        return IsLockedProcess(_content_id, false);
    }

    public bool IsLocked(eTitleMenuID _content_id, bool _showLockedMessage ) {
        return IsLockedProcess(_content_id, _showLockedMessage);
    }

    bool IsLockedProcess(eTitleMenuID _content_id , bool _showLockedMessage)
    {
        if ( m_cheatIgnoreContentsLock ) {
            return false;
        }

        List<FlowDefine> flowList_All;
        List<FlowDefine> flowList_Unlocked;
        return IsLocked(_content_id, _showLockedMessage, out flowList_All, out flowList_Unlocked);
    }

    /// <summary>
    /// Content counts as locked only when every row is locked, and a content ID with no rows also
    /// returns true. The message is shown only when rows exist. It comes from the first row, and
    /// only if that row's LockedMessage is above 0. Both out lists are new copies, so callers may
    /// change them.
    /// </summary>
    bool IsLocked(eTitleMenuID _content_id, bool _showLockedMessage, out List<FlowDefine> _flowList_All, out List<FlowDefine> _flowList_Unlocked ) {
        List<FlowDefine> flowList = FlowDefineManager.list.FindAll(it => it.ContentID == (int)_content_id);
        _flowList_All = new List<FlowDefine>(flowList);
        _flowList_Unlocked = new List<FlowDefine>();
        bool isAllLocked = true;

        foreach (FlowDefine flow in flowList) {
            if (IsLockedContents(flow)) {
                continue;
            }
            isAllLocked = false;
            _flowList_Unlocked.Add(flow);
        }

        
        if ( _showLockedMessage ) {
            if ( isAllLocked && flowList.Count > 0 ) {
                int lockedMessageID = flowList.First().LockedMessage;
                if ( lockedMessageID > 0 ) {
                    UIManager.Instance.LogSystemMsg(lockedMessageID);
                }
            }
        }

        return isAllLocked;
    }

    /// <summary>
    /// Any failed check locks the row, and a check whose value is 0 or below is skipped.
    /// </summary>
    bool IsLockedContents(FlowDefine _tbl) {
        if (_tbl.RewardCompleteQuestID > 0 && SoulzData.IsCompleteQuestReward(_tbl.RewardCompleteQuestID) == false) {
            return true;
        }

        List<int> questIDList = new List<int>();
        {
            if (_tbl.CompletedQuestID > 0) { questIDList.Add(_tbl.CompletedQuestID); }
            // CompletedQuestIDAdd is a JSON array of extra quest IDs, and each one must be
            // complete as well.
            if (string.IsNullOrEmpty(_tbl.CompletedQuestIDAdd) == false) { questIDList.AddRange(SoulzJson.FromJson<List<int>>(_tbl.CompletedQuestIDAdd)); }
        }
        foreach (int questID in questIDList) {
            if (questID > 0 && SoulzData.hasQuestNotComplete(questID)) {
                return true;
            }
        }

        // Each ID in this list is a tutorial that must not be cleared yet, so clearing any one of
        // them locks the row.
        if (string.IsNullOrEmpty(_tbl.HasNot_TutorialID_List) == false) {
            List<int> hasNot_TutorialIDList = SoulzJson.FromJson<List<int>>(_tbl.HasNot_TutorialID_List);
            int findTutorialIndex = hasNot_TutorialIDList.FindIndex(it => TutorialManager.Instance.IsClearTutorial(it) == true);
            if ( hasNot_TutorialIDList.Count > 0  && findTutorialIndex >= 0 ) {
                return true;
            }
        }
        if (_tbl.HasTutorialID > 0 && TutorialManager.Instance.IsClearTutorial(_tbl.HasTutorialID) == false) {
            return true;
        }
        
        if (_tbl.SoulLV > 0 && SoulzData.mainData.t_user.user_grade < _tbl.SoulLV) {
            return true;
        }
        // BattleGrade and BattleGradeUnder bound ladder_grade from both sides. Example: with 3 and
        // 7, grade 2 locks, 5 passes, and 8 locks.
        if (_tbl.BattleGrade > 0 && SoulzData.mainData.t_user.ladder_grade < _tbl.BattleGrade) {
            return true;
        }
        if (_tbl.BattleGradeUnder > 0 && SoulzData.mainData.t_user.ladder_grade > _tbl.BattleGradeUnder) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns SubContentID_2 of the last unlocked Challenge row in table order, or 0 when none is
    /// unlocked.
    /// </summary>
    public int GetUnlockedSingleChallengeMax() {
        List<FlowDefine> flowList_All;
        List<FlowDefine> flowList_Unlocked;
        var isLocked = IsLocked(eTitleMenuID.Challenge, false, out flowList_All, out flowList_Unlocked);

        int maxChallengeID = 0;
        if ( flowList_Unlocked.Count > 0 ) {
            FlowDefine lastUnlockedflow = flowList_Unlocked.Last();
            maxChallengeID = lastUnlockedflow.SubContentID_2;
        }
        return maxChallengeID;
    }

    /// <summary>
    /// Returns the SoulLV of the first Clan row, whether it is locked or not, or 0 when the table
    /// has no Clan row.
    /// </summary>
    public int GetClanRequireUserGrade()
    {
        List<FlowDefine> flowList_All;
        List<FlowDefine> flowList_Unlocked;
        var isLocked = IsLocked(eTitleMenuID.Clan, false, out flowList_All, out flowList_Unlocked);

        if(flowList_All.Count > 0)
        {
            return flowList_All[0].SoulLV;
        }

        return 0;
    }

    /// <summary>
    /// Picks the first Challenge row whose SubContentID_1 to SubContentID_2 range holds
    /// _displayNum. When no row matches, the result is returned as constructed, and neither field
    /// is set here.
    /// </summary>
    public ContentsInfo_Challenge GetSingleChallengeInfo(int _displayNum) {
        ContentsInfo_Challenge retval = new ContentsInfo_Challenge();

        List<FlowDefine> flowList_All;
        List<FlowDefine> flowList_Unlocked;
        var isLocked = IsLocked(eTitleMenuID.Challenge, false, out flowList_All, out flowList_Unlocked);

        FlowDefine findFlow = flowList_All.Find(it => Util.IsBetween(_displayNum, it.SubContentID_1, it.SubContentID_2));
        if ( findFlow != null ) {
            // Compares by reference, because findFlow came from the same table list.
            int unlockedIndex = flowList_Unlocked.FindIndex(it => (object)it == (object)findFlow);
            if ( unlockedIndex >= 0 ) {
                retval.isLocked = false;
            } else {
                retval.isLocked = true;
            }
            retval.lockedMessage = TableUtil.GetString(findFlow.LockedMessage);
        }

        return retval;
    }

    

    SafeCoroutine m_coShowUnlockedContents_Routine;
    /// <summary>
    /// Stops any running pass before starting one, so two passes never move the same pending rows.
    /// </summary>
    public void ShowUnlockedContentsMessage(Action _onComplete) {
        Util.StopSafeCoroutine(this, m_coShowUnlockedContents_Routine);
        m_coShowUnlockedContents_Routine = Util.StartSafeCoroutine(this, coShowUnlockedContentsMessage_Routine(_onComplete));
    }

    /// <summary>
    /// Gives a caller the routine to run itself. It is not tracked in
    /// m_coShowUnlockedContents_Routine, so ShowUnlockedContentsMessage cannot stop it.
    /// </summary>
    public IEnumerator coShowUnlockedContentsMessage(Action _onComplete) {
        return coShowUnlockedContentsMessage_Routine(_onComplete);
    }
    
    IEnumerator coShowUnlockedContentsMessage_Routine(Action _onComplete) {
        UpdateNewUnlocked();
        HashSet<int> alreadyShowMessageID = new HashSet<int>();
        // Iterates over a copy, because rows are removed from m_newUnlockedContents inside the
        // loop, and changing a Dictionary while enumerating it throws.
        List<FlowDefine> tblUnlockedList = m_newUnlockedContents.Values.ToList();
        
        foreach (FlowDefine tblUnlocked in tblUnlockedList) {
            int openMessageID = tblUnlocked.OpenMessage;
            // Rows that share an OpenMessage show one popup. Every row is still moved to the
            // already-unlocked set, with or without a popup.
            if (openMessageID > 0 && alreadyShowMessageID.Contains(openMessageID) == false) {
                alreadyShowMessageID.Add(openMessageID);
                bool closedPopup = false;
                UIPopUp_ContentOpen.ShowUIHelper(tblUnlocked, () => { closedPopup = true; });
                // Waits frame by frame until the popup's close callback runs.
                while (closedPopup == false) {
                    yield return null;
                }
            }

            int key = tblUnlocked.ID;

            m_newUnlockedContents.Remove(key);
            if (m_alreadyUnlockedContents.ContainsKey(key) == false) {
                m_alreadyUnlockedContents.Add(key, tblUnlocked);
            }
        }


        if (TutorialManager.Instance.IsPlaying() == false &&
            SoulzData.new_special_items != null &&
            SoulzData.new_special_items.Count > 0) {
            bool completeApi = false;
            // Loads in-app shop info only when the in-app config is on and the shop is still null.
            // The flag is set on init failure or when the shop request answers, and the wait gives
            // up after 30 seconds.
            if (Net.Instance.InappConfig() && SoulzData.hiveData.iapShop == null) {
                float timeoutStart = Time.time;
                NewHiveManager.Instance.InitializeInapp((__initSuccess, __initResult) => {
                    if (__initSuccess == false) {
                        completeApi = true;
                    } else {
                        NewHiveManager.Instance.GetShopInfoInapp((__iapShopSuccess, __iapShopResult) => { completeApi = true; });
                    }
                });
                while (completeApi == false) {
                    if ((Time.time - timeoutStart) >= 30.0f) {
                        break;
                    }
                    yield return null;
                }
            }

            // With the in-app config on, the market popup needs shop info. If init failed or timed
            // out with the shop still null, the popup is skipped.
            bool showNew4Market = false;
            if (Net.Instance.InappConfig() && SoulzData.hiveData.iapShop != null) {
                showNew4Market = true;
            } else if( Net.Instance.InappConfig() == false ) {
                showNew4Market = true;
            } else {
                showNew4Market = false;
            }

            if ( showNew4Market ) {
                bool closedPopup = false;
                UIPopUp_New4Market.ShowUIHelper(() => { closedPopup = true; });
                while (closedPopup == false) {
                    yield return null;
                }
            }
        }

        // Runs only when the routine reaches its end, so a pass stopped by a restart never calls
        // its _onComplete.
        if (_onComplete != null) { _onComplete(); }
        UpdateDebugInfo();
    }
    

    void UpdateDebugInfo() {
    }
}

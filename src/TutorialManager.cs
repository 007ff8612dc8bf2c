using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using TBL;
using TBL.DataTable;
using TBL.ChallengeTable;
using TBL.TutorialTable;
using Edelweiss.Coroutine;
using Action = System.Action;

/// <summary>
//<자동 관리되는 튜토리얼 테이블 정보 클래스>

//1. static 형태가 아니므로, 씬의 하이어라키에서 관리한다.

//[Note 1]
//Instance 을 통해서만 사용 가능하다.
//Instance 으로 등록되지 않은 경우는 기능은 정상이나, 자동 관리되지 않으며, 개발용으로만 사용한다.
//자동 관리되지 않는다는 의미는, 어떤 값을 정하고 초기화하고 연동하고 한다는 메뉴얼을 일일이 정해줘야 한다는 것이다.
//성가신 일이므로, 정식 사용 상황에서는 Instance 으로 등록할 수 있는 곳에서만 사용한다.

//[Note 2]
//일반적인 C#이나, Script를 통한

//Instance생성 -> Init형태의 초기화 (테이블 사용할 튜토리얼 그룹 셋팅이라든지.. Action 핸들러 연결이라든지) -> 테이블 정보 Load -> 처리(순차적 or 조건에 따라 공유 사용 or 특정 데이터 매핑) -> 종료 -> destroy() 과정을 거친다.
//처리 과정에서 필요할 때만 Instance 을 사용할 수 있으며, 각 처리들이 어떤 트리거에 의해 발동되고 순차적 처리가 되는 것 까지 적용된다.
//Instance의 핵심은, 처리과정으로 넘어가서 자동화롭게 관리 되는 과정을 가진다는 점과 초기화 방식이 들어간다는 점에서 특징이다.

//[Note 3]
//Action 핸들러를 통해, 처리하여 Instance를 destory 하게 만드는 것이 중요하다.

//Update문에서 Action 핸들러를 생성하여 무한 파괴 생성이 되지 않도록 주의한다.

//</자동 관리되는 튜토리얼 테이블 정보 클래스>
/// </summary>
public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// 개인 테이블(전용 튜토리얼 버튼)에서 추가되는 숫자 오프셋.
    /// 그룹 아이디가 튜토리얼 id가 되는데, 이때 기존 그룹 id에 해당 오프셋이 추가되어
    /// 기존 튜토리얼 그룹은 인덱스에 해당하는 보상을 받을 경우 무시한다.
    /// 개인 튜토리얼 보상 그룹 아이디 그룹아이디 * 10 + 인덱스
    /// 90010 ~ 90990
    /// </summary>
    public const int SINGLE_TUTORIAL_ID_OFFSET = 90000;

    private bool m_Inited = false;
    private Dictionary<int, List<Tutorial>> m_TutDic = new Dictionary<int, List<Tutorial>>();

    [SerializeField]
    private List<Tutorial> m_TutorialList = new List<Tutorial>();
    [SerializeField]
    private int m_CurrClipIndex = 0;

    [SerializeField]
    private float m_AutoSkip_StartTime = 0;

    private OnTutorialAction_Delegate m_OnTutorialAction_Handler = null;

    /// <summary>
    /// 튜토리얼 플레이 여부
    /// </summary>
    private bool m_IsPlaying = false;
    /// <summary>
    /// 튜토리얼 완료 여부
    /// </summary>
    private bool m_IsTutorialEnd = false;
    private int m_CurrTutGroupID = 0;
    private float m_clickTooltipDelay = 0f;
    private bool m_alreadyPlayed_UIBattleVictoryNew = false;

    [SerializeField]
    private Net.CardData m_canTrainCard = null;
    [SerializeField]
    private Net.CardData m_canActivateCard = null;
    [SerializeField]
    private Net.CardData m_canLevelUpEquipmentCard = null;
    private SafeCoroutine m_waitLoadingUI = null;
    private SafeCoroutine m_waitSaveTutorialStep = null;

    public bool m_managedRefresh_Enable = true;

    private readonly Dictionary<int, eTutorialSaveFlag> m_basicChallengeSteps = new Dictionary<int, eTutorialSaveFlag>()
    {
        {1, eTutorialSaveFlag.INT_10101},
        {2, eTutorialSaveFlag.INT_10102},
        {3, eTutorialSaveFlag.INT_10103},
        {4, eTutorialSaveFlag.INT_10104},
        {5, eTutorialSaveFlag.INT_10105},
        {6, eTutorialSaveFlag.INT_10106},
    };
    private Dictionary<string, RectTransform> m_pickingTargetDic = new Dictionary<string, RectTransform>();

    public static TutorialManager Instance
    {
        get
        {
            if (SoulzMain.Instance == null)
                return null;
            return SoulzMain.Instance.m_TutorialManager;
        }
    }

    public void ResetFromTable()
    {
        m_TutDic.Clear();

        for (int i = 0; i < Container<TBL.TutorialTable.TutorialManager, Tutorial, int>.list.Count; i++)
        {
            var tbl = Container<TBL.TutorialTable.TutorialManager, Tutorial, int>.list[i];
            int tutorialGroupID = tbl.TutorialGroupID;

            List<Tutorial> cmp;
            if (m_TutDic.TryGetValue(tutorialGroupID, out cmp) == false)
            {
                cmp = new List<Tutorial>();
                m_TutDic.Add(tutorialGroupID, cmp);
            }
            cmp.Add(tbl);
        }

        bool outputTraceLog = false;

        foreach (var kv in m_TutDic)
        {
            if (kv.Value.Count <= 0)
                continue;
            var lastTbl = kv.Value.Last();

            if (lastTbl.SkipType != -1)
            {
                var debugStr = Util.Format("튜토리얼의 종료 클립을 찾을 수 없습니다, TableID:{0}, TutorialGroupID:{1}, SkipType:{2}", lastTbl.ID, lastTbl.TutorialGroupID, lastTbl.SkipType);
                outputTraceLog = true;
                continue;
            }

            var challengeId = lastTbl.TutorialGroupID - TutorialManager.SINGLE_TUTORIAL_ID_OFFSET;
            var challengeTbl = Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(challengeId);

            if (null != challengeTbl && challengeTbl.ChallengeType == 2)
            {
                var result = lastTbl.ShallowCopy();
                result.SkipType = 0;
                result.SkipTimer = 1;
                result.Tooltip_Type = 0;

                kv.Value.Insert(kv.Value.Count - 1, result);
            }
        }

        if (outputTraceLog)
        {
        }

        if (IsPlaying())
        {
            List<Tutorial> outputList;
            m_TutDic.TryGetValue(m_CurrTutGroupID, out outputList);

            m_TutorialList = outputList;
            PlayClip(GetCurrClipIndex());
        }

        // 테이블 테스트 데이터 출력
#if UNITY_EDITOR || AIR_SANDBOX || AIR_CBT
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(Util.ToColorString("TutorialStep debug", Color.green));
        foreach (var tbl in Container<TBL.TutorialTable.TutorialStepManager, TBL.TutorialTable.TutorialStep, int>.list)
        {
            var tutorialBitShiftValue = tbl.GetTutorialBitShiftValue();
            var cvtHexString = Util.Int64ToHexString(tutorialBitShiftValue);
            var cvtHexToInt64 = Util.HexStringToInt64(cvtHexString);

            var debugStr = Util.Format("ID:{0}, TutorialBitShiftID:{1}, TutorialBitShiftValue:{2}, Int64ToHexValue:{3}, HexToInt64:{4} ",
                tbl.ID, tbl.TutorialBitShiftID, tutorialBitShiftValue, cvtHexString, cvtHexToInt64);
            sb.AppendLine(Util.ToColorString(debugStr, Color.white));
        }
#endif
    }

    public void InitOnce()
    {
        if (m_Inited)
            return;

        ResetFromTable();

        m_Inited = true;
    }

    /// <summary>
    /// 튜토리얼 인스턴스 초기화 (튜토리얼 그룹, *Action 핸들러)
    /// </summary>
    /// <param name="_tut_group_id"></param>
    /// <param name="_OnTutorialAction_Handler"></param>
    /// <returns></returns>
    public bool Init(int _tut_group_id, int _flow_group, OnTutorialAction_Delegate _OnTutorialAction_Handler)
    {
        int selected_card_tid = -1;
        return Init_Process(_tut_group_id, _flow_group, selected_card_tid, _OnTutorialAction_Handler);
    }

    public bool Init(int _tut_group_id, OnTutorialAction_Delegate _OnTutorialAction_Handler)
    {
        int _flow_group = -1;
        int _selected_card_tid = -1;
        return Init_Process(_tut_group_id, _flow_group, _selected_card_tid, _OnTutorialAction_Handler);
    }

    private bool Init_Process(int _tut_group_id, int _flow_group, int _selected_card_tid, OnTutorialAction_Delegate _OnTutorialAction_Handler)
    {
        UILoadingPanel.HideUIHelper();

        InitOnce();

        m_OnTutorialAction_Handler = _OnTutorialAction_Handler;

        List<Tutorial> outputList;
        m_TutDic.TryGetValue(_tut_group_id, out outputList);

        if (null == outputList)
            return false;

        bool check = Util.IsBetween(_flow_group, (int)eTutTypeFlow.Apply_1, (int)eTutTypeFlow.Apply_2);
        if (check == false)
        {
            m_TutorialList = outputList;
        }
        else
        {
            if (_flow_group == (int)eTutTypeFlow.Apply_1)
            {
                m_TutorialList = outputList.FindAll(it => it.FlowGroup_1 >= 1);
            }
            else if(_flow_group == (int)eTutTypeFlow.Apply_2)
            {
                m_TutorialList = outputList.FindAll(it => it.FlowGroup_2 >= 1);
            }
        }
        m_CurrClipIndex = -1;
        m_IsPlaying = false;
        m_IsTutorialEnd = false;

        m_CurrTutGroupID = _tut_group_id;
        m_alreadyPlayed_UIBattleVictoryNew = false;
        Util.StopSafeCoroutine(this, m_waitLoadingUI);
        m_waitLoadingUI = null;
        Util.StopSafeCoroutine(this, m_waitSaveTutorialStep);
        m_waitSaveTutorialStep = null;
        m_managedRefresh_Enable = true;

        var required_ui_for_tutorial = new List<System.Type>();
        if (_tut_group_id == (int)eTutorialGroup.Group_1601)
            required_ui_for_tutorial.Add(typeof(UIDeckEditorN));

        for (int ui_idx = 0; ui_idx < required_ui_for_tutorial.Count; ui_idx++)
        {
            var uiType = required_ui_for_tutorial[ui_idx];

            UIManager.Instance.ShowLoadingPanelPrefab();
            Util.StartSafeCoroutine(this, AssetBundleManager.Instance.coLoadAsync<GameObject>(AssetBundleType.ui, uiType.ToString(),
            (float __progress) => {
                return;

            }, (UnityEngine.Object __loded_asset) => {
                var ins = UIManager.Instance.CreateUI(uiType) as UIBase;
                if (ins != null)
                {
                    ins.InitOnce();
                }

                UIManager.Instance.HideLoadingPanelPrefab();
            }));
        }

        if (_tut_group_id == (int)eTutorialGroup.Group_5001 && m_canTrainCard != null)
        {
            var cardTable = Container<CardManager, Card, int>.GetData(m_canTrainCard.tid);
            if (cardTable != null)
            {
                bool jumpUiLobby = false;
                bool jumpCell = false;

                var union = cardTable.GetUnionType();
                foreach (var tut in m_TutorialList)
                {
                    if (jumpUiLobby == false
                        && SoulzUnityExtention.ContainsIgnoreCaseEx(tut.TouchCommand_Value_0, "UIPopup_HeroList_Tap_"))
                    {
                        tut.TouchCommand_Value_0 = "UIPopup_HeroList_Tap_" + union.ToString();
                        if (!string.IsNullOrEmpty(TableLocalize.Text_Tooltip(tut)))
                        {
                            TableLocalize.SetTooltip(tut, Util.Format(TableLocalize.Text_Tooltip(tut), TableUtil.GetUnionText(union)));
                        }
                        jumpUiLobby = true;
                    }

                    if (jumpCell == false
                        && Util.EqualIgnoreCase(tut.TouchCommand_Value_0, "UIPopup_HeroList_Train_Cell"))
                    {
                        tut.TouchCommand_Value_1 = m_canTrainCard.tid.ToString();
                        if (!string.IsNullOrEmpty(TableLocalize.Text_Tooltip(tut)))
                        {
                            TableLocalize.SetTooltip(tut, Util.Format(TableLocalize.Text_Tooltip(tut), TableLocalize.Text_Name(cardTable)));
                        }
                        jumpCell = true;
                    }

                    if (jumpUiLobby && jumpCell)
                        break;
                }
            }
        }
        else if (_tut_group_id == (int)eTutorialGroup.Group_1701 && m_canActivateCard != null)
        {
            var cardTable = Container<CardManager, Card, int>.GetData(m_canActivateCard.tid);
            if (cardTable != null)
            {
                bool jumpUiLobby = false;
                bool jumpCell = false;

                var union = cardTable.GetUnionType();
                var unionHero = cardTable.GetUnionType();
                var heroName = TableLocalize.Text_Name(cardTable);

                foreach (var tut in m_TutorialList)
                {
                    if (jumpUiLobby == false
                        && SoulzUnityExtention.ContainsIgnoreCaseEx(tut.TouchCommand_Value_0, "UIPopup_HeroList_Tap_"))
                    {
                        tut.TouchCommand_Value_0 = "UIPopup_HeroList_Tap_" + union.ToString();
                        jumpUiLobby = true;
                    }

                    if (jumpCell == false
                        && Util.EqualIgnoreCase(tut.TouchCommand_Value_0, "UIPopup_HeroList_Collection_Cell"))
                    {
                        tut.TouchCommand_Value_1 = m_canActivateCard.tid.ToString();
                        jumpCell = true;
                    }

                    if (!string.IsNullOrEmpty(TableLocalize.Text_Tooltip(tut)))
                    {
                        TableLocalize.SetTooltip(tut, TableLocalize.Text_Tooltip(tut).Replace("{0}", TableUtil.GetUnionText(unionHero)));
                        TableLocalize.SetTooltip(tut, TableLocalize.Text_Tooltip(tut).Replace("{1}", heroName));
                    }
                }
            }
        }
        else if (_tut_group_id == (int)eTutorialGroup.Group_2601 && _selected_card_tid > 0)
        {
            var cardTable = Container<CardManager, Card, int>.GetData(_selected_card_tid);
            if (cardTable != null)
            {
                foreach (var tut in m_TutorialList)
                {
                    if (!string.IsNullOrEmpty(TableLocalize.Text_Tooltip(tut)))
                    {
                        TableLocalize.SetTooltip(tut, TableLocalize.Text_Tooltip(tut).Replace("{0}", TableLocalize.Text_Name(cardTable)));
                    }
                }
            }
        }
        else if (_tut_group_id == (int)eTutorialGroup.Group_2701)
        {
            if(m_canLevelUpEquipmentCard == null && Application.isEditor)
                m_canLevelUpEquipmentCard = SoulzData.CanLevelUpEquipmentCard();

            if (m_canLevelUpEquipmentCard != null)
            {
                var cardTable = Container<CardManager, Card, int>.GetData(m_canLevelUpEquipmentCard.tid);
                if (cardTable != null)
                {
                    foreach (var tut in m_TutorialList)
                    {
                        if (!string.IsNullOrEmpty(TableLocalize.Text_Tooltip(tut)))
                        {
                            TableLocalize.SetTooltip(tut, TableLocalize.Text_Tooltip(tut).Replace("{0}", TableLocalize.Text_Name(cardTable)));
                        }

                        if (Util.EqualIgnoreCase(tut.ScriptCommand, eTutorialScriptCommand.HeroListRelocation.ToString()))
                        {
                            var jsonObj = new Dictionary<string,object>();
                            jsonObj.Add("card_tid", m_canLevelUpEquipmentCard.tid);            // int
                            jsonObj.Add("array_index", 1);    // int
                            tut.ScriptCommand_Value = SoulzJson.ToJson(jsonObj);
                        }
                        else if (Util.EqualIgnoreCase(tut.TouchCommand_Value_0, eTutBtnID_Arg0.UIPopup_HeroList_Collection_Cell.ToString()))
                        {
                            tut.TouchCommand_Value_1 = m_canLevelUpEquipmentCard.tid.ToString();
                        }
                    }
                }
            }
        }
        return true;
    }

    public void Clear()
    {
        m_CurrClipIndex = -1;
        Stop();
        m_IsTutorialEnd = false;
        m_AutoSkip_StartTime = 0;
    }

    public Dictionary<int, List<Tutorial>> GetTutorialDic()
    {
        return m_TutDic;
    }

    /// <summary>
    /// 튜토리얼 진행 완료 처리
    /// </summary>
    /// <param name="_tutorial_id"></param>
    /// <param name="_tbl"></param>
    public void SetClearTutorial(int _tutorial_id, Tutorial _tbl)
    {
        string attrName = Util.Format("INT_{0}", _tutorial_id);
        object result = Util.StringToEnum<eTutorialSaveFlag>(attrName);

        // 튜토리얼 ID 찾지 못함, 적용 실패
        if (result == null)
            return;

        // 튜토리얼 진행 상태 Get
        eTutorialSaveFlag beforeSaveFlag = (eTutorialSaveFlag)Util.HexStringToInt64(SoulzData.mainData.t_user.tutorial_step);
        var spentTutorialFlags = beforeSaveFlag;

        // 튜토리얼 스탭 변경, 튜토리얼 진행 상태 Set
        eTutorialSaveFlag newTutorialSaveFlag = (eTutorialSaveFlag)result;
        spentTutorialFlags |= newTutorialSaveFlag;

        if (beforeSaveFlag.HasBitFlag(newTutorialSaveFlag) == false)
        {
            if (_tutorial_id == (int)eTutorialGroup.Group_9001)
            {
                // hive tracking 매핑
                // 첫 튜토리얼 완료(완전히 끝이나는 시점, 매치까지) 시 동작
                NewHiveManager.Instance.Tracking("TutorialComplete");
            }

            // user 생성에 관여함으로, 빠르게 유저생성 처리해야하는 놈들은 튜토리얼 패킷 보내지않고 서버에서 튜토리얼 끝냄 처리
            // 근데 이거 그냥 소스상 하드코딩해뒀어요 ㅠㅠ
            var lst = new List<string>() {"RewardQuestReq", "BuyShopItem", "ReqTrainStart"};

            int index = lst.FindIndex(_ => Util.EqualIgnoreCase(_, _tbl.WebEventName));
            if (index >= 0)
            {
                SoulzData.mainData.t_user.tutorial_step = Util.Int64ToHexString((Int64)spentTutorialFlags);
            }
            else
            {
                Net.Instance.SaveTutorialStep((Int64)spentTutorialFlags, null);
            }
        }
    }

    private void SetClearTutorial(eTutorialSaveFlag _add_save_flag, Action<bool> _callback)
    {
        eTutorialSaveFlag beforeSaveFlag = (eTutorialSaveFlag)Util.HexStringToInt64(SoulzData.mainData.t_user.tutorial_step);

        var spentTutorialFlags = beforeSaveFlag;
        spentTutorialFlags |= _add_save_flag;

        if (beforeSaveFlag.HasBitFlag(_add_save_flag) == false)
        {
            Net.Instance.SaveTutorialStep((Int64)spentTutorialFlags, _callback);
        }
        else
        {
            if (_callback != null)
                _callback(true);
        }
    }

    public void SaveTutorialStep_IntroStage(Action<bool> _callback)
    {
        SetClearTutorial(eTutorialSaveFlag.INT_2301, _callback);
    }

    public void SaveTutorialStep_BattleChallenge(int _displayNum, Action<bool> _callback)
    {
        if (m_basicChallengeSteps.ContainsKey(_displayNum))
        {
            SetClearTutorial(m_basicChallengeSteps[_displayNum], _callback);
        }
        else
        {
            if (_callback != null)
                _callback(true);
        }
    }

    public bool IsClearTutorial(int _tutorial_id)
    {
        string attrName = string.Format("INT_{0}", _tutorial_id);
        object result = Util.StringToEnum<eTutorialSaveFlag>(attrName);

        // 튜토리얼 ID 찾지 못함, 적용 실패
        if (result == null)
            return false;

        return IsClearTutorial((eTutorialSaveFlag)result);
    }

    public bool IsClearTutorial(eTutorialSaveFlag _tutorial_id)
    {
        // 튜토리얼 진행 상태 Get
        Int64 beforeSaveValue = Util.HexStringToInt64(SoulzData.mainData.t_user.tutorial_step);

        eTutorialSaveFlag checkTutorialStep = (eTutorialSaveFlag)beforeSaveValue;
        var ret = checkTutorialStep.HasBitFlag(_tutorial_id);
        return ret;
    }

    public bool IsClearTutorial_IntroStage()
    {
        return IsClearTutorial(eTutorialSaveFlag.INT_2301);
    }

    public bool IsClearTutorial_BattleChallenge(int _displayNum)
    {
        return m_basicChallengeSteps.ContainsKey(_displayNum) && IsClearTutorial(m_basicChallengeSteps[_displayNum]);
    }

    public bool IsClearTutorial_BattleChallengeAll()
    {
        var result = true;
        for (int i = 1; i <= 4; i++)
        {
            if (IsClearTutorial_BattleChallenge(i) == false)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    public bool IsClearTutorial_FirstDeckSelect()
    {
        var result = IsClearTutorial(eTutorialSaveFlag.INT_1) || IsClearTutorial(eTutorialSaveFlag.INT_2) || IsClearTutorial(eTutorialSaveFlag.INT_3);
        return result;
    }

    public bool IsClearTutorial_FirstBattle()
    {
        return IsClearTutorial(eTutorialSaveFlag.INT_9001);
    }

    public bool IsClearTutorial_Arena()
    {
        return IsClearTutorial(eTutorialSaveFlag.INT_2001);
    }

    public bool IsClearTutorial_NickName()
    {
        return IsClearTutorial(eTutorialSaveFlag.INT_1001);
    }

    public bool IsClearTutorial_GuideMission()
    {
        return IsClearTutorial(eTutorialSaveFlag.INT_2201);
    }

    // 레볼루션 싱글 모드 도전 테이블 1-2
    // ChallengeTable에서 SingleModeType, ChallengeType에서 획득하여 비교한다.
    public bool IsClearTutorial_SingleModeChallenge()
    {
	    return IsClearTutorial(eTutorialSaveFlag.INT_1102);
    }

    public int GetPlayFirstChallengeTid()
    {
        // 레볼루션 싱글 모드 도전 테이블 1-2
        // ChallengeTable에서 SingleModeType, ChallengeType에서 획득하여 리턴한다.
	    var cmp = Container<ChallengeManager, Challenge, int>.list.FindAll( it => it.ModeTypeToEnum() == eSingleModeType.Challenge && it.ChallengeTypeToEnum() == eChallengeType.ReplayFromFile);

	    int output = -1;
	    if (cmp.Count > 0)
		    output = cmp.First().ID;

	    return output;
    }

    public bool IsPlayFirstChallengeTid(int _challenge_tid)
    {
        // 레볼루션 싱글 모드 도전 테이블 1-2
        // ChallengeTable에서 SingleModeType, ChallengeType에서 획득하여 비교한다.
	    return GetPlayFirstChallengeTid() == _challenge_tid;
    }

    public void PlayClip(int _clip_index)
    {
        if (m_IsTutorialEnd)
            return;

        if (m_TutorialList == null)
            return;

        if (m_TutorialList.Count <= _clip_index)
            return;

        if (_clip_index < 0)
            return;

        m_IsPlaying = true;
        m_CurrClipIndex = _clip_index;

        m_AutoSkip_StartTime = Time.time;

        var currentClip = m_TutorialList[m_CurrClipIndex];

        bool parseOk = !string.IsNullOrEmpty(currentClip.ScriptCommand);
        if (parseOk && Util.StringToEnum<eTutorialScriptCommand>(currentClip.ScriptCommand) != null)
        {
            var scriptCommand = (eTutorialScriptCommand)Util.StringToEnum<eTutorialScriptCommand>(currentClip.ScriptCommand);
            switch (scriptCommand)
            {
                case eTutorialScriptCommand.UITutorialMulligan:
                    UITutorialMulligan.ShowUIHelper(BattleNet.Instance.GetChallengeTid(), () => { });
                    break;

                case eTutorialScriptCommand.UIBattleVictory:
                    int victoryType = -1;

                    if (Util.EqualIgnoreCase(currentClip.ScriptCommand_Value, "ALL_DEAD"))
                    {
                        victoryType = 1;
                    }
                    else if (Util.EqualIgnoreCase(currentClip.ScriptCommand_Value, "OCCUPATION"))
                    {
                        victoryType = 2;
                    }
                    else if (Util.EqualIgnoreCase(currentClip.ScriptCommand_Value, "WIN_POINT"))
                    {
                        victoryType = 3;
                        m_alreadyPlayed_UIBattleVictoryNew = true;
                    }

                    UIBattleVictoryNew.ShowUIHelper(victoryType, false, 0, 0, 0, 0, 0, () =>
                    {
                        PlayNextClip();
                    }
                    );
                    break;

                case eTutorialScriptCommand.PlayBattleWinEffect:
                    if (BoardManager.Instance != null)
                        BoardManager.Instance.PlayWinEffect(true);
                    break;

                case eTutorialScriptCommand.InitBattleCameraTransform:

                    Camera worldCamera = SoulzMain.Instance.GetWorldCamera();

                    if (BattlenetController.Instance != null && BattlenetController.Instance.GetWorldManager() != null && worldCamera != null)
                    {
                        worldCamera.GetComponent<Animation>().Stop();
                        worldCamera.transform.localPosition = Vector3.zero;
                        worldCamera.transform.localRotation = Quaternion.identity;
                    }
                    break;

                case eTutorialScriptCommand.ShowBattleHud:

                    UIManager.Instance.GetUI_N<UIBattleHudNew>().m_show = true;
                    UIBattleHudNew.ShowUIHelper();
                    break;

                case eTutorialScriptCommand.ShowUI:
                    if (string.IsNullOrEmpty(currentClip.ScriptCommand_Value))
                    {
                    }
                    else if (Util.EqualIgnoreCase(currentClip.ScriptCommand_Value, "UIPopUp_AskPanel_Nick"))
                    {
                        UIPopUp_AskPanel_Nick.ShowUIHelper_With_Tutorial(null);
                    }
                    break;

                case eTutorialScriptCommand.ManagedRefresh:
                    UIManager.Instance.ManagedRefresh();
                    break;

                case eTutorialScriptCommand.UILobbyBottomPanel_RegularQuest_Expand:

                    break;

                case eTutorialScriptCommand.HeroListChangeTab:

                    Util.StopSafeCoroutine(this, m_waitLoadingUI);
                    m_waitLoadingUI = Util.StartSafeCoroutine(this, UIManager.Instance.coWaitActiveUI<UIPopUp_HeroList>(() =>
                                {
                        if (string.IsNullOrEmpty(currentClip.ScriptCommand_Value))
                        {
                        }
                        else if (Util.EqualIgnoreCase(currentClip.ScriptCommand_Value, "all"))
                        {
                            var uiPop_HeroList = UIManager.Instance.GetUI_N<UIPopUp_HeroList>();
                            if (uiPop_HeroList != null)
                            {
                                uiPop_HeroList.ChangeUnionTab(eUnion.All);
                            }
                        }
                        else
                        {
                            var jsonDictionary = SoulzJson.FromJson<Dictionary<string, object>>(currentClip.ScriptCommand_Value);
                            var card_tid_obj = (object)0;
                            jsonDictionary.TryGetValue("card_tid", out card_tid_obj);
                
                            var tid = Util.ConvertToInt32(card_tid_obj);

                            var cardTable = Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(tid);
                            var uiPop_HeroList = UIManager.Instance.GetUI_N<UIPopUp_HeroList>();
                            if (cardTable != null && uiPop_HeroList != null)
                            {
                                uiPop_HeroList.ChangeUnionTab(cardTable.GetUnionType());
                            }
                        }
                        PlayNextClip();
                    }));
                    break;

                case eTutorialScriptCommand.HeroListRelocation:

                    try
                    {
                        var jsonDictionary = SoulzJson.FromJson<Dictionary<string, object>>(currentClip.ScriptCommand_Value);          
                        var card_tid_obj = (object)0;
                        jsonDictionary.TryGetValue("card_tid", out card_tid_obj);

                        var card_tid = Util.ConvertToInt32(card_tid_obj);

                        var array_index_obj = (object)0;
                        jsonDictionary.TryGetValue("array_index", out array_index_obj);
                        var array_index = Util.ConvertToInt32(array_index_obj);

                        var uiPop_HeroList = UIManager.Instance.GetUI_N<UIPopUp_HeroList>();
                        if ( uiPop_HeroList != null)
                        {
                            uiPop_HeroList.RelocationHeroList(card_tid, array_index);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    break;

                case eTutorialScriptCommand.Relocation_ItemSelect:

                    try
                    {
                        var jsonDictionary = SoulzJson.FromJson<Dictionary<string, object>>(currentClip.ScriptCommand_Value);
                        var tid_obj = (object)0;
                        jsonDictionary.TryGetValue("item_tid", out tid_obj);

                        var tid = Util.ConvertToInt32(tid_obj);

                        var array_index_obj = (object)0;
                        jsonDictionary.TryGetValue("array_index", out array_index_obj);
                        var array_index = Util.ConvertToInt32(array_index_obj);

                        var uiPopup_ItemSelect = UIManager.Instance.GetUI_N<UIPopUp_ItemSelect>();
                        if (uiPopup_ItemSelect != null)
                        {
                            uiPopup_ItemSelect.RelocationItemList(tid, array_index);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    break;

                case eTutorialScriptCommand.ManagedRefresh_Enable:
                    m_managedRefresh_Enable = true;
                    break;

                case eTutorialScriptCommand.WaitSaveTutorialStep:
                    Util.StopSafeCoroutine(this, m_waitSaveTutorialStep);
                    m_waitSaveTutorialStep = null;

                    if (currentClip.TutorialSave <= 0)
                    {
                        PlayNextClip();
                    }
                    else
                    {
                        var waitSaveTutorialGroupID = currentClip.TutorialGroupID;
                        m_waitSaveTutorialStep = Util.StartSafeCoroutine(this, coWaitSaveTutorialStep(waitSaveTutorialGroupID, () =>
                        {
                            PlayNextClip();
                        }));
                    }
                    break;

                case eTutorialScriptCommand.BattlenetController_DeSelect:
                    if (BattlenetController.Instance != null)
                        BattlenetController.Instance.DeSelect();
                    break;

                default:
                    break;
            }
        }

        if (currentClip.TutorialSave >= 1)
        {
            SetClearTutorial(currentClip.TutorialGroupID, currentClip);
        }

        if (currentClip.SkipType == -1)
        {
            m_IsTutorialEnd = true;
            m_IsPlaying = false;
        }

        if (m_OnTutorialAction_Handler != null)
        {
            m_OnTutorialAction_Handler(currentClip, m_CurrClipIndex, m_IsTutorialEnd);
        }
    }

    private IEnumerator coWaitSaveTutorialStep(int _tutorial_id, Action _callback)
    {
        float waitTime = 0.0f;

        while (true)
        {
            if (IsClearTutorial(_tutorial_id))
            {
                yield return new WaitForEndOfFrame();
                break;
            }
            else
            {
                yield return null;
                waitTime += Time.deltaTime;
                if (waitTime > 60.0f)
                {
                    break;
                }
            }
        }

        if (_callback != null)
            _callback();
    }

    public void PlayNextClip()
    {
        PlayClip(m_CurrClipIndex + 1);
    }

    public void PlayPrevClip()
    {
        PlayClip(m_CurrClipIndex - 1);
    }

    public int GetCurrClipIndex()
    {
        return m_CurrClipIndex;
    }

    public Tutorial GetClip(int index)
    {
        if (index >= 0 && index < m_TutorialList.Count)
        {
            return m_TutorialList[index];
        }

        return null;
    }

    public Tutorial GetCurrentClip()
    {
        return GetClip(GetCurrClipIndex());
    }

    public void Stop()
    {
        var currentClip = GetCurrentClip();

        string debugString = name + "::Stop(), m_currentTutId:" + m_CurrTutGroupID;

        m_IsPlaying = false;
        m_IsTutorialEnd = true;

        Util.StopSafeCoroutine(this, m_waitLoadingUI);
        m_waitLoadingUI = null;
        Util.StopSafeCoroutine(this, m_waitSaveTutorialStep);
        m_waitSaveTutorialStep = null;
        m_managedRefresh_Enable = true;

        if (m_OnTutorialAction_Handler != null && currentClip != null)
        {
            m_OnTutorialAction_Handler(currentClip, m_CurrClipIndex, m_IsTutorialEnd);
        }
    }

    public void OnClick_Tooltip()
    {
        var clip = GetCurrentClip();
        if (clip == null)
        {
            return;
        }

        if (m_clickTooltipDelay > 0f)
        {
            return;
        }

        if (clip.SkipType == (int)eTutorialSkipType.OnTouch)
        {
            PlayNextClip();
        }
    }

    public void OnClick_Skip()
    {
        if (Instance.IsPlaying() == false)
            return;

        int skipIndex = -1;

        // 다음 건너뛰기 클립 찾기
        for (int i = m_CurrClipIndex + 1; i < m_TutorialList.Count; i++)
        {
            if (i >= m_TutorialList.Count)
            {
                skipIndex = m_TutorialList.Count - 1;
                break;
            }

            Tutorial cmp = m_TutorialList[i];

            if (cmp.StopSkip == 1)
            {
                skipIndex = i;
                break;
            }
            
            if (cmp.SkipType != (int)eTutorialSkipType.OnTouch)
            {
                skipIndex = i;
                break;
            }
        }

        if (skipIndex < 0)
            return;
        if (skipIndex >= m_TutorialList.Count)
            return;

        var checkSkipType = m_TutorialList[skipIndex];

        object result = Util.IntToEnum<eTutorialSkipType>(checkSkipType.SkipType);
        if (result == null)
            return;

        m_clickTooltipDelay = 1f;

        PlayClip(skipIndex);
    }

    public void Update()
    {
        if (m_clickTooltipDelay > 0f)
        {
            m_clickTooltipDelay -= Time.deltaTime;
        }

        if (m_IsPlaying == false)
            return;

        var clip = GetCurrentClip();
        if (clip != null && clip.SkipType == 0)
        {
            float waitSkipTime = m_AutoSkip_StartTime + Mathf.Max(clip.SkipTimer, 0.01f);
            if (waitSkipTime < Time.time)
            {
                PlayNextClip();
            }
        }
    }

    public void OnTutorialAction(Tutorial _tbl, int _curr_clip_index, bool _is_tut_end)
    {
        if (_tbl == null)
        {
            return;
        }
        if (_is_tut_end)
        {
            UILobbyTutorialPanelN.HideUIHelper();
            UIManager.Instance.GetHandGuide().Hide();
        }
        else
        {
            UILobbyTutorialPanelN.ShowUIHelper(_tbl, _curr_clip_index);
        }

        if (_is_tut_end)
            UIManager.Instance.ManagedRefresh();

        if (_is_tut_end && _tbl.SkipType == -1)
        {
            if (_tbl.TutorialGroupID == 1001)
            {
                // Message 다음 컨텐츠 바로 오픈 튜토리얼 끝난 다음 동작
                ContentsManager.Instance.ShowUnlockedContentsMessage(() => { });
            }

            if (_tbl.TutorialGroupID == 5001)
            {
                // 빙의 후, 훈련 튜토리얼 이어서 재생 처리
                this.CheckTutorialExcute(eTutorialActivateLocation.LobbyTrainPanel);
            }
        }
    }

    /// <param name="_location">eTutorialActivateLocation</param>
    public bool CheckTutorialExcute(eTutorialActivateLocation _location)
    {
        if (_location == eTutorialActivateLocation.Lobby && !SoulzMain.IsActiveScene(SceneName.lobby))
            return false;

        int _canAddFriendCount = 0;

        int _flowGroup = -1;
        int _selected_card_tid = -1;

        return CheckTutorialExcute_Process(_location, _canAddFriendCount, _flowGroup, _selected_card_tid, OnTutorialAction);
    }

    public bool CheckTutorialExcuteWithFlowGroup(eTutorialActivateLocation _location, int _flowGroup)
    {
        int _canAddFriendCount = 0;

        int _selected_card_tid = -1;

        return CheckTutorialExcute_Process(_location, _canAddFriendCount, _flowGroup, _selected_card_tid, OnTutorialAction);
    }

    public bool CheckTutorialExcute(eTutorialActivateLocation _location, int _canAddFriendCount, int _flowGroup, int _selected_card_tid)
    {
        return CheckTutorialExcute_Process(_location, _canAddFriendCount, _flowGroup, _selected_card_tid, OnTutorialAction);
    }

    private bool CheckTutorialExcute_Process(eTutorialActivateLocation _location, int _canAddFriendCount, int _flowGroup, int _selected_card_tid, OnTutorialAction_Delegate _OnTutorialAction_Handler)
    {
        bool ret = false;
        m_canActivateCard = null;
        m_canTrainCard = null;
        m_canLevelUpEquipmentCard = null;

        var totalHeroTrainCount = 0;
        SoulzData.mainData.t_card.Values.ToList().ForEach((it)=>
            {
                if (it.gid <= 0)
                    totalHeroTrainCount += it.training_cnt;
            }
        );

        int train_RemainTimeSlot1 = SoulzData.GetTrainEndTime(eTrainSlotNumber._1st) - SoulzData.ServerTimeSeconds;

        foreach (var tbl in Container<TBL.TutorialTable.LobbyTriggerManager, TBL.TutorialTable.LobbyTrigger, int>.list)
        {
            if (string.IsNullOrEmpty(tbl.ActivateLocation))
                continue;

            // 로비에서 작동하지만 예외 처리 되는 튜토리얼 그룹의 경우는
            // 그냥 배제한다.

            if (string.IsNullOrEmpty(tbl.ActivateLocation))
                continue;

            object attrResult = Util.StringToEnum<eTutorialActivateLocation>(tbl.ActivateLocation);
            if (attrResult == null)
                continue;

            eTutorialActivateLocation activateLocation = (eTutorialActivateLocation)attrResult;

            if (activateLocation != _location)
                continue;

            var excludedTutId = new List<int>()
            {
                (int)eTutorialGroup.Group_1001,     // 첫 공간 이동 튜토리얼 이므로, 걍 예외 처리
            };

            if (activateLocation == eTutorialActivateLocation.Lobby && !excludedTutId.Contains(tbl.TutorialGroupID))
                continue;

            if (IsClearTutorial(tbl.TutorialGroupID))
                continue;

            var unlockedContentsTid = tbl.UnlockedContentsID;

            if (unlockedContentsTid > 0)
            {
                if (ContentsManager.Instance.IsLocked((eTitleMenuID)unlockedContentsTid))
                    continue;
            }

            var clearedTutorialTid = tbl.ClearedTutorialID;

            if (clearedTutorialTid > 0)
            {
                if (IsClearTutorial(clearedTutorialTid) == false)
                    continue;
            }

            // 0인 경우는 체크하지 않는다.
            if (tbl.NeedUserGrade > 0 && SoulzData.mainData.t_user.user_grade < tbl.NeedUserGrade)
                continue;

            if (tbl.HasNotCompleteQuestID > 0 && SoulzData.hasQuestNotComplete(tbl.HasNotCompleteQuestID) == false)
                continue;

            if (tbl.IsCompleteQuestReward > 0)
            {
                if (SoulzData.IsCompleteQuestReward(tbl.IsCompleteQuestReward) == false)
                    continue;
            }

            if (tbl.HasCompleteQuestID > 0)
            {
                if (SoulzData.completeQuest(tbl.HasCompleteQuestID) == false)
                    continue;
            }

            if (tbl.CraftSlotOpenCount > 0 && SoulzData.GetCraftSlotOpenCount() < tbl.CraftSlotOpenCount)
                continue;
            if (tbl.TrainSlotOpenCount > 0 && SoulzData.GetTrainSlotOpenCount() < tbl.TrainSlotOpenCount)
                continue;
            if (tbl.NeedSoulTime > 0 && SoulzMain.Instance.m_SoulTimeBaseListener.GetChargedTotalSeconds() < tbl.NeedSoulTime)
                continue;
            if (tbl.TrainSlot1_RemainTimeSec_Min > 0 && train_RemainTimeSlot1 < tbl.TrainSlot1_RemainTimeSec_Min)
                continue;
            if (tbl.TrainSlot1_RemainTimeSec_Max > 0 && train_RemainTimeSlot1 - 1 > tbl.TrainSlot1_RemainTimeSec_Max)
                continue;

            var craftSlotType = eCraftSlotType.Crafting;
            var gemCraftState = SoulzData.GetCraftState(craftSlotType);
            if (tbl.CraftSlot3_State >= 0 && (int)gemCraftState != tbl.CraftSlot3_State)
                continue;

            eTrainState state1 = (eTrainState)SoulzData.mainData.t_train.state1;
            if (tbl.TrainSlot1_State >= 0 && (int)state1 != tbl.TrainSlot1_State)
                continue;
            

            if (tbl.CanAddFriendCount > 0)
            {
                if (_canAddFriendCount < tbl.CanAddFriendCount)
                    continue;
            }

            // 훈련시킬 수 있는 카드 탐색
            #if UNITY_EDITOR || AIR_SANDBOX || CBT_SANDBOX || AIR_CBT
            string debugStr;
            #endif

            if (tbl.NeedTrainableCardTid > 0)
            {
                m_canTrainCard = FindTrainableCardForTut(tbl.NeedTrainableCardTid);
                if (m_canTrainCard == null)
                {
#if UNITY_EDITOR || AIR_SANDBOX || CBT_SANDBOX || AIR_CBT
                    debugStr = Util.Format("튜토리얼에러, 훈련가능한카드가 존재하지않습니다.");
#endif
                    continue;
                }

                var cardTable = Container<CardManager, Card, int>.GetData(m_canTrainCard.tid);
                if (cardTable == null)
                    continue;
            }
            
            // 활성화 시킬 수 있는 영웅 조각 탐색
            if (tbl.HasNotActivatedHeroPieceCount > 0)
            {
                var canActiveList = SoulzData.CanActivateHeroList();
                canActiveList.Sort(delegate(Net.CardData a, Net.CardData b)
                {
                	if (a.tid < b.tid) return -1;
                	if (a.tid > b.tid) return 1;
                	else return 0;
                });
                
                m_canActivateCard = null;

                if (canActiveList.Count > 0) {
                    m_canActivateCard = canActiveList.First();
                }

                if (m_canActivateCard == null)
                    continue;

                var cardTable = Container<CardManager, Card, int>.GetData(m_canActivateCard.tid);
                if (cardTable == null)
                    continue;
            }

            if (tbl.CanLevelUpEquipment > 0)
            {
                m_canLevelUpEquipmentCard = SoulzData.CanLevelUpEquipmentCard();
                if (m_canLevelUpEquipmentCard == null)
                    continue;
            }

            ret = true;

            bool ok = Init_Process(tbl.TutorialGroupID, _flowGroup, _selected_card_tid, _OnTutorialAction_Handler);
            if (ok)
            {
                PlayNextClip();
            }
            break;
        }
        return ret;
    }

    /// <summary>
    /// 온터치, 스킵 버튼 쓸 수 있는지 없는지 검사
    /// <param name="BOOL">true=명령이 파싱되었고, 튜토리얼이 돌고있는 상태일때 사용이 가능함</param> 
    /// </summary>
    public bool HasTouchCommand()
    {
        if (GetCurrentClip() == null)
            return false;

        if (!string.IsNullOrEmpty(GetCurrentClip().TouchCommand_Key))
            return true;

        return false;
    }

    public string GetTouchCommandBtnUid(Tutorial _tbl)
    {
        string output = string.Empty;

        int validValueTouchCommandSize = 0;
        if (!string.IsNullOrEmpty(_tbl.TouchCommand_Value_0)) validValueTouchCommandSize++;
        if (!string.IsNullOrEmpty(_tbl.TouchCommand_Value_1)) validValueTouchCommandSize++;
        if (!string.IsNullOrEmpty(_tbl.TouchCommand_Value_2)) validValueTouchCommandSize++;

        if (validValueTouchCommandSize == 3)
        {
            output = Util.Format("{0}_{1}_{2}", _tbl.TouchCommand_Value_0, _tbl.TouchCommand_Value_1, _tbl.TouchCommand_Value_2);
        }

        if (validValueTouchCommandSize == 2)
        {
            output = Util.Format("{0}_{1}", _tbl.TouchCommand_Value_0, _tbl.TouchCommand_Value_1);
        }
        else if (validValueTouchCommandSize == 1)
        {
            output = _tbl.TouchCommand_Value_0;
        }

        return output;
    }

    public bool IsLockedOnTutorial()
    {
        var ret = false;
        if (IsPlaying() && SoulzMain.IsActiveScene(SceneName.battleNet))
        {
            ret = true;
        }
        if (ret)
        {
            var debugStr = TableUtil.GetString((int)eText.TutorialLock);
        }
        return ret;
    }

    public void OnReplyProcess_Post(string _url_build, string _json)
    {
        if (Instance.IsPlaying() == false)
            return;

        var tbl = GetCurrentClip();
        if (tbl == null)
            return;

        if (string.IsNullOrEmpty(tbl.WebEventName))
            return;

        if (SoulzMain.IsActiveScene(SceneName.lobby) && SoulzUnityExtention.ContainsIgnoreCaseEx(_url_build, tbl.WebEventName))
        {
            if (SoulzUnityExtention.ContainsIgnoreCaseEx(_url_build, "auth/changeNick"))
            {
                Net.ChangeNickAck ack = SoulzJson.FromJson<Net.ChangeNickAck>(_json);
                if (ack.ERRORCODE == 0)
                {
                    PlayNextClip();
                }
            }
            else
            {
                PlayNextClip();
            }
        }
    }

    public bool EnableEscKey()
    {
        if (!IsPlaying())
            return true;

        var tbl = GetCurrentClip();
        if (tbl == null)
            return true;

        return tbl.EnableEscKey();
    }

    public bool IsPlaying_BattleEnding_Tutorial()
    {
        if (!IsPlaying()) 
            return false;

        bool ret = false;
        for (int i = 0; i < Container<TBL.TutorialTable.ChallengeTriggerManager, TBL.TutorialTable.ChallengeTrigger, int>.list.Count; i++)
        {
            var tbl = Container<TBL.TutorialTable.ChallengeTriggerManager, TBL.TutorialTable.ChallengeTrigger, int>.list[i];
            if (tbl.Battle_End_Prev == m_CurrTutGroupID ||
                tbl.Battle_End_Post == m_CurrTutGroupID ||
                tbl.Battle_Win == m_CurrTutGroupID ||
                tbl.Battle_Fail == m_CurrTutGroupID)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    public bool IsPlaying()
    {
        return m_IsPlaying;
    }

    public bool IsPlayingForceTutorial()
    {
        if (!IsPlaying())
            return false;

        return IsForceTutorial(m_CurrTutGroupID);
    }

    public bool IsForceTutorial(int _tut_id)
    {
        var tbl = Container<TBL.TutorialTable.TutorialStepManager, TBL.TutorialTable.TutorialStep, int>.GetData(_tut_id);
        if (tbl == null)
            return false;

        return tbl.ForceTutorial >= 1;
    }

    private bool IsClearTutorial(int _tutorial_id, int _checkTutorialSetp)
    {
        string attrName = Util.Format("INT_{0}", _tutorial_id);
        object result = Util.StringToEnum<eTutorialSaveFlag>(attrName);

        // 튜토리얼 ID 찾지 못함, 적용 실패
        if (result == null)
            return false;

        var checkTutorialStep = (eTutorialSaveFlag)(Int64)_checkTutorialSetp;

        return checkTutorialStep.HasBitFlag((eTutorialSaveFlag)result);
    }

    public void OnAllHand()
    {
        if (IsPlaying())
        {
            PlayClip(GetCurrClipIndex());
        }
    }

    private List<Tutorial> GetTutListFromDic(int _tutGroupId)
    {
        List<Tutorial> output = new List<Tutorial>();
        if (m_TutDic.ContainsKey(_tutGroupId))
        {
            output.AddRange(m_TutDic[_tutGroupId]);
        }
        return output;
    }

    private Net.CardData FindTrainableCardForTut(int _card_tid)
    {
        var canTrainableList = FindTrainableCardListForTut();

        var cardData = canTrainableList.Find(it=>it.tid == _card_tid);

        HeroTrainableResult trainableResult;
        GameUtil.CanTrainableCard(cardData, out trainableResult);

        if (trainableResult.state != eTrainableState.CanTrain)
            return null;

        return cardData;
    }

    private List<Net.CardData> FindTrainableCardListForTut()
    {
        var output = new List<Net.CardData>();

        foreach (var cardData in SoulzData.mainData.t_card.Values)
        {
            if (cardData.gid > 0)
                continue;

            if (!DefineValue.IsHero(cardData.tid))
                continue;

            // Tier 진급 영웅의 경우는 훈련이 금지
            if (cardData.tier != 1)
                continue;

            HeroTrainableResult trainableResult;
            GameUtil.CanTrainableCard(cardData, out trainableResult);

            if (trainableResult.state != eTrainableState.CanTrain)
                continue;

            output.Add(cardData);
        }

        return output;
    }

    private Net.CardData FindActivatableCard()
    {
        int activateCost = TableUtil.GetActivateHeroCost();
        var card = SoulzData.mainData.t_card.Values.ToList().Find(it => it.tier == 0 && it.gid <= 0 && !(it.piece_cnt < activateCost));
        return card;
    }

    public void OnEnter_DeckEditor(List<Net.CardData> _deckCardDatas, List<Net.CardData> _collectCardDatas_Magic, out int _out_jumpToDeckCenterIndex)
    {
        _out_jumpToDeckCenterIndex = -1;

        if (IsPlaying() == false)
            return;

        var tut = GetCurrentClip();
        if (tut == null)
            return;

        if (tut.TutorialGroupID != (int)eTutorialGroup.Group_1601)
            return;

        if (_collectCardDatas_Magic.Count <= 0)
            return;

        var deckCardDatas_Magic = _deckCardDatas.FindAll(it => DefineValue.IsMagic(it.tid));
        if (deckCardDatas_Magic.Count <= 0)
            return;

        _out_jumpToDeckCenterIndex = _deckCardDatas.FindIndex(it => DefineValue.IsMagic(it.tid));

        // 선택 요격 매직
        Net.CardData fromMagic = null;
        if (deckCardDatas_Magic.Count > 0)
            fromMagic = deckCardDatas_Magic.First();

        Net.CardData toMagic = _collectCardDatas_Magic.Find(it => !deckCardDatas_Magic.Contains(it));

        if (fromMagic == null)
            return;
        if (toMagic == null)
            return;

        bool replaceFrom = false;
        bool replaceTo = false;

        var tutorials = GetTutListFromDic(tut.TutorialGroupID);

        for (int i = 0; i < tutorials.Count; i++)
        {
            if (Util.EqualIgnoreCase(tutorials[i].TouchCommand_Key, "button")
                && Util.EqualIgnoreCase(tutorials[i].TouchCommand_Value_0, "UIDeckEditor_CellViewDeck"))
            {
                tutorials[i].TouchCommand_Value_1 = fromMagic.tid.ToString();
                replaceFrom = true;
            }
            else if (Util.EqualIgnoreCase(tutorials[i].TouchCommand_Key, "button")
                && Util.EqualIgnoreCase(tutorials[i].TouchCommand_Value_0, "UIDeckEditor_CellViewCard"))
            {
                tutorials[i].TouchCommand_Value_1 = toMagic.tid.ToString();
                replaceTo = true;
            }

            if (replaceFrom && replaceTo)
                break;
        }
    }

    public bool IsPlayingTempleBuyTutorial()
    {
        return IsPlaying() && m_CurrTutGroupID == (int)eTutorialGroup.Group_4001;
    }

    public Dictionary<string, RectTransform> PickingTargetDic
    {
        get { return m_pickingTargetDic; }
    }

    public void ResetTutorialButton(eTutBtnID_Arg0 _arg_0, RectTransform _btn)
    {
        var btn_id = _arg_0.ToString();
        ResetTutorialButton_Process(btn_id, _btn.gameObject);
    }

    public void ResetTutorialButton(eTutBtnID_Arg0 _arg_0, UISoulzButton _btn)
    {
        var btn_id = _arg_0.ToString();
        ResetTutorialButton_Process(btn_id, _btn.gameObject);
    }

    public void ResetTutorialButton(eTutBtnID_Arg0 _arg_0, int _arg_1, UISoulzButton _btn)
    {
        var btn_id = Util.Format("{0}_{1}", _arg_0, _arg_1);
        ResetTutorialButton_Process(btn_id, _btn.gameObject);
    }

    public void ResetTutorialButton(eTutBtnID_Arg0 _arg_0, int _arg_1, eTutBtnID_Arg2 _arg_2, UISoulzButton _btn)
    {
        var btn_id = Util.Format("{0}_{1}_{2}", _arg_0, _arg_1, _arg_2);
        ResetTutorialButton_Process(btn_id, _btn.gameObject);
    }

    private void ResetTutorialButton_Process(string _btn_id, GameObject _picking_target)
    {
        if (_picking_target == null)
            return;

        var button = _picking_target.GetRectTransform();
        if (m_pickingTargetDic.ContainsKey(_btn_id))
        {
            m_pickingTargetDic[_btn_id] = button;
        }
        else
        {
            m_pickingTargetDic.Add(_btn_id, button);
        }

        RefreshDebugList();
    }

    private void RefreshDebugList()
    {
    }

    public void ExplicitDestroy()
    {
        m_pickingTargetDic.Clear();
    }

    public bool CheckSuccessTouchCommand(Vector3 _screen_point)
    {
        if (UIManager.Instance.IsBlockTutorial())
        {
            return false;
        }

        Tutorial tbl = GetCurrentClip();
        if (tbl == null)
        {
            return false;
        }

        object attrResult = Util.StringToEnum<eTutBtnID_Arg0>(tbl.TouchCommand_Value_0);
        if (attrResult == null)
            return false;

        var btn_id = Instance.GetTouchCommandBtnUid(tbl);
        if (!m_pickingTargetDic.ContainsKey(btn_id))
            return false;

        var target = m_pickingTargetDic[btn_id];

        if (UIManager.Instance.PointInRect(target, _screen_point))
        {
            UISoulzButton button = target.GetComponent<UISoulzButton>();
            if (button != null)
                button.onClick.Invoke();
            return true;
        }
        return false;
    }

    public bool IsAlreadyPlayed_UIBattleVictoryNew()
    {
        return m_alreadyPlayed_UIBattleVictoryNew;
    }

    public delegate void OnTutorialAction_Delegate(Tutorial _tbl, int _curr_clip_index, bool _is_tut_end);
}

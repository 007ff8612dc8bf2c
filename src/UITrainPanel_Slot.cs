/*
 * Drives one training altar slot in the lobby: it shows one of five state panels, keeps a hero
 * object standing on the altar in the world, and counts down the remaining training time with its
 * gem price. The parent calls InitOnce once with the slot number and a click handler, then SetData
 * with the slot state; SetData resolves the card on this altar and calls UpdateUI, which also runs
 * again from OnEnable. RemainTimeListener calls back into OnRemainTimer_Changed and
 * OnRemainTimer_Complete, and every button forwards its eHeroBarClickID to the parent handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using TBL;
using TBL.DataTable;
using TBL.StringTable;
using DataTable = TBL.DataTable;
using StringTable = TBL.StringTable;

using static Net;
using Grade = TBL.DataTable.Grade;
using GradeManager = TBL.DataTable.GradeManager;

public class UITrainPanel_Slot : MonoBehaviour
{
    /// <summary>
    /// Set only by SetData; UpdateUI and OnRemainTimer_Complete branch on it.
    /// </summary>
    eTrainState 			m_trainState;
    eTrainSlotNumber		m_trainNumber;
    /// <summary>
    /// Resolved in SetData from the altar uid; stays null when the altar is empty or the card is
    /// not found.
    /// </summary>
    CardData				m_trainCardData;
    DataTable.Card			m_trainCardTbl;
    /// <summary>
    /// Supplies the hero name shown in the training panel.
    /// </summary>
    StringTable.Card		m_trainCardTblString;

    GameObject				m_Completed;        // 카드 출진 가능
    GameObject				m_DuringTraining;   // 카드 조련 중
    GameObject				m_Locked;           // 조련소 해금 조건 만족 못함
    GameObject				m_OpenSlot;         // 조련소 해금 조건 만족
    GameObject              m_Ready;            // 조련소 해금됨, 카드 투입 가능

    Text					m_RemainTime;
    Text					m_RemainTime_2_Stone_Price;
    Text					m_trainLockedMsg;
    Text                    m_trainingHeroName;

	/// <summary>
	/// Hero standing on the altar in the world; it is shown and hidden along with this slot and
	/// destroyed when the state leaves Training or a different card takes the altar.
	/// </summary>
	PawnHero				m_heroObject;

    [SerializeField()]
    RemainTimeListener      m_RemainTimeListener = null;

    UITrainPanel_new.TrainHeroBarClick_Delegate m_OnClick_Handler;
    
    UISoulzButton m_btnReady;
    UISoulzButton m_btnDuringTraining;

    bool m_inited = false;

	#region mono
	/// <summary>
	/// The world hero lives outside this UI hierarchy, so its visibility is toggled here by hand,
	/// and the slot redraws whenever it reappears.
	/// </summary>
	void OnEnable()
    {
		if( m_heroObject != null )
		{
			m_heroObject.gameObject.SetActive(true);
		}
		
        UpdateUI();
	}

	void OnDisable()
	{
		if( m_heroObject != null )
		{
			m_heroObject.gameObject.SetActive(false);
		}
	}
	#endregion

    /// <summary>
    /// The slot number and handler are fixed by the first call; later calls return without changing
    /// them.
    /// </summary>
    public void InitOnce(eTrainSlotNumber _slot_number, UITrainPanel_new.TrainHeroBarClick_Delegate _OnClick_Handler)
    {
        if (m_inited)
            return;

        m_trainNumber = _slot_number;
        m_OnClick_Handler = _OnClick_Handler;

        m_Completed = transform.Find("Completed").gameObject;
        m_DuringTraining = transform.Find("DuringTraining").gameObject;
        m_Locked = transform.Find("Locked").gameObject;
        m_OpenSlot = transform.Find("OpenSlot").gameObject;
        m_Ready = transform.Find("Ready").gameObject;

        m_RemainTime = this.transform.FindChild<Text>("DuringTraining/LeftTime_text");			m_RemainTime.text = string.Empty;
        m_RemainTimeListener = gameObject.AddComponent<RemainTimeListener>();
        m_RemainTime_2_Stone_Price = this.transform.FindChild<Text>("DuringTraining/Price_num");	m_RemainTime_2_Stone_Price.text = string.Empty;

        m_trainLockedMsg = this.transform.FindChild<Text>("Locked/Text");
        // The locked text is filled by GetSlotLockedMsg, so its UITextLocalize component is
        // disabled.
        m_trainLockedMsg.GetComponent<UITextLocalize>().enabled = false;

        m_trainingHeroName = this.transform.FindChild<Text>("DuringTraining/HeroName_text");		m_trainingHeroName.text = string.Empty;
        
        m_btnReady = this.transform.FindChild<UISoulzButton>("Ready/btnArea");
        m_btnReady.onClick.AddListener(() => OnClick_HeroBar(UITrainPanel_new.eHeroBarClickID.Ready));

        this.transform.FindChild<UISoulzButton>("Completed/btnCompleted").onClick.AddListener(()
            => OnClick_HeroBar(UITrainPanel_new.eHeroBarClickID.Completed));

        this.transform.FindChild<UISoulzButton>("Locked/btnCompleted").onClick.AddListener(()
            => OnClick_HeroBar(UITrainPanel_new.eHeroBarClickID.Locked));

        m_btnDuringTraining = this.transform.FindChild<UISoulzButton>("DuringTraining/btnDuringTraining");
        m_btnDuringTraining.onClick.AddListener(()
            => OnClick_HeroBar(UITrainPanel_new.eHeroBarClickID.DuringTraining));

        m_inited = true;
    }
    
    // Slot Data Setter..
    public void SetData(eTrainState _train_state)
    {
        m_trainState = _train_state;
        m_trainCardData = null;
        m_trainCardTbl = null;

        // A uid of 0 means no card on this altar; FindCard may still return null, which leaves
        // both table references null.
        UInt64 trainUID = SoulzData.GetTrainAltarUid(m_trainNumber);
        if (trainUID > 0)
        {
            m_trainCardData = SoulzData.FindCard(trainUID);
            if (m_trainCardData != null)
            {
                m_trainCardTbl = Container<DataTable.CardManager, DataTable.Card, int>.GetData(m_trainCardData.tid);

                m_trainCardTblString = Container<StringTable.CardManager, StringTable.Card, int>.GetData(m_trainCardData.tid);
            }
        }

        {
            Hottime item = SoulzData.GetHotTime(DefineValue.HotTime.TRAIN_COST);
            // The hot-time marker is shown only for Empty or Training slots while a train-cost hot
            // time is active.
            bool showHottimeMarker = (_train_state == eTrainState.Empty || _train_state == eTrainState.Training) && item != null;

            this.transform.Find("HotTime_marker").gameObject.SetActive(showHottimeMarker);
        }

        // Only the first slot registers its buttons with the tutorial.
        if (m_trainNumber == eTrainSlotNumber._1st)
        {
            TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UITrainPanel_Slot_0_Ready, m_btnReady);
            TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UITrainPanel_Slot_0_DuringTraining, m_btnDuringTraining);
        }

        UpdateUI();
    }

    /// <summary>
    /// Turns every panel off and then turns one on according to m_trainState; only the Training
    /// branch looks up the card that drives the world hero.
    /// </summary>
    void UpdateUI()
    {
        m_Completed.SetActive( false );
        m_DuringTraining.SetActive( false );
        m_Locked.SetActive( false );
        m_OpenSlot.SetActive( false );
        m_Ready.SetActive( false );

        CardData trainCardData = null;

        if ( m_trainState == eTrainState.Open )
        {
            m_RemainTimeListener.enabled = false;
            // An Open slot shows OpenSlot when CanTrainOpen allows it and Locked with its unlock
            // message otherwise.
            if(UITrainPanel_new.CanTrainOpen(m_trainNumber))
            {
                m_OpenSlot.SetActive( true );
            }
            else
            {
                m_Locked.SetActive( true );
                m_trainLockedMsg.text = GetSlotLockedMsg();
            }
        }
        else if ( m_trainState == eTrainState.Empty )
        {
            m_RemainTimeListener.enabled = false;
            m_Ready.SetActive( true );
        }
        else if ( m_trainState == eTrainState.Training )
        {
            m_RemainTimeListener.enabled = true;
            m_DuringTraining.SetActive( true );

            m_trainingHeroName.text = string.Empty;
            if (m_trainCardTblString != null)
            {
                m_trainingHeroName.text = m_trainCardTblString.Name;
            }

            UInt64 trainUID = SoulzData.GetTrainAltarUid(m_trainNumber);

            trainCardData = SoulzData.FindCard(trainUID);

            {
                Hottime hottimeItem = SoulzData.GetHotTime(DefineValue.HotTime.TRAIN_COST);
                m_DuringTraining.transform.Find("HotTime_marker").gameObject.SetActive(hottimeItem != null);
                if (hottimeItem != null)
                {
                    m_DuringTraining.transform.FindChild<Text>("HotTime_marker/HotTime_text").text = hottimeItem.application_figures + "%";
                }
            }
        }

		// Any state other than Training removes the world hero.
		if ( m_trainState != eTrainState.Training )
		{
			DestoryTrainHero();
		}

        bool isDirtySwapHero = false;
    
        // A new hero is spawned when none exists or the existing one shows a different tid; the
        // same tid keeps the current object.
        if ( trainCardData != null )
        {
            if (m_heroObject == null)
            {
                isDirtySwapHero = true;
            }

            if (m_heroObject != null && m_heroObject.m_heroTid != trainCardData.tid)
            {
                isDirtySwapHero = true;
            }
		}

		if ( isDirtySwapHero )
		{
			DestoryTrainHero();
			m_heroObject = SoulzFactory.Instance.CreateLobbyTrainHero( m_trainNumber, trainCardData );
            if (m_heroObject != null)
            {
                m_heroObject.gameObject.AddComponent<LobbyAnimationActavitor>();
            }
		}

        LobbyAnimationActavitor anim_actavitor = null;
        if (m_heroObject != null)
        {
            anim_actavitor = m_heroObject.GetComponent<LobbyAnimationActavitor>();
        }
        if (anim_actavitor != null)
        {
            anim_actavitor.Init(35);
        }

        // The listener is set up with the altar end time only in Training, the only state that
        // enables it.
        if (m_RemainTimeListener.enabled)
        {
            int endTime = SoulzData.GetTrainEndTime(m_trainNumber);
            m_RemainTimeListener.Init(OnRemainTimer_Changed, OnRemainTimer_Complete, endTime);
        }

        // A Training slot whose time has already run out switches straight to Completed. In other
        // states the hero was destroyed above, so SetHeroAni returns at its null check.
        if ( m_trainState == eTrainState.Training && m_RemainTimeListener.GetCurrentRemainTime() <= 0 )
        {
            OnRemainTimer_Complete();
        }
        else
        {
            SetHeroAni(CharacterTrigger.train);
        }
    }

    /// <summary>
    /// Plays the summon trigger for a training that has just started and places the hero on the
    /// altar again.
    /// </summary>
    public void UpdateUI_TrainStart()
    {
        SetHeroAni(CharacterTrigger.train_summon);
    }

    /// <summary>
    /// Each call sets the trigger and then resets scale, rotation and position from LobbyController
    /// for this slot.
    /// </summary>
    void SetHeroAni( CharacterTrigger _trigger )
    {
        if ( m_heroObject == null )
        {
            return;
        }

        m_heroObject.SetAniTrigger(_trigger);

        //우선 자리를 찾아둔다.
        Vector3 position = Vector3.zero;
        Vector3 scale = Vector3.one;
        Quaternion rotation = Quaternion.identity;
        LobbyController.GetLobbyTrainWorldTrans( m_trainNumber, out position, out scale, out rotation );

        m_heroObject.transform.localScale = scale;
        m_heroObject.transform.rotation = rotation;

        m_heroObject.transform.position = position;
    }

	// 조련대의 영웅 가짜 게임 오브젝트 제거.
	void DestoryTrainHero()
	{
        if (m_heroObject != null)
		{
            Util.DestoryGameObject(m_heroObject);
        }
		m_heroObject = null;
	}

    

    /// <summary>
    /// Example with an active hot time: hurry_up_gem 100 and application_figures 20 give 100 + 100
    /// * 0.2 = 120, so the format receives "100" and 120; without a hot time only "100" is shown.
    /// </summary>
    void OnRemainTimer_Changed(double remain_total_seconds)
    {
        m_RemainTime.text = Util.ConvertSecondTimeToString( remain_total_seconds );

        Hottime hottimeItem = SoulzData.GetHotTime(DefineValue.HotTime.TRAIN_COST);
        m_DuringTraining.transform.Find("HotTime_marker").gameObject.SetActive(hottimeItem != null);

        int hurry_up_gem = GameUtil.SoulTimeSecond_To_SoulStone( remain_total_seconds );

        if (hottimeItem != null)
        {
            m_RemainTime_2_Stone_Price.text = Util.Format(TableUtil.GetString(1100005021), hurry_up_gem.ToString(), Mathf.RoundToInt(hurry_up_gem + hurry_up_gem * (hottimeItem.application_figures / 100.0f)));
        }
        else
        {
            m_RemainTime_2_Stone_Price.text = hurry_up_gem.ToString();
        }
    }
    /// <summary>
    /// Acts only in Training and swaps the panels directly without calling UpdateUI; the hero
    /// switches to its finish animation.
    /// </summary>
    void OnRemainTimer_Complete()
    {
        if ( m_trainState == eTrainState.Training )
        {
            m_DuringTraining.SetActive(false);
            m_Completed.SetActive( true );

            // 조련이 끝났으면 서는 자세로 대기.
            if( m_heroObject != null )
            {
                SetHeroAni(CharacterTrigger.train_finish);
            }
        }
    }

    public RemainTimeListener GetRemainTimeListener()
    {
        return m_RemainTimeListener;
    }

	// 슬롯 버튼 클릭 -> 사실상 UITrainPanel_new 호출
    void OnClick_HeroBar(UITrainPanel_new.eHeroBarClickID _click_id)
    {
        m_OnClick_Handler.Invoke(this, _click_id);
    }

    public eTrainState GetTrainState()
    {
        return m_trainState;
    }

    public bool IsEmptySlot()
    {
        return m_trainState == eTrainState.Empty;
    }

    public eTrainSlotNumber GetTrainNumber()
    {
        return m_trainNumber;
    }

    /// <summary>
    /// The slot number's integer value is the Grade table key; a missing row yields an empty
    /// message.
    /// </summary>
    string GetSlotLockedMsg()
    {
        int trainAltarIdx = (int)m_trainNumber;
        Grade data = Container<GradeManager, DataTable.Grade, int>.GetData(trainAltarIdx);
        
        if ( data == null )
        {
            return string.Empty;
        }

        return Util.Format(TableUtil.GetString(1100003122), data.AltarOpenGrade);
    }

    /// <summary>
    /// Invokes the Ready button's listeners as a tap would, which forwards Ready to the parent
    /// handler.
    /// </summary>
    public void PressBtnReady()
    {
        if (m_btnReady != null)
        {
            m_btnReady.onClick.Invoke();
        }
    }
}

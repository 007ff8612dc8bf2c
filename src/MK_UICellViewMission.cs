/*
 * Defines the mission record handed to a challenge list and the cell component that shows one
 * record. A cell needs InitOnce first: it caches child parts by path, adds CanvasGroups and
 * registers the button listener. SetData then stores the record and click callback, re-registers
 * the button with the tutorial manager under the cell's index, and redraws. UpdateUI picks one
 * color from the UIColorTable according to the state and paints every cached graphic with it.
 * SetSelect shows or hides the title parts separately from UpdateUI.
 */
using TBL.StringTable;

using System;
using System.Collections.Generic;

using TBL;

using UnityEngine;
using UnityEngine.UI;

public class Mission
{
    /// <summary>
    /// Challenge table row; UpdateUI uses its ID to look up the name string and its DisplayNum for
    /// the number text.
    /// </summary>
    public TBL.ChallengeTable.Challenge tbl;
    /// <summary>
    /// Clear and OpenAndCleared share the value 0, so either name matches the same branch in
    /// UpdateUI.
    /// </summary>
    public enum eState
    {
        OpenAndCleared = 0,
        Open,
        Close,
        Clear = OpenAndCleared,
    }
    public eState state;
    public bool activeTutorialMark; //튜토리얼 대상 여부
}

public class UICellViewMission : MonoBehaviour
{
    /// <summary>
    /// Set once in InitOnce; SetData passes it to the tutorial manager to identify this cell's
    /// button.
    /// </summary>
    int                         m_index;
    Mission                     m_missionData;
    Action<UICellViewMission>   m_OnClick_Handler;
    
    UIColorTable                m_CcolorTable;

    CanvasGroup                 m_Title_BG;
    CanvasGroup                 m_Complete;
    Text                        m_MissionNumber;
    Text                        m_MissionTitle;
    GameObject                  m_ArrowMarker;
    UISoulzButton               m_btnArea;

    /// <summary>
    /// Filled once in InitOnce; every entry gets the same state color in UpdateUI.
    /// </summary>
    List<Graphic>               m_ChangeColorTargets = new List<Graphic>();

    bool                        m_Inited = false;

    /// <summary>
    /// Later calls return at once, so a second call with a different _index is ignored.
    /// </summary>
    public void InitOnce( int _index )
    {
        if(m_Inited)
        {
            return;
        }

        m_index     = _index;

        m_btnArea = transform.FindChild<UISoulzButton>("btn_area");
        m_btnArea.onClick.AddListener( OnClick_Handler );

        // Reuses an existing UIColorTable or adds one, so GetColor always has a component;
        // InitOnce runs on it in both cases.
        m_CcolorTable = base.gameObject.GetComponent<UIColorTable>();
        if(m_CcolorTable == null)  
        {
            m_CcolorTable = base.gameObject.AddComponent<UIColorTable>();
        }
        m_CcolorTable.InitOnce();

        m_Title_BG      = transform.Find("Title_BG").gameObject.AddComponent<CanvasGroup>();
        m_Title_BG.gameObject.SetActive(true);
        m_Complete      = transform.Find("Completed").gameObject.AddComponent<CanvasGroup>();
        m_Complete.gameObject.SetActive(true);

        // "Text/Number" is also the mission number Text, so the number is recolored along with the
        // frames and decorations.
        m_ChangeColorTargets.Add( transform.FindChild<Graphic>("GradeFrame") );
        m_ChangeColorTargets.Add( transform.FindChild<Graphic>("Title_BG/BG_0") );
        m_ChangeColorTargets.Add( transform.FindChild<Graphic>("Text/Number") );
        m_ChangeColorTargets.Add( transform.FindChild<Graphic>("Completed/Deco_0") );
        m_ChangeColorTargets.Add( transform.FindChild<Graphic>("Completed/Deco_1") );
        m_ChangeColorTargets.Add( transform.FindChild<Graphic>("Completed/Deco_2") );
        m_ChangeColorTargets.Add( transform.FindChild<Graphic>("Completed/Deco_3") );
        m_ChangeColorTargets.Add( transform.FindChild<Graphic>("Completed/Deco_4") );
        m_ChangeColorTargets.Add( transform.FindChild<Graphic>("Completed/Deco_5") );


        m_MissionNumber = transform.FindChild<Text>("Text/Number");
        m_MissionTitle  = transform.FindChild<Text>("Text/MissionTitle");
        m_MissionTitle.gameObject.SetActive(true);



        // Stays hidden until UpdateUI finds an Open mission.
        m_ArrowMarker = transform.Find("ArrowMarker").gameObject;
        m_ArrowMarker.SetActive(false);

        m_Inited = true;
    }

    /// <summary>
    /// Needs InitOnce to have run, since m_btnArea and the cached parts are used here and in
    /// UpdateUI; a null _data makes UpdateUI show empty texts in white.
    /// </summary>
    public void SetData( Mission _data, Action<UICellViewMission> _OnClick_Handler)
    {
        m_missionData = _data;

        m_OnClick_Handler = _OnClick_Handler;

        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIChallenge_Cell, m_index, m_btnArea);

        UpdateUI();
    }

    void UpdateUI()
    {
        // Both markers are turned off first, so a reused cell drops the previous mission's marker;
        // each state branch turns at most one back on.
        m_Complete.gameObject.SetActive(false);
        m_ArrowMarker.SetActive(false);

        // White remains when the data is null or the state matches no branch.
        Color   clr = Color.white;

        string  number = string.Empty;
        string  missionTitle = string.Empty;
        bool    isTutorialMark = false;

        if (m_missionData != null)
        {
            //챌린지 테이블 부분
            TBL.StringTable.Challenge challengedatastring = TBL.Container<TBL.StringTable.ChallengeManager, TBL.StringTable.Challenge, int>.GetData(m_missionData.tbl.ID);     //식별자로 스트링테이블 접근해 텍스트 주소 불러옴

            number = m_missionData.tbl.DisplayNum.ToString();
            missionTitle = challengedatastring.StageName;
            
            //챌린지전투가 열려있고 안클리어 일때
            if (m_missionData.state == Mission.eState.Open)
            {
                // Colors are looked up by the enum member's name as a string, so the UIColorTable
                // keys must match those names.
                clr = m_CcolorTable.GetColor(UIChallengePanel.eColorTag.mission_open.ToString());
                m_ArrowMarker.SetActive(true);
            }
            //클리어 했을때 (OpenAndCleared == 0 )
            else if ( m_missionData.state == Mission.eState.OpenAndCleared )
            {
                clr = m_CcolorTable.GetColor(UIChallengePanel.eColorTag.mission_open_and_clear.ToString());
                m_Complete.gameObject.SetActive(true);
            }
            //안열려있을때
            else if (m_missionData.state == Mission.eState.Close)
            {
                clr = m_CcolorTable.GetColor(UIChallengePanel.eColorTag.mission_close.ToString());
            }

            isTutorialMark = m_missionData.activeTutorialMark;
        }

        m_MissionNumber.text    = number;
        m_MissionTitle.text = missionTitle;

        // Runs even with no data, which resets a reused cell to white.
        m_ChangeColorTargets.ForEach(it =>
        {
            it.color = clr;
        });
    }

    /// <summary>
    /// Bound once to the button; forwards to whichever handler SetData stored last, and does
    /// nothing before SetData.
    /// </summary>
    void OnClick_Handler()
    {
        if ( m_OnClick_Handler != null )
        {
            m_OnClick_Handler( this );
        }
    }

    /// <summary>
    /// UpdateUI never touches these two objects, so the selection survives a later SetData.
    /// </summary>
    public void SetSelect(bool select)
    {
        m_Title_BG.gameObject.SetActive( select );
        m_MissionTitle.gameObject.SetActive( select );
    }

    public Mission  GetData()
    {
        return m_missionData;
    }
}

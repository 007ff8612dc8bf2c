/*
 * Lobby version of the tutorial panel. ShowUI takes the table row and clip index, and UpdateUI
 * decides whether the Exit and Exit_button objects are shown before the base update runs. Escape
 * and the exit button both call ExitTutorial directly, with escape honored only in the lobby
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILobbyTutorialPanelN : UITutorialPanelBase
{
    private List<GameObject> m_exitBtnLayout = new List<GameObject>();

    private bool m_Inited = false;


    public override void InitOnce()
    {
        if (m_Inited)
        {
            return;
        }

        base.InitOnce();

        m_exitBtnLayout.Add(transform.Find("Exit").gameObject);
        m_exitBtnLayout.Add(transform.Find("Exit_button").gameObject);

        m_Inited = true;
    }

    public static void ShowUIHelper(TBL.TutorialTable.Tutorial _tbl, int _curr_clip_index)
    {
        UIManager.Instance.ShowUI_N<UILobbyTutorialPanelN>(_tbl, _curr_clip_index);
    }

    public static void HideUIHelper()
    {
        UIManager.Instance.HideUI_N<UILobbyTutorialPanelN>();
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI();

        int index = 0;
        m_tbl = (TBL.TutorialTable.Tutorial)_params[index++];
        m_currClipIndex = (int)_params[index++];

        UpdateUI();
    }

    public override void ManagedRefresh()
    {
    }

    protected override void UpdateUI()
    {
        if (m_tbl == null)
        {
            return;
        }

        // 캐릭터 생성은 나가기 버튼 안보임
        if (TutorialManager.Instance.IsForceTutorial(m_tbl.TutorialGroupID))
        {
            m_exitBtnLayout.ForEach((it) => 
            {
                it.SetActive(false);
            });
            
        }
        else
        {
            m_exitBtnLayout.ForEach((it) =>
            {
                it.SetActive(true);
            });
        }

        if (Util.EqualIgnoreCase( m_tbl.TouchCommand_Value_0, eTutBtnID_Arg0.UITemplePanel_Exit.ToString() ) )
        {
            m_exitBtnLayout.ForEach((it) =>
            {
                it.SetActive(false);
            });

        }

        base.UpdateUI();
    }

    public override void OnEscapeKeyPress()
    {
        if (SoulzMain.IsActiveScene(SceneName.lobby) == false)
        {
            return;
        }
        ExitTutorial();
    }

    public override void HideUI()
    {
        // Unlike the battle panel, hiding does not call InitOnce first.
        m_createPrefabList.ClearAndDestroy();
        base.HideUI();
    }

    protected override void OnClick_Exit_Process()
    {
        ExitTutorial();
    }
}

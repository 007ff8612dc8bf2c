/*
 * Shows one battle tutorial step. ShowUI takes a tutorial table row and a clip index. UpdateUI
 * then records the current hand, sets the exit button, moves the battle camera based on the
 * current and previous clips, and points an indicator arrow. The arrow runs either from a hand
 * card to a tile in UI space or between two board tiles. In OnScreen mode, Update re-places the
 * card arrow every frame. SuccessBattleCommand clears arrows, guides and components, and
 * GetHandCardTidFromIndex serves the recorded hand to other UI such as the hand guide.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIBattleTutorialPanel : UITutorialPanelBase
{
    /// <summary>
    /// Pairs a hand slot index with that card's tid as captured in UpdateUI, so index lookups
    /// return the card that was in the slot when the step was shown.
    /// </summary>
    [System.Serializable]
    public struct HAND_INFO
    {
        public int index;
        public int cardTid;
    }

    /// <summary>
    /// OnScreen means the card arrow is placed in UI space and refreshed by Update; OnBoard means
    /// the pawn arrow is placed once between two tiles.
    /// </summary>
    private enum ArrowMode
    {
        None,
        OnScreen,
        OnBoard,
    }

    private ArrowMode m_ArrowMode;
    private Vector3 m_ArrowBeginPoint;
    private Vector3 m_ArrowEndPoint;

    private UISoulzButton m_exitButtonArea;

    [SerializeField]
    private bool m_Inited = false;

    [SerializeField]
    private List<HAND_INFO> m_handInfoList = new List<HAND_INFO>();


    public override void InitOnce()
    {
        // InitOnce is called from both ShowUI and HideUI; this flag keeps the start and chapter
        // components from being created a second time.
        if (m_Inited)
        {
            return;
        }

        base.InitOnce();

        UITutorialCompBase cmp = null;
        // Both components are created under m_extraRoot and registered with AddTutComp under their
        // component IDs.
        cmp = SoulzFactory.Instance.CreateUI<UITutorialCompTutorialStart>("UIBattleTutorialStart", m_extraRoot);
        AddTutComp(eTutorialComponentID.TutorialStart, cmp);

        cmp = SoulzFactory.Instance.CreateUI<UITutorialCompTutorialChapter>("UIBattleTutorialChapter", m_extraRoot);
        AddTutComp(eTutorialComponentID.TutorialChapter, cmp);

        m_exitButtonArea = transform.FindChild<UISoulzButton>("Exit_button");

        m_Inited = true;
    }

    public static void ShowUIHelper(TBL.TutorialTable.Tutorial tbl)
    {
        // The clip index -1 is passed on, so UpdateUI asks TutorialManager for clips -2 and -1.
        ShowUIHelper(tbl, -1);
    }

    public static void ShowUIHelper(TBL.TutorialTable.Tutorial _tbl, int _curr_clip_index)
    {
        UIManager.Instance.ShowUI_N<UIBattleTutorialPanel>(_tbl, _curr_clip_index);
    }

    public static void HideUIHelper()
    {
        UIManager.Instance.HideUI_N<UIBattleTutorialPanel>();
    }

    public override void ShowUI(params object[] _params)
    {
        // Closes the card info popup and the battle click event UI before the tutorial panel is
        // shown.
        UIManager.Instance.HideUI_N<UIPopUp_CardInfo>();
        UIManager.Instance.HideUI_N<UIBattleClickEvent>();

        InitOnce();
        base.ShowUI();

        int index = 0;
        // _params must hold the table row first and the clip index as an int second, as
        // ShowUIHelper passes them; a missing or wrongly typed entry throws here.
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

        // Rebuilt from BattleNet's current hand on every UpdateUI, so GetHandCardTidFromIndex
        // reflects the hand as it was when this step was shown.
        m_handInfoList.Clear();
        for (int i = 0; i < BattleNet.Instance.hand.Count; ++i)
        {
            var _card = BattleNet.Instance.hand[i];
            var _info = new HAND_INFO();
            _info.index = i;
            _info.cardTid = _card.tid;
            m_handInfoList.Add(_info);
        }

        base.UpdateUI();

        // Exit Button 관리
        const int BATTLE_TUTORIAL_GROUP_1 = 30008001; // 튜토리얼 1
        bool battleTutorialGroup1 = m_tbl.TutorialGroupID == BATTLE_TUTORIAL_GROUP_1;
        // gameObject.SetActive(!battleTutorialGroup1)가 아닌 이유는 parent개체 자체를 끄게 되면 Coroutine이 더이상 진행되지 않기 때문이다.
        bool is_playing_ending_tut = TutorialManager.Instance.IsPlaying_BattleEnding_Tutorial();
        if (battleTutorialGroup1 || is_playing_ending_tut)
        {
            m_exitButtonArea.gameObject.SetActive(false);
        }
        else
        {
            m_exitButtonArea.gameObject.SetActive(true);
        }

        // This second check runs after the group check and always sets the button again, so it
        // applies the same group and ending tutorial conditions.
        if (battleTutorialGroup1 || is_playing_ending_tut)
        {
            m_exitButtonArea.gameObject.SetActive(false);
        }
        else
        {
            m_exitButtonArea.gameObject.SetActive(true);
        }

        // 카메라 조작
        CameraRoot camera_root = null;
        if (BattlenetController.Instance != null)
        {
            camera_root = BattlenetController.Instance.CameraRoot;
        }

        // Camera rule: if the previous clip used the camera (CamUseType above 0) and the current
        // clip does not, the camera returns to its origin. Otherwise, a current CamUseType of
        // exactly 1 focuses on the clip's target tile plus its X/Z offsets. Examples: previous 1
        // and current 0 resets; previous 0 and current 1 moves; previous 1 and current 2 does
        // nothing.
        var prev_clip = TutorialManager.Instance.GetClip(m_currClipIndex - 1);
        var curr_clip = TutorialManager.Instance.GetClip(m_currClipIndex);
        if (prev_clip != null && prev_clip.CamUseType > 0 && curr_clip != null && curr_clip.CamUseType <= 0)
        {
            if (camera_root != null)
            {
                camera_root.SetCameraOriginPos();
            }
        }
        else if (curr_clip != null && curr_clip.CamUseType == 1)
        {
            var tile_pos = Util.indexToTile(curr_clip.TargetTileID);
            Tile_N tile = null;
            if (BoardManager.Instance != null)
            {
                tile = BoardManager.Instance.FindTile(tile_pos.x, tile_pos.z);
            }
            if (tile != null && camera_root != null)
            {
                camera_root.SetCameraOriginPos();
                Vector3 offset = tile.transform.position;
                offset.x = offset.x + curr_clip.OffsetPosX;
                offset.z = offset.z + curr_clip.OffsetPosZ;
                camera_root.SetCameraPos(offset, 0f, curr_clip.ZoomDistance, curr_clip.MoveSpeed, false);
            }
        }


        // Both arrows are hidden and the mode is cleared first; only the branch matching the begin
        // key shows an arrow again, so a step without arrow keys leaves none visible.
        m_ArrowMode = ArrowMode.None;
        ArrowManager.Instance.GetIndicatorArrow(eArrow.Indicator_Card).HideArrow();
        ArrowManager.Instance.GetIndicatorArrow(eArrow.Indicator_Pawn).HideArrow();

        // hand_index drives the card arrow in UI space and tile_index drives the pawn arrow on the
        // board; each helper checks the end key on its own.
        if (m_tbl.Arrow_UI_Begin_Key == "hand_index")
        {
            UpdateArrowBeginPos(m_tbl);
            UpdateArrowEndPos(m_tbl);
        }
        else if (m_tbl.Arrow_UI_Begin_Key == "tile_index")
        {
            UpdateBoardArrowBeginPos(m_tbl);
            UpdateBoardArrowEndPos(m_tbl);
        }
    }

    public override void HideUI()
    {
        InitOnce();
        // Created prefabs and both arrows are cleared before the base hide, and the battle info
        // popup that the exit button opens is closed as well.
        m_createPrefabList.ClearAndDestroy();

        ArrowManager.Instance.GetIndicatorArrow(eArrow.Indicator_Card).HideArrow();
        ArrowManager.Instance.GetIndicatorArrow(eArrow.Indicator_Pawn).HideArrow();

        base.HideUI();

        UIManager.Instance.HideUI_N<UIPopUp_Battle_Info>();
    }

    public override void OnEscapeKeyPress()
    {
        // Escape exits the tutorial only while the battle scene is active and its controller
        // exists.
        if (SoulzMain.IsActiveScene(SceneName.battleNet) == false)
        {
            return;
        }
        if (BattlenetController.Instance == null)
        {
            return;
        }
        ExitTutorial();
    }

    private void UpdateArrowBeginPos(TBL.TutorialTable.Tutorial tutorial_data)
    {
        if (tutorial_data == null)
        {
            return;
        }
        if (tutorial_data.Arrow_UI_Begin_Key == "hand_index")
        {
            // The begin value is the hand slot index as text, for example "0" for the first slot.
            int index = Util.ConvertToInt32(tutorial_data.Arrow_UI_Begin_Value);
            ArrowManager.Instance.GetIndicatorArrow(eArrow.Indicator_Card).SetPosition(GetArrowBeginPoint(index));
        }
    }

    private void UpdateArrowEndPos(TBL.TutorialTable.Tutorial tutorial_data)
    {
        if (tutorial_data == null)
        {
            return;
        }
        if (tutorial_data.Arrow_UI_End_Key == "tile_index")
        {
            // The end value is TILE_POS JSON. Only reaching this line sets OnScreen mode, which
            // makes Update keep re-placing this arrow.
            TILE_POS tile_pos = SoulzJson.FromJson<TILE_POS>(tutorial_data.Arrow_UI_End_Value);
            ArrowManager.Instance.GetIndicatorArrow(eArrow.Indicator_Card).MoveTarget(GetArrowEndPoint(tile_pos.x, tile_pos.z));
            m_ArrowMode = ArrowMode.OnScreen;
        }
    }

    private void UpdateBoardArrowBeginPos(TBL.TutorialTable.Tutorial tutorial_data)
    {
        if (tutorial_data == null)
        {
            return;
        }
        if (tutorial_data.Arrow_UI_Begin_Key == "tile_index")
        {
            TILE_POS tile_pos = SoulzJson.FromJson<TILE_POS>(tutorial_data.Arrow_UI_Begin_Value);

            var tile = BoardManager.Instance.FindTile(tile_pos.x, tile_pos.z);
            if (tile != null)
            {
                // Uses the tile's X and Z with Y fixed at 0.11 rather than the tile's own height.
                UnityEngine.Vector3 pos = new UnityEngine.Vector3(tile.transform.position.x, 0.11f, tile.transform.position.z);
                ArrowManager.Instance.GetIndicatorArrow(eArrow.Indicator_Pawn).SetPosition(pos);
            }
        }
    }

    private void UpdateBoardArrowEndPos(TBL.TutorialTable.Tutorial tutorial_data)
    {
        if (tutorial_data == null)
        {
            return;
        }
        if (tutorial_data.Arrow_UI_End_Key == "tile_index")
        {
            TILE_POS tile_pos = SoulzJson.FromJson<TILE_POS>(tutorial_data.Arrow_UI_End_Value);

            var tile = BoardManager.Instance.FindTile(tile_pos.x, tile_pos.z);
            if (tile != null)
            {
                UnityEngine.Vector3 pos = new UnityEngine.Vector3(tile.transform.position.x, 0.11f, tile.transform.position.z);
                ArrowManager.Instance.GetIndicatorArrow(eArrow.Indicator_Pawn).MoveTarget(pos);
                // OnBoard is set only when the end tile is found; Update does not refresh arrows
                // in this mode.
                m_ArrowMode = ArrowMode.OnBoard;
            }
        }
    }

    public void Update()
    {
        if (m_tbl == null)
        {
            return;
        }
        if (SoulzMain.IsChangingScene() || SoulzMain.IsActiveScene(SceneName.battleNet) == false)
        {
            return;
        }
        // Re-placing the arrow every frame lets it follow the card when the hand layout or the
        // drag position changes.
        if (m_ArrowMode == ArrowMode.OnScreen)
        {
            UpdateArrowBeginPos(m_tbl);
            UpdateArrowEndPos(m_tbl);
        }
    }

    private Vector3 GetArrowBeginPoint(int _hand_index)
    {
        // Every failed check returns Vector3.zero, so a missing row, a TutorialType other than 1,
        // a missing UI camera or HUD, or an empty slot puts the arrow start at the UI origin.
        var ret = Vector3.zero;

        if (m_tbl == null)
        {
            return ret;
        }

        if (m_tbl.TutorialType != 1)
        {
            return ret;
        }

        var ui_camera = SoulzMain.Instance.GetUICamera();
        var hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
        if (ui_camera == null || hud == null)
        {
            return ret;
        }

        UICardBase_N card = hud.GetCardFromHandIndex(_hand_index);
        if (card == null)
        {
            return ret;
        }

        Vector3 card_pos = Vector3.zero;
        // While the hand card info view is active in the hierarchy, its drag position is used
        // instead of the card's own transform.
        if (hud.m_handCardInfo != null && hud.m_handCardInfo.gameObject.activeInHierarchy)
        {
            card_pos = hud.m_handCardInfo.GetDragPos();
        }
        else
        {
            card_pos = card.transform.position;
        }

        // The card is projected through the UI camera on both sides into the local space of
        // UIManager's root RectTransform, and Z is dropped.
        Vector3 point = UIUtil.WorldPointToScreenLocalPoint(ui_camera, card_pos, ui_camera, UIManager.Instance.GetRectTransform());
        Vector3 localized_point = new Vector3(point.x, point.y);

        return localized_point;
    }

    private Vector3 GetArrowEndPoint(int tile_x, int tile_z)
    {
        var ret = Vector3.zero;

        var ui_camera = SoulzMain.Instance.GetUICamera();
        var wld_camera = SoulzMain.Instance.GetWorldCamera();
        if (BattlenetController.Instance == null || ui_camera == null || wld_camera == null)
        {
            return ret;
        }

        var tile = BoardManager.Instance.FindTile(tile_x, tile_z);
        if (tile == null)
        {
            return ret;
        }

        // Unlike the begin point, the tile is projected with the world camera before being mapped
        // into the UI root's local space.
        Vector3 point = UIUtil.WorldPointToScreenLocalPoint(wld_camera, tile.transform.position, ui_camera, UIManager.Instance.GetRectTransform());

        ret = new Vector3(point.x, point.y);

        return ret;
    }

    public void SuccessBattleCommand(BattleNetPacketReply _packet_type)
    {
        // Hides the guide component, both arrows, the global hand guide and then every registered
        // component, leaving nothing of the step on screen.
        m_tutCompDic[eTutorialComponentID.Guide].Hide();

        m_ArrowMode = ArrowMode.None;
        ArrowManager.Instance.GetIndicatorArrow(eArrow.Indicator_Card).HideArrow();
        ArrowManager.Instance.GetIndicatorArrow(eArrow.Indicator_Pawn).HideArrow();

        UIManager.Instance.GetHandGuide().Hide();

        var tut_comp_list = m_tutCompDic.Values.ToList<UITutorialCompBase>();
        foreach (var tut_comp in tut_comp_list)
        {
            tut_comp.Hide();
        }
    }

    public int GetHandCardTidFromIndex(int _index)
    {
        // Returns -1 when no recorded entry has that index, for example index 5 with a four-card
        // hand.
        int ret = -1;

        foreach (var info in m_handInfoList)
        {
            if (info.index == _index)
            {
                ret = info.cardTid;
                break;
            }
        }

        return ret;
    }

    protected override void OnClick_Exit_Process()
    {
        // Exit opens the battle info popup and passes StopTutorial as its callback instead of
        // stopping right away.
        UIPopUp_Battle_Info.ShowUIHelper(null, null, () =>
        {
            StopTutorial();
        });
    }
}

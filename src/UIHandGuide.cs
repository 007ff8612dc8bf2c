/*
 * Moves an animated hand pointer to show the player where to touch during a tutorial step. Show
 * stores the table row and a map of button rects, restarts the looping hand tween, and then
 * Update_UI runs every frame while the object is active. For drag guides in battle, it plays a 2.5
 * second one-shot tween and slides the hand from a hand card or tile toward an end tile. Otherwise
 * it sits on a hand card, a tile or a named button, using the row's offset and rotation. Rows with
 * no touch command or a guide type of 0 or less hide the guide.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHandGuide : UIHandGuideBase
{
    private enum eUIHandGuide_Type
    {
        OnTheTarget = 1,
        DragAndDropBetweenTargets = 2,
    }

    private TBL.TutorialTable.Tutorial m_tbl;
    private Dictionary<string, RectTransform> m_btnDic;

    private GameObject m_HandRoot;
    private UnityEngine.UI.TweenMain m_HandImage;
    /// <summary>
    /// Tween duration read from the prefab in InitOnce; Show restores it for the looping style.
    /// </summary>
    private float m_HandImageTweenDurationOrigin;
    private float m_dragTweenRunningTime;  // param : _data.UIHandGuide_Type == 2
    private const float m_dragTweenDuration = 2.5f; // param : _data.UIHandGuide_Type == 2

    private SoulzTween.EasingFunction m_tweenEaseFunc = SoulzTween.EasingFunctionLinear;

    private bool m_inited = false;


    public void InitOnce()
    {
        if (m_inited)
        {
            return;
        }

        // Requires Root and Root/HandImage children; the hand image's local Z is set to 0 once
        // here.
        m_HandRoot = transform.Find("Root").gameObject;

        m_HandImage = transform.FindChild<UnityEngine.UI.TweenMain>("Root/HandImage");
        m_HandImage.transform.SetLocalPosZ(0f);
        m_HandImageTweenDurationOrigin = m_HandImage.duration;

        m_inited = true;
    }

    public void Show(TBL.TutorialTable.Tutorial _tbl, Dictionary<string, RectTransform> _btnDic)
    {
        m_tbl = _tbl;
        m_btnDic = _btnDic;

        InitOnce();

        PlayHandTween(UnityEngine.UI.TweenMain.Style.Loop, m_HandImageTweenDurationOrigin);

        // Reset to 0 so the next drag-mode Update_UI starts a fresh one-shot tween from the start
        // point.
        m_dragTweenRunningTime = 0f;

        Update_UI();
    }

    private void Update()
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        Update_UI();
    }

    private void Update_UI()
    {
        // A missing row, an empty touch command or a non-positive guide type deactivates the whole
        // object, which stops Update until the next Show reactivates it.
        if (m_tbl == null || string.IsNullOrEmpty(m_tbl.TouchCommand_Key) || m_tbl.UIHandGuide_Type <= 0)
        {
            Hide();
            return;
        }

        // Rotation is reset each frame; only the button branch applies the row's Z rotation
        // afterwards.
        transform.localRotation = Quaternion.identity;

        var ui_camera = SoulzMain.Instance.GetUICamera();
        var wld_camera = SoulzMain.Instance.GetWorldCamera();

        var tmpCommand = (eTutorialTouchCommand)Util.StringToEnum<eTutorialTouchCommand>(m_tbl.TouchCommand_Key);
        bool is_type2 = (m_tbl.UIHandGuide_Type == (int)eUIHandGuide_Type.DragAndDropBetweenTargets);
        // Drag mode is checked before the touch command, so a type 2 row in battle never reaches
        // the hand, tile or button branches.
        if (SoulzMain.IsActiveScene(SceneName.battleNet) == true && is_type2 != false)
        {
            // 손가락이 특정 위치에서 특정 위치로 이동하는 로직
            if (m_dragTweenRunningTime <= 0f)
            {
                PlayHandTween(UnityEngine.UI.TweenMain.Style.Once, m_dragTweenDuration);
            }
            // t runs from 0 to 1 over 2.5 seconds, so 1.25 s in gives t = 0.5. At 2.5 s or later
            // the timer resets to 0, and the next frame restarts the tween, which repeats the
            // slide.
            m_dragTweenRunningTime += Time.deltaTime;
            float t = m_dragTweenRunningTime / m_dragTweenDuration;
            if (m_dragTweenRunningTime >= m_dragTweenDuration)
            {
                m_dragTweenRunningTime = 0f;
            }

            var tutorial_ui = UIManager.Instance.GetUI_N<UIBattleTutorialPanel>();
            if (tutorial_ui != null && m_tweenEaseFunc != null)
            {
                Vector3 pos_from = Vector3.zero;
                Vector3 pos_to = Vector3.zero;

                // tile or card에서 출발
                if (Util.EqualIgnoreCase(m_tbl.Arrow_UI_Begin_Key, "hand_index"))
                {
                    int index = Util.ConvertToInt32(m_tbl.Arrow_UI_Begin_Value, true);
                    int card_tid = tutorial_ui.GetHandCardTidFromIndex(index);
                    var card = BattlenetController.Instance.GetHandCardFromTid(card_tid);
                    if (card != null)
                    {
                        pos_from = WorldPointToScreenLocalPoint(ui_camera, card.transform.position);
                    }
                }
                else if (Util.EqualIgnoreCase(m_tbl.Arrow_UI_Begin_Key, "tile_index"))
                {
                    var tile_pos = SoulzJson.FromJson<TILE_POS>(m_tbl.Arrow_UI_Begin_Value);
                    var tile = BoardManager.Instance.FindTile(tile_pos.x, tile_pos.z);
                    if (tile != null)
                    {
                        pos_from = WorldPointToScreenLocalPoint(wld_camera, tile.transform.position);
                    }
                }

                // tile로 이동
                {
                    // The end is always read as a tile from the end value, whatever the end key
                    // says.
                    var tile_pos = SoulzJson.FromJson<TILE_POS>(m_tbl.Arrow_UI_End_Value);
                    var tile = BoardManager.Instance.FindTile(tile_pos.x, tile_pos.z);
                    if (wld_camera != null && tile != null)
                    {
                        pos_to = WorldPointToScreenLocalPoint(wld_camera, tile.transform.position);
                    }
                }

                Vector3 now_pos = Vector3.zero;
                // Each axis is eased separately from start to end by t, and Z stays 0.
                now_pos.x = m_tweenEaseFunc(pos_from.x, pos_to.x, t);
                now_pos.y = m_tweenEaseFunc(pos_from.y, pos_to.y, t);
                transform.localPosition = now_pos;
            }
        }
        else if (SoulzMain.IsActiveScene(SceneName.battleNet) == true && tmpCommand == eTutorialTouchCommand.hand)
        {
            // TouchCommand_Value_0 is read here as the hand slot index, and below as TILE_POS JSON
            // for the tile command.
            int card_index = Util.ConvertToInt32(m_tbl.TouchCommand_Value_0);
            var hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
            if (hud == null)
            {
                return;
            }
            var card = hud.GetCardFromHandIndex(card_index);
            if (ui_camera != null && card != null)
            {
                transform.localPosition = WorldPointToScreenLocalPoint(ui_camera, card.transform.position);
            }
        }
        else if (SoulzMain.IsActiveScene(SceneName.battleNet) == true && tmpCommand == eTutorialTouchCommand.tile)
        {
            var tile_pos = SoulzJson.FromJson<TILE_POS>(m_tbl.TouchCommand_Value_0);
            var tile = BoardManager.Instance.FindTile(tile_pos.x, tile_pos.z);
            if (wld_camera != null && tile != null)
            {
                transform.localPosition = WorldPointToScreenLocalPoint(wld_camera, tile.transform.position);
            }
        }
        else if (m_btnDic.Count > 0 && tmpCommand == eTutorialTouchCommand.button)
        {
            // The key from TutorialManager picks the button rect. When that button is missing or
            // inactive, only the hand root is hidden, so the guide object stays active and keeps
            // checking every frame.
            string group_key = TutorialManager.Instance.GetTouchCommandBtnUid(m_tbl);
            RectTransform target_btn_rect;
            m_btnDic.TryGetValue(group_key, out target_btn_rect);
            if (target_btn_rect == null)
            {
                m_HandRoot.gameObject.SetActive(false);
                return;
            }

            if (target_btn_rect.gameObject.activeInHierarchy == false)
            {
                m_HandRoot.gameObject.SetActive(false);
                return;
            }
            else
            {
                m_HandRoot.gameObject.SetActive(true);
            }

            // Takes the button's world position, then adds its rect center in local space so
            // pivots off the center still land on the button's middle; a bottom-left pivot on a
            // 100x40 button adds (50, 20).
            transform.position = target_btn_rect.transform.position;
            Vector3 pos = transform.localPosition;
            pos.x += target_btn_rect.rect.center.x;
            pos.y += target_btn_rect.rect.center.y;
            transform.localPosition = pos;

            transform.localPosition = transform.localPosition + new Vector3(
                m_tbl.TouchGuide_OffsetX,
                m_tbl.TouchGuide_OffsetY,
                0f);
            transform.localRotation = Quaternion.Euler(0f, 0f, m_tbl.TouchGuide_RotZ);
        }
    }

    private void PlayHandTween(UnityEngine.UI.TweenMain.Style _style, float _duration)
    {
        if (m_HandImage == null)
        {
            return;
        }

        // Playing a tween also reactivates the guide if it was hidden.
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }

        m_HandImage.style = _style;
        m_HandImage.duration = _duration;
        m_HandImage.ResetToBeginning();
        m_HandImage.PlayForward();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private Vector3 WorldPointToScreenLocalPoint(Camera _world_cam, Vector3 _world_point)
    {
        // Maps the point into the popup UI root's local space and drops Z.
        var ui_camera = SoulzMain.Instance.GetUICamera();
        RectTransform ui_root_popup = UIManager.Instance.GetUIRootPopup();
        Vector3 point = UIUtil.WorldPointToScreenLocalPoint(_world_cam, _world_point, ui_camera, ui_root_popup);
        Vector3 localized_point = new Vector3(point.x, point.y);
        return localized_point;
    }
}

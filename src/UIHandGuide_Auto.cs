/*
 * Points a hand guide at either a given UI transform or a board tile, depending on which Show
 * overload was called, and re-places it every frame while active. Positions are projected into the
 * popup UI root's local space, and Hide deactivates the object.
 */
using UnityEngine;

public class UIHandGuide_Auto : UIHandGuideBase
{
    private eTutorialTouchCommand m_touchCommand;
    private Transform m_targetUI;
    private TILE_POS m_tilePos;
    private bool m_inited = false;


    public void InitOnce()
    {
        if (m_inited)
        {
            return;
        }

        m_inited = true;
    }

    public void Show(Transform _targetUI)
    {
        gameObject.SetActive(true);
        m_touchCommand = eTutorialTouchCommand.hand;
        m_targetUI = _targetUI;
        Update_UI();
    }

    /// <summary>
    /// Returns without showing the guide when no battle controller exists.
    /// </summary>
    public void Show(int _tile_x, int _tile_z)
    {
        if (BattlenetController.Instance == null)
        {
            return;
        }

        gameObject.SetActive(true);
        m_touchCommand = eTutorialTouchCommand.tile;
        m_tilePos = new TILE_POS(_tile_x, _tile_z);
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
        // If the target transform is gone or the tile is not found, the guide keeps its last
        // position instead of hiding.
        if (m_touchCommand == eTutorialTouchCommand.hand)
        {
            if (m_targetUI == null)
            {
                return;
            }

            transform.localPosition = WorldPointToScreenLocalPoint(SoulzMain.Instance.GetUICamera(), m_targetUI.position);
        }
        else if (m_touchCommand == eTutorialTouchCommand.tile)
        {
            var tile = BoardManager.Instance.FindTile(m_tilePos.x, m_tilePos.z);
            if (tile == null)
            {
                return;
            }
            transform.localPosition = WorldPointToScreenLocalPoint(SoulzMain.Instance.GetWorldCamera(), tile.transform.position);
        }
    }

    private Vector3 WorldPointToScreenLocalPoint(Camera _world_cam, Vector3 _world_point)
    {
        // Converting a point also activates the object, so the guide is shown again whenever a
        // position is computed.
        gameObject.SetActive(true);

        var ui_camera = SoulzMain.Instance.GetUICamera();
        var ui_root_popup = UIManager.Instance.GetUIRootPopup();
        Vector3 point = UIUtil.WorldPointToScreenLocalPoint(_world_cam, _world_point, ui_camera, ui_root_popup);
        Vector3 localized_point = new Vector3(point.x, point.y);
        return localized_point;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

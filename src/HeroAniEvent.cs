/*
 * Forwards animation-triggered calls to listeners. MoveTarget and ReturnMove pass their duration
 * to delegates that other code assigns, and CameraAnimation passes a camera animation name to the
 * battle world manager.
 */
using UnityEngine;

public class HeroAniEvent : MonoBehaviour
{
    public System.Action<float> m_MoveTarget;
    public System.Action<float> m_ReturnMove;

    public void MoveTarget(float _duration)
    {
        // Nothing happens when no listener is assigned, so an event can fire before setup without
        // error.
        if (m_MoveTarget != null)
        {
            m_MoveTarget(_duration);
        }
    }
    public void ReturnMove(float _duration)
    {
        if (m_ReturnMove != null)
        {
            m_ReturnMove(_duration);
        }
    }

    public void CameraAnimation(string _cameraAni)
    {
        // Both the controller singleton and its world manager are checked, so the call is skipped
        // outside a set-up battle.
        if (BattlenetController.Instance != null)
        {
            if (BattlenetController.Instance.m_worldManager != null)
            {
                BattlenetController.Instance.m_worldManager.PlayCameraAni(_cameraAni);
            }
        }
    }
}

/*
 * Holds one process-wide alive state. The instance is created lazily on first access to Instance,
 * and SetState and GetState then write and read that single value.
 */
using UnityEngine;

public class AliveManager
{
    private static AliveManager s_instance = null;
    public static AliveManager Instance
    {
        get
        {
            // The first read of Instance creates the object, and every later read returns that
            // same object.
            if(s_instance == null)
            {
                s_instance = new AliveManager();
            }

            return s_instance;
        }
    }

    [SerializeField]
    private eAliveState m_aliveState;

    // 网络状态阶段
    public void SetState(eAliveState _netState)
    {
        eAliveState old_state = m_aliveState;
        m_aliveState = _netState;

        if(old_state != m_aliveState)
        {
            string msg = Util.Format("AliveManager::SetState(), changed {0} => {1}", old_state, m_aliveState);
        }
    }

    public eAliveState GetState()
    {
        return m_aliveState;
    }
}

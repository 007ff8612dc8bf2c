/*
 * Holds tunable timing values set in the inspector, and is reached through SoulzMain.
 */
using UnityEngine;

public class DefinePlayerParam : MonoBehaviour
{
    public static DefinePlayerParam Instance { get { return SoulzMain.Instance != null ? SoulzMain.Instance.m_DefinePlayerParam : null; } }

    [SerializeField]
    float m_moveTime = 1f;
    public float MoveTime {
        get {
            // Floors the move time at 0.1 seconds.
            return Mathf.Max(0.1f , m_moveTime);
        }
    }

    [SerializeField]
    float m_heroSkillNotifyTime = 0.2f;
    public float HeroSkillNotifyTime {
        get {
            // Floors the notify time at 0.1 seconds.
            return Mathf.Max(0.1f, m_heroSkillNotifyTime);
        }
    }

    [SerializeField]
    float m_tileBuffWaitTimeWhenTurnEnd = 2f;
    public float TileBuffWaitTimeWhenTurnEnd {
        get {
            // Negative inspector values read as 0.
            return Mathf.Max(0, m_tileBuffWaitTimeWhenTurnEnd);
        }
    }

    [SerializeField]
    float m_attackAniTime = 1.2f;
    public float AttackAniTime {
        get {
            // Returned as set, with no floor.
            return m_attackAniTime;
        }
    }
}

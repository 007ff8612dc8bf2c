/*
 * A tappable box or stone in the lobby. It stores its slot index and type and reports whether the
 * world camera's ray through a screen point hits its child "Cube" BoxCollider. IsHit returns false
 * until InitOnce has found that collider.
 */
using UnityEngine;

public class LobbyGenObj : MonoBehaviour {
    public void InitOnce() {
        if (m_inited)
            return;

        m_collider = transform.FindChild<BoxCollider>("Cube");
        m_inited = true;
    }

    public void SetData(int _gen_index, LobbyGenType _gen_type) {
        this.m_genIndex = _gen_index;
        this.m_genType = _gen_type;
    }

    public int GetGenIndex() {
        return m_genIndex;
    }
    public LobbyGenType GetGenType() {
        return m_genType;
    }

    public bool IsHit(Vector3 screen_point) {
        if (m_collider == null)
            return false;
        if (SoulzMain.Instance.GetWorldCamera() == null)
            return false;

        Ray ray = SoulzMain.Instance.GetWorldCamera().ScreenPointToRay(screen_point);
        RaycastHit hitInfo;
        bool isHit = m_collider.Raycast(ray, out hitInfo, float.MaxValue);
        return isHit;
    }

    [SerializeField]
    BoxCollider m_collider;

    [SerializeField]
    LobbyGenType m_genType;


    bool m_inited = false;

    /// <summary>
    /// -1 until SetData assigns a slot.
    /// </summary>
    [SerializeField]
    int m_genIndex = -1;
}

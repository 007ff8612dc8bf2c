using UnityEngine;

/// <summary>
/// Ramps the _CoreStrength shader value linearly from start to target over m_duration seconds after
/// each enable.
/// </summary>
public class CoreColorStrengthControl : MonoBehaviour {
    public float m_startColorStrength;
    public float m_targetColorStrength;
    public float m_duration;

    float m_factor;
    float m_curValue;

    Material m_material;

    bool m_active;

    // Use this for initialization
    void Awake() {
        m_material = GetComponent<MeshRenderer>().material;
        m_curValue = m_startColorStrength;
        // The rate is computed once in Awake, e.g. 0 to 2 over 0.5 s gives 4 per second; a
        // duration of 0 gives an infinite rate.
        m_factor = (m_targetColorStrength - m_startColorStrength) / m_duration;
	}

    void OnEnable()
    {
        if (m_material)
            m_material.SetFloat("_CoreStrength", m_startColorStrength);
        m_curValue = m_startColorStrength;
        m_active = true;
    }

    void Update()
    {
        if (!m_active)
            return;

        m_curValue += (Time.deltaTime * m_factor);

        // Finishes when the value reaches the target from the side it started on, so a target under
        // the start ramps down and ends there.
        if (m_factor >= 0f ? m_curValue >= m_targetColorStrength : m_curValue <= m_targetColorStrength)
        {
            if (m_material)
                m_material.SetFloat("_CoreStrength", m_targetColorStrength);
            m_active = false;
        }
        else
        {
            if (m_material)
            m_material.SetFloat("_CoreStrength", m_curValue);
        }
    }
}

using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine.UI;
using UnityEngine.Profiling;

#if UNITY_EDITOR
[ExecuteInEditMode]
#endif

public class EffectMask : Mask {
    Vector3 m_cachePosition;
    Vector3 m_cacheScale;

    protected override void Awake() {
        base.Awake();
        graphic.RegisterDirtyLayoutCallback(SetMask);
    }

    void Update() {
        if ( m_cachePosition != transform.position || m_cacheScale != transform.localScale ) {
            m_cachePosition = transform.position;
            m_cacheScale = transform.localScale;

            SetMask();
        }
    }
    
    void SetMask() {
        RectTransform rtrn = transform as RectTransform;

        float x = rtrn.rect.xMin * rtrn.lossyScale.x + transform.position.x;
        float y = rtrn.rect.yMin * rtrn.lossyScale.y + transform.position.y;

        float width = rtrn.rect.xMax * rtrn.lossyScale.x + transform.position.x;
        float height = rtrn.rect.yMax * rtrn.lossyScale.y + transform.position.y;

        ParticleSystemRenderer[] particles = transform.GetComponentsInChildren<ParticleSystemRenderer>();
        foreach (ParticleSystemRenderer _particle in particles) {
            _particle.sharedMaterial.SetFloat("_MinX", x);
            _particle.sharedMaterial.SetFloat("_MinY", y);
            _particle.sharedMaterial.SetFloat("_MaxX", width);
            _particle.sharedMaterial.SetFloat("_MaxY", height);
        }
    }
}

/*
 * Blends a color property on a child renderer's material toward a target color and back. The first
 * child renderer whose material has the property is found lazily and cached, and its color at that
 * moment becomes the color to return to. Each public change stops the coroutine in m_corourine
 * before starting a new one. OnDisable stops it and restores the original color.
 */
using UnityEngine;
using System.Collections;
using Edelweiss.Coroutine;

public class ChildTintColorControl : MonoBehaviour {
    public string m_propertyName = "_Color";

    Color m_originColor;
    Color m_targetColor;
    
    Material m_material;

    SafeCoroutine m_corourine;

    public void Init() {
        GetMaterial();
    }

    Material GetMaterial() {
        if (m_material == null) {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers) {
                // Renderer.material gives this renderer its own material instance, so the change
                // does not reach other objects that share the asset.
                Material mat = renderer.material;
                if (mat.HasProperty(m_propertyName)) {
                    m_material = mat;
                    m_originColor = m_material.GetColor(m_propertyName);
                    break;
                }
            }
        }
        return m_material;
    }

    public void SetTargetColor(string _targetColorHex) {
        ColorUtility.TryParseHtmlString(_targetColorHex, out m_targetColor);
    }

    /// <summary>
    /// Fades in over 0.3s, holds, and fades back over 0.5s. Example: a total of 2 gives a hold of
    /// 1.2s.
    /// </summary>
    public void ChangeReturnColor(float _totalDuration) {
        Util.StopSafeCoroutine(this, m_corourine);
        m_corourine = Util.StartSafeCoroutine(this, coChangeReturnColor(0.3f, 0.5f, _totalDuration));
    }

    IEnumerator coChangeReturnColor(float _changeDuration, float _returnDuration, float _totalDuration) {
        float duration = _totalDuration - _changeDuration - _returnDuration;
        yield return Util.StartSafeCoroutine(this, coChangeColor(_changeDuration, m_targetColor));
        yield return new WaitForSeconds(duration);
        yield return Util.StartSafeCoroutine(this, coChangeColor(_returnDuration, m_originColor));
    }

    public void ChangeColor(float _duration) {
        Util.StopSafeCoroutine(this, m_corourine);
        m_corourine = Util.StartSafeCoroutine(this, coChangeColor(_duration, m_targetColor));
    }

    public void ReturnColor(float _duration) {
        Util.StopSafeCoroutine(this, m_corourine);
        m_corourine = Util.StartSafeCoroutine(this, coChangeColor(_duration, m_originColor));
    }

    private void OnDisable() {
        Util.StopSafeCoroutine(this, m_corourine);
        Material mat = GetMaterial();
        if (mat != null) {
            mat.SetColor(m_propertyName, m_originColor);
        }
    }

    /// <summary>
    /// remainTime/_duration falls from 1 to 0, so the Lerp moves from the starting color toward the
    /// target. The final SetColor lands exactly on the target, and a zero duration sets it at once.
    /// </summary>
    IEnumerator coChangeColor(float _duration, Color _targetColor) {
        Material mat = GetMaterial();
        if (mat == null) { yield break; }

        Color startColor = mat.GetColor(m_propertyName);
        float endTime = Time.time + _duration;
        while (endTime > Time.time) {
            float remainTime = endTime - Time.time;
            Color color = Color.Lerp(_targetColor, startColor, remainTime / _duration);
            mat.SetColor(m_propertyName, color);
            yield return null;
        }
        mat.SetColor(m_propertyName, _targetColor);
    }
}

/*
 * When the object is enabled, plays the configured sound path once, skipping an empty path or a
 * missing sound manager.
 */
using UnityEngine;

public class EnableOnSound : MonoBehaviour
{
    public string m_soundPath = string.Empty;

    void OnEnable()
    {
        if(string.IsNullOrEmpty(m_soundPath) == false && SingletonDestroy<SoundManager>.Instance != null)
        {
            SingletonDestroy<SoundManager>.Instance.playSound(m_soundPath);
        }
    }

}

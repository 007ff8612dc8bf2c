/*
 * Plays background music and one-shot sound effects, with volumes loaded from the saved sound
 * options. Background music alternates between two looping AudioSources on this object, so a new
 * track can fade in while the old one fades out and is then unloaded from the asset caches.
 * Effects each get their own child GameObject and AudioSource, which removes itself after the clip
 * ends unless it loops. init must run before any BGM call, and PlayBGM calls it itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : SingletonDestroy<SoundManager>
{
    void Start()
    {
        init();
    }

    /// <summary>
    /// currentBGM always points at either bgm1 or bgm2; the other one is the source being faded out
    /// or sitting idle.
    /// </summary>
    AudioSource currentBGM;
    AudioSource bgm1;
    AudioSource bgm2;
    AudioClip bgmBackupClip;

    /// <summary>
    /// Both volumes stay within 0..1 once set through the setters, because they clamp their input.
    /// </summary>
    private float m_bgmVolume = 1f;
    private float m_volume = 1f;

    /// <summary>
    /// Asset names in this list load through the built-in resource path instead of the downloaded
    /// bundle.
    /// </summary>
    private readonly List<string> m_builtinSoundList = new List<string>()
    {
        TableUtil.DefineSound.LobbyBGM,
    };

    /// <summary>
    /// Re-reads the saved volumes on every call, but creates the two sources only on the first
    /// call, because the bgm1 check returns early afterwards.
    /// </summary>
    void init()
    {
        // 사운드 옵션 값 적용.
        m_bgmVolume = PlayerPrefsManager.Option.GetBGMVolume();
        m_volume = PlayerPrefsManager.Option.GetFXVolume();

        if (bgm1 != null)
        {
            return;
        }
        
        // 오디오 소스는 장터에서는 한개의 BGM만 틀면 되서 최상단GO에 붙인다.
        bgm1 = this.gameObject.AddComponent<AudioSource>();
        // Looping lets a BGM track keep playing until PlayBGM or StopBGM replaces or stops it.
        bgm1.loop = true;
        bgm1.volume = m_bgmVolume;

        // fading을 위해 하나 더 가짐
        bgm2 = this.gameObject.AddComponent<AudioSource>();
        bgm2.loop = true;
        bgm2.volume = m_bgmVolume;

        currentBGM = bgm1;
    }

    /// <summary>
    /// BGM볼륨 설정.
    /// </summary>
    /// <param name="_volume"></param>
    public void SetBGMVolume(float _volume)
    {
        // Only the currently active source picks up the new volume; a source that is still fading
        // out keeps its own value.
        m_bgmVolume = Mathf.Clamp01(_volume);
        currentBGM.volume = m_bgmVolume;
    }

    /// <summary>
    /// 볼륨 설정
    /// </summary>
    /// <param name="_volume"></param>
    public void SetVolume(float _volume)
    {
        m_volume = Mathf.Clamp01(_volume);
    }

    /// <summary>
    /// With nothing playing, the clip is loaded and started at once. If the requested asset name is
    /// already playing, nothing happens. Otherwise the active source fades out, the other source
    /// becomes current and fades in with the new clip.
    /// </summary>
    public void PlayBGM(string bundleType, string path)
    {
        init();
        if (!currentBGM.isPlaying)
        {
            currentBGM.clip = LoadSoundBgm(bundleType, path);
            if (currentBGM.clip != null)
            {
                currentBGM.Play();
            }
        }
        else
        {
            // 이미 플레이중이면 
            // Fading out후 , Fading In
            if (currentBGM.clip.name == path)
            {
                return;
            }
            // The fade-out coroutine is started before the swap, so it holds the old source while
            // currentBGM moves to the other one.
            Util.StartSafeCoroutine(this, _fade(currentBGM, true));
            if (currentBGM == bgm1)
            {
                currentBGM = bgm2;
            }
            else
            {
                currentBGM = bgm1;
            }
            // If the clip fails to load, the swap still happens and the old track still fades out,
            // so the result is silence.
            currentBGM.clip = LoadSoundBgm(bundleType, path);
            if (currentBGM.clip != null)
            {
                Util.StartSafeCoroutine(this, _fade(currentBGM, false));
            }
        }
    }

    /// <summary>
    /// Returns null when the bundle type string does not parse into an AssetBundleType.
    /// </summary>
    private AudioClip LoadSoundBgm(string _bundleType, string _assetName)
    {
        AssetBundleType? bundle_type = Util.StringToEnum<AssetBundleType>(_bundleType);
        if (bundle_type == null)
            return null;

        AudioClip audioClip = null;
        if (m_builtinSoundList.Contains(_assetName))
        {
            audioClip = AssetBundleManager.Instance.LoadBuiltinResource<AudioClip>((AssetBundleType)bundle_type, _assetName);
        }
        else
        {
            audioClip = AssetBundleManager.Instance.Load<AudioClip>((AssetBundleType)bundle_type, _assetName);
        }

        return audioClip;
    }

    /// <summary>
    /// Fading out lowers the volume by deltaTime/fadetime each frame, so full volume reaches zero
    /// in about fadetime (4) seconds. Fading in waits fadetime - 2 (2) seconds, then raises the
    /// volume by deltaTime each frame, so reaching 1.0 takes about one more second.
    /// </summary>
    IEnumerator _fade(AudioSource bgm, bool fadeout)
    {
        if (fadeout)
        {
            while (bgm.volume > 0)
            {
                bgm.volume = bgm.volume - (1 / fadetime) * Time.deltaTime;
                yield return null;
                // If a later PlayBGM switched back to this source while it was fading out, the
                // fade stops here and the clip stays loaded.
                if (bgm == currentBGM)
                {
                    yield break;
                }
            }
            // The clip name is read before clearing so the matching entry can be dropped from both
            // the bundle cache and the built-in cache.
            bgm.Stop();

            // BGM이 Stop되면 그 클립은 소스에서 제거합니다.
            // 소스 Stop무시하고 clip을 바꾸면 소리가 끊깁니다.
            string sound_name = bgm.clip.name;
            bgm.clip = null;
            AssetBundleManager.Instance.RemoveCachedAsset(AssetBundleType.sound, sound_name);
            AssetBundleManager.Instance.RemoveCachedAsset_BuiltIn(AssetBundleType.sound, sound_name);
        }
        else
        {
            yield return new WaitForSeconds(fadetime - 2.0f);
            bgm.volume = 0;
            bgm.Play();
            // The final assignment below snaps the volume to m_bgmVolume, because the last
            // per-frame step can overshoot it.
            while (bgm.volume < m_bgmVolume)
            {
                bgm.volume = bgm.volume + Time.deltaTime;
                yield return null;
            }
            bgm.volume = m_bgmVolume;
        }
    }
    // fade speed
    float fadetime = 4.0f;

    /// <summary>
    /// Stops only the active source; a source still fading out is left to its coroutine.
    /// </summary>
    public void StopBGM()
    {
        currentBGM.Stop();
    }

    public AudioSource playSound(string path, float delay = 0)
    {
        return PlaySound(path, delay, Vector3.zero, false);
    }

    /// <summary>
    /// The caller gets back the AudioSource, or null when downloads are incomplete or the clip is
    /// missing. A looping sound is never auto-destroyed, so its caller has to stop or destroy it.
    /// </summary>
    public AudioSource PlaySound(string path, float delay = 0, Vector3 pos = default(Vector3), bool loop = false)
    {
        GameObject go = new GameObject(path);
        go.transform.parent = this.transform;
        go.transform.position = pos;
        AudioSource audio = go.AddComponent<AudioSource>();

        // The temporary GameObject is destroyed before returning, so no silent child object is
        // left behind.
        if (AssetBundleManager.Instance.IsDownloadComplete == false)
        {
            Destroy(go);
            return null;
        }

        audio.clip = AssetBundleManager.Instance.Load<AudioClip>(AssetBundleType.sound, path);

        if (audio == null)
        {
            return null;
        }

        // minDistance 20 keeps the sound at full volume within 20 units of pos.
        audio.minDistance = 20;
        audio.loop = loop;

        if (audio.clip == null)
        {
            Destroy(go);
            return null;
        }
        audio.volume = m_volume;
        if (loop == false)
        {
            // The lifetime covers the delay, the clip and half a second of margin. For example, a
            // 2 s clip with a 1 s delay lives for 3.5 s.
            go.AddComponent<AutoDestory>().fLife = audio.clip.length + delay + 0.5f;
        }
        // A delayed sound is started by the DelaySound coroutine after the given number of
        // seconds.
        if (delay > 0)
        {
            Util.StartSafeCoroutine(this, DelaySound(audio, delay));
        }
        else
        {
            audio.Play();
        }
        return audio;
    }

    IEnumerator DelaySound(AudioSource audio, float delay)
    {
        yield return new WaitForSeconds(delay);
        audio.Play();
    }

    /// <summary>
    /// Removes the lobby BGM from both the bundle cache and the built-in cache, because it may have
    /// been loaded through either path.
    /// </summary>
    public void ExplicitDestroy()
    {
        AssetBundleManager.Instance.RemoveCachedAsset(AssetBundleType.sound, TableUtil.DefineSound.LobbyBGM);
        AssetBundleManager.Instance.RemoveCachedAsset_BuiltIn(AssetBundleType.sound, TableUtil.DefineSound.LobbyBGM);
    }
}

/*
 * Animates the blur iterations and spread of the UBlur component on the same object, using two
 * iTween ValueTo tweens that run in parallel and share delay, duration and easing. Enabling the
 * component stops any running tweens on the object and restarts them if playOnEnable is set, and
 * disabling stops them. The update callbacks write to UBlur only while isPlaying is set.
 */
using System;
using System.Collections;
using UnityEngine;
using X.UBlur;

/// <summary>
/// UBlur tween.
/// </summary>
[RequireComponent(typeof(UBlur))]
[AddComponentMenu("UI/Tweening/UBlur Tween")]
public class UBlurTween : MonoBehaviour
{

    [Serializable]
    public class BlurInfo
    {
        public uint iterations = 0;
        public float blurSpread = 0;
    }

    UBlur ublur;
    public bool isPlaying = false;
    public float delay = 0;
    public BlurInfo from = new BlurInfo();
    public BlurInfo to = new BlurInfo();
    public float duration = 1.0f;
    public iTween.EaseType easeType = iTween.EaseType.linear;
    public bool playOnEnable = true;

    #region function

    void OnEnable()
    {
        if (ublur == null)
            ublur = GetComponent<UBlur>();


        StopTween();
        if (playOnEnable)
            PlayTween();

    }

    void OnDisable(){
        StopTween();
    }

    void PlayTween()
    {
        isPlaying = true;
        Hashtable args = new Hashtable();
        // Iterations are tweened as a float and truncated back to int in OnUpdate_iterations, so a
        // value of 2.9 applies 2 iterations.
        args.Add("from", (float)from.iterations);
        args.Add("to", (float)to.iterations);
        args.Add("time", duration);
        args.Add("easetype", easeType);
        args.Add("onupdate", "OnUpdate_iterations");
        args.Add("delay", delay);
        // Only the iterations tween has an onstart callback, so the blur is switched on once,
        // after the delay.
        args.Add("onstart", "OnStart_iterations");
        iTween.ValueTo(gameObject, args);

        Hashtable args1 = new Hashtable();
        args1.Add("from", from.blurSpread);
        args1.Add("to", to.blurSpread);
        args1.Add("time", duration);
        args1.Add("easetype", easeType);
        args1.Add("onupdate", "OnUpdate_blurSpread");
        args1.Add("delay", delay);
        iTween.ValueTo(gameObject, args1);
    }

    void OnStart_iterations(){
        if (ublur != null)
            ublur.EnableBlur(true);
    }


    #region stop

    void StopTween()
    {
        isPlaying = false;
        // iTween.Stop on the gameObject stops every iTween on this object, not just these two.
        iTween.Stop(gameObject);
    }

    #endregion



    #endregion

    #region  callback

    void OnUpdate_iterations(float val)
    {		
        if (isPlaying && ublur != null)
            ublur.blurIterations = (int)val;
    }

    void OnUpdate_blurSpread(float val)
    {
        if (isPlaying && ublur != null)
            ublur.blurSpread = val;
    }

    #endregion
}

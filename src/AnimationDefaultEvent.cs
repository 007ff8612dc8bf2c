/*
 * Plays a named sound at this object's position, and does nothing while no sound manager instance
 * exists.
 */
using UnityEngine;

public class AnimationDefaultEvent : MonoBehaviour {


    public void PlaySound(string str)
    {
        if (SingletonDestroy<SoundManager>.Instance == null)
            return;

        SingletonDestroy<SoundManager>.Instance.PlaySound(str, 0f, transform.position);
    }

}

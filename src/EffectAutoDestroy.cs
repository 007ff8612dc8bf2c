/*
 * Removes an effect object once nothing under it is still playing. Each frame it checks the child
 * particle systems, the Animators against the time elapsed since it started, and the legacy
 * Animations. The object is destroyed only when all three checks agree. It is also destroyed when
 * disabled, if it carries EffectSettings.
 */
using UnityEngine;

/// EffectAutoDestroy

public class EffectAutoDestroy : MonoBehaviour
{
	/// <summary>
	/// Seconds since the first Update; it is compared with the longest Animator clip.
	/// </summary>
	private float time = 0;

	void Update()
	{
		bool is_kill = true;
// PS
		ParticleSystem[] ps = this.gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (var p in ps) {
			if (p.isPlaying)
			{
				is_kill = false;
				break;
			}
		}

// animator

        Animator[] animators = this.gameObject.GetComponentsInChildren<Animator>();
        if (animators.Length > 0)
        {
			// Stays -1 if no Animator has a current clip, which keeps the object alive. With a
			// longest clip of 2s, the object is kept until time exceeds 2.
			float length = -1;

			foreach (Animator a in animators) {
                if(a.GetCurrentAnimatorClipInfo(0).Length == 0)
                {
                    continue;
                }
                    

				if (length < a.GetCurrentAnimatorClipInfo(0)[0].clip.length)
					length = a.GetCurrentAnimatorClipInfo(0)[0].clip.length;
			}

			if (!(length > 0 && length < time)) {
				is_kill = false;
            }
        }

		Animation[] animations = this.gameObject.GetComponentsInChildren<Animation>();
		if (animations.Length > 0)
		{
			foreach (Animation a in animations) {
				if (a.isPlaying)
				{
					is_kill = false;
					break;
				}
			}
		}

		if (is_kill)
			Destroy(this.gameObject);

		// Time is added after the check, so the first frame compares against 0.
		time += Time.deltaTime;
	}

    public void OnDisable()
    {
        // 인스턴스 처리 이펙트만 영향을 받도록 한다.
        EffectSettings e = this.gameObject.GetComponent<EffectSettings>();
        if (e != null)
        {
            Destroy(this.gameObject);
        }
    }
}

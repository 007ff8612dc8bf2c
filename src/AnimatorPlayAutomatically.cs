/*
 * Each time the object is enabled, calls Animator.Play with state hash 0 if PlayAutomatically is
 * set.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorPlayAutomatically : MonoBehaviour
{
    public bool PlayAutomatically = true;

    void OnEnable()
    {
        if (PlayAutomatically)
        {
            GetComponent<Animator>().Play(0);
        }
    }
}

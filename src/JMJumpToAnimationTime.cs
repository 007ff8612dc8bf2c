/*
 * JumpToTime stops this object's Animation, sets the time of the clip named
 * StageCamera_Animation_victory_mine 2, and plays again. Jump only calls Play.
 */
using UnityEngine;

public class JMJumpToAnimationTime : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    public void JumpToTime(float _time)
    {

        Animation anim = GetComponent<Animation>();
        anim.Stop();
        anim["StageCamera_Animation_victory_mine 2"].time = _time;
        anim.Play();
    }

    public void Jump()
    {
        Animation anim = GetComponent<Animation>();
        anim.Play();
    }
}

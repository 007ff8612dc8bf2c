/*
 * Base for character components. It wraps an Animator, reports animator state changes to
 * subclasses through OnChangeState, and forwards effect and sound requests to an EffectController
 * on this object and to the SoundManager.
 */
using UnityEngine;

public class CharaterBase : MonoBehaviour
{
    public GameObject playerObj;
    /// <summary>
    /// Starts at -1, so the first readable state normally counts as a change from -1.
    /// </summary>
    int prevState = -1;

    protected Animator m_animator;

    public int tid = -1;

    [System.Obsolete]
    public virtual void LoadData(int tid)
    {
        Destroy(playerObj);

        playerObj.transform.parent = transform;
        playerObj.transform.localPosition = Vector3.zero;
        playerObj.transform.localRotation = Quaternion.Euler(0, 90, 0);
        m_animator = playerObj.GetComponent<Animator>();

        playerObj.AddComponent<AniEventTrans>();

        this.tid = tid;
    }

    public float CurentClipLength()
    {
        return Util.CurentClipLength(m_animator);
    }

    public bool isState(string str)
    {
        return Util.isAnimatorState(m_animator, str);
    }

    protected virtual void OnChangeState(int prev, int current)
    {
    }

    /// <summary>
    /// Skips frames with no animator or no controller, and prevState keeps its old value until one
    /// can be read.
    /// </summary>
    protected virtual void Update()
    {
        if (m_animator == null)
        {
            return;
        }

        if (m_animator.runtimeAnimatorController == null)
        {
            return;
        }
        int curState = Util.GetAnimatorState(m_animator);

        if (prevState != curState)
        {
            OnChangeState(prevState, curState);
        }
        prevState = curState;

    }

    /// <summary>
    /// Adds the EffectController on first use, so later calls reuse the same component.
    /// </summary>
    public void FireEffect(int id)
    {
        EffectController controller = GetComponent<EffectController>();
        if (controller == null)
        {
            controller = gameObject.AddComponent<EffectController>();
        }

        controller.FireEffect(id);
    }
    public void PlaySound(string str)
    {
        SoundManager.Instance.PlaySound(str, 0, transform.position, false);
    }

}

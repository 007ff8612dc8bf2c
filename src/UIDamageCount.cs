/*
 * Shows one floating damage number. Play fills the count text, turns on the counter, critical and
 * magical markers that match the damage flags, replays the tweens, and hides the object after the
 * tween duration. Stop cancels that pending hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDamageCount : MonoBehaviour {

    [SerializeField]
    UITweenActivator m_tweenActivator;

    [SerializeField]
    Text m_BasicAttack_Count;

    [SerializeField]
    Transform m_BasicAttack;
    [SerializeField]
    Transform m_CounterAttack;
    [SerializeField]
    Transform m_CriticalAttack;
    [SerializeField]
    Transform m_MagicalAttack;

    /// <summary>
    /// Play calls InitOnce every time, so this flag keeps the child lookups to the first call.
    /// </summary>
    bool m_inited = false;
    Edelweiss.Coroutine.SafeCoroutine m_Coroutine;

    public void InitOnce()
    {
        if (m_inited == true)
        {
            return;
        }
        // These lookups replace any serialized references with children found under root.
        m_BasicAttack_Count = transform.FindChild<Text>("root/BasicAttack/Count");
        
        m_BasicAttack = transform.FindChild<Transform>("root/BasicAttack");
        m_CounterAttack = transform.FindChild<Transform>("root/CounterAttack");
        m_CriticalAttack = transform.FindChild<Transform>("root/CriticalAttack");
        m_MagicalAttack = transform.FindChild<Transform>("root/TacticAttack");

        {
            m_tweenActivator = gameObject.GetComponent<UITweenActivator>();
            m_tweenActivator.playOnEnable = false;
            m_tweenActivator.ResetToBeginningAll();
        }

        m_inited = true;
    }
    
    
    public void Play(eDamageFlag damage_type, string str)
    {
        InitOnce();

        enabled = false;
        gameObject.SetActive(true);

        m_BasicAttack_Count.text = str;
        
        bool is_counter_attack = false;
        bool is_critical_attack = false;
        bool is_magical_attack = false;

        // Flags combine: a hit that is both Counter and Critical shows both markers. The basic
        // marker and the count are always shown.
        if (damage_type.HasBitFlag(eDamageFlag.Counter) == true) //카운터 어택.
        {
            is_counter_attack = true;
        }

        if (damage_type.HasBitFlag(eDamageFlag.Critical) == true) //크리티컬.
        {
            is_critical_attack = true;
        }

        if (damage_type.HasBitFlag(eDamageFlag.Magical) == true) //매지컬.
        {
            is_magical_attack = true;
        }

        UIUtil.SetActive(m_BasicAttack_Count, true);
        UIUtil.SetActive(m_BasicAttack, true);
        UIUtil.SetActive(m_CounterAttack, is_counter_attack);
        UIUtil.SetActive(m_CriticalAttack, is_critical_attack);
        UIUtil.SetActive(m_MagicalAttack, is_magical_attack);


        m_tweenActivator.ResetToBeginningAll();
        m_tweenActivator.PlayForwardAll();

        // The GameObject is held in a local so the delayed callback can check whether it has been
        // destroyed before hiding it.
        GameObject thisGameObj = gameObject;

        // The coroutine field is passed by ref, so the stored handle is the one Stop cancels.
        SoulzMain.Instance.WaitCoroutineUnique(ref m_Coroutine, m_tweenActivator.GetDuration(), () =>
            {
                if (thisGameObj != null)
                {
                    thisGameObj.SetActive(false);
                }
            });
    }

    public void Stop()
    {
        // Does nothing when no hide is pending or SoulzMain is gone. The handle is cleared
        // afterwards, and the object stays in whatever state it was in.
        if (m_Coroutine != null &&
            SoulzMain.Instance != null)
        {
            Util.StopSafeCoroutine(SoulzMain.Instance, m_Coroutine);
            m_Coroutine = null;
        }
    }


}

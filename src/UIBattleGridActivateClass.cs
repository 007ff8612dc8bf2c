/*
 * Flashes the troop class marker. Show activates the child that matches the given class and hides
 * the other two (all three for any other class), then plays the base show-and-hide animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleGridActivateClass : UIBattleGridBase
{
    GameObject m_Spear = null;
    GameObject m_Archer = null;
    GameObject m_Rider = null;

    public override void InitOnce()
    {
        // The flag is shared with UIBattleGridBase, and base.InitOnce sets it. Checking here,
        // before the base call, makes later calls skip both the base setup and these lookups.
        if (is_inited)
            return;

        base.InitOnce();

        m_Spear = transform.Find("Troop/Spear").gameObject;
        m_Archer = transform.Find("Troop/Archer").gameObject;
        m_Rider = transform.Find("Troop/Rider").gameObject;

        is_inited = true;
    }

    public void Show(eJobClass _jobClass)
    {
        InitOnce();

        m_Spear.SetActive(_jobClass == eJobClass.Spear);
        m_Archer.SetActive(_jobClass == eJobClass.Archer);
        m_Rider.SetActive(_jobClass == eJobClass.Rider);

        Show();
    }
}

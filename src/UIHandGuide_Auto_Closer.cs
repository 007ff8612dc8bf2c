/*
 * While this component is active, it hides the automatic hand guide in any frame where it finds
 * that guide showing.
 */
using UnityEngine;

public class UIHandGuide_Auto_Closer : MonoBehaviour
{
    private void Update()
    {
        if (UIManager.Instance == null)
        {
            return;
        }

        var hand_guide_auto = UIManager.Instance.GetHandGuideAuto();
        if (hand_guide_auto != null && hand_guide_auto.gameObject.activeSelf)
        {
            hand_guide_auto.Hide();
        }
    }
}

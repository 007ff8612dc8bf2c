/*
 * Each frame, hides its own GameObject once Util.GetPointUp returns true.
 */
using UnityEngine;

public class UISelfClose : MonoBehaviour
{
    //==============================
    void Update()
    {
        if (Util.GetPointUp())
        {
            gameObject.SetActive(false);
        }
    }
}

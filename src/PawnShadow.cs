/*
 * Keeps the shadow unrotated by resetting its world rotation to identity whenever it is not
 * already identity.
 */
using UnityEngine;

public class PawnShadow : MonoBehaviour
{
    //회전 보정

    public void CalcRotate()
    {
        if(transform.rotation != Quaternion.identity)
        {
            transform.rotation = Quaternion.identity;
        }
    }

}

//---------------------------------------------------------------------------------
using UnityEngine;

//---------------------------------------------------------------------------------
public class BillboardPosition : MonoBehaviour
{
    private UnityEngine.GameObject target;

	//------------------------------------
	private float	offset;
	
    /// <summary>
    /// Update does nothing until SetTarget has been called.
    /// </summary>
    private bool init = false;
	
	public void         SetTarget(UnityEngine.GameObject target, float offset)
	{
        this.init = true;
		this.offset = offset;
		this.target = target;
    }
    private void        Update()
    {
        if (false == this.init)
            return;

        // Places the object offset units from target, toward the camera. Example: target at the
        // origin, camera at (0,0,10), offset 2 gives (0,0,2).
        this.transform.position = (UnityEngine.Camera.main.transform.position - target.transform.position).normalized * offset + target.transform.position;
    }

}

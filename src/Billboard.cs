/*
 * Turns the object toward the main camera every frame, and does nothing while there is no main
 * camera. AlignWithCam copies the camera's Euler angles. LookAtCam aims the object at the camera's
 * position. In both modes, an axis whose m_Rot flag is off is set to zero, not left at its old
 * value.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	public enum eBillboardType
	{
		LookAtCam,
		AlignWithCam,
	}

	[SerializeField]
	private eBillboardType m_BillboardType = eBillboardType.AlignWithCam;

	[SerializeField]
	private bool m_RotX = true;
	[SerializeField]
	private bool m_RotY = true;
	[SerializeField]
	private bool m_RotZ = false;

	private void Update()
	{
		if (Camera.main == null) return;

		if (this.m_BillboardType == eBillboardType.AlignWithCam)
		{
			Vector3 vTemp;
            vTemp = new Vector3();

			if (this.m_RotX)
			{
				vTemp.x = Camera.main.transform.eulerAngles.x;
			}
			if (this.m_RotY)
			{
				vTemp.y = Camera.main.transform.eulerAngles.y;
			}
			if (this.m_RotZ)
			{
				vTemp.z = Camera.main.transform.eulerAngles.z;
			}
			this.transform.eulerAngles = vTemp;
		}
		else if (this.m_BillboardType == eBillboardType.LookAtCam)
		{
			// The object is aimed first; then its resulting angles are read back and filtered by
			// the flags. So with m_RotX off it turns toward the camera but stays level.
			this.transform.LookAt(Camera.main.transform, Vector3.up);
			Vector3 vTemp;
            vTemp = new Vector3();

            if (this.m_RotX)
			{
				vTemp.x = this.transform.eulerAngles.x;
			}
			if (this.m_RotY)
			{
				vTemp.y = this.transform.eulerAngles.y;
			}
			if (this.m_RotZ)
			{
				vTemp.z = this.transform.eulerAngles.z;
			}
			this.transform.eulerAngles = vTemp;
		}
	}
}

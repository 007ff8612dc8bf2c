/*
 * Does the same billboarding as Billboard, but in Awake and Start as well as in LateUpdate. The
 * object already faces the camera on its first frame. Because LateUpdate runs after every Update,
 * it also follows camera movement made during that frame.
 */
using UnityEngine;

public class Billboard_EditorView : MonoBehaviour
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

    private void Awake()
    {
        UpdateBillboard();
    }
    private void Start()
    {
        UpdateBillboard();
    }

    private void LateUpdate()
	{
        UpdateBillboard();
    }

    /// <summary>
    /// Returns at once if there is no main camera. AlignWithCam copies the camera's angles axis by
    /// axis, and unselected axes become 0. Example: with only m_RotY set and the camera at
    /// (30,45,0), the object gets (0,45,0).
    /// </summary>
    private void UpdateBillboard() {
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
            // LookAt uses world up, then the same flags filter the resulting angles. With m_RotX
            // off, the object turns toward the camera but stays upright.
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

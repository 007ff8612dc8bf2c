/*
 * Each LateUpdate, turns the object to face the main camera around Y only. Init stores both
 * transforms and applies the turn once; Awake calls it with the inspector value, so a main camera
 * must exist then. Unless always_update is set, the turn is repeated only when the squared
 * distance to the camera has changed by 0.01 or more.
 */
using UnityEngine;

//-------------------------------------------------------------------------------
// ビルボード（Y軸のみ、カメラ距離常時更新）
/// <summary>
/// ビルボード（Y軸のみ、カメラ距離常時更新）
/// </summary>
public class BillboardY_LookAtCam : MonoBehaviour
{
	private UnityEngine.Transform tr_this;
	private UnityEngine.Transform tr_lookat;

	public bool always_update = false;	// 常に更新するならfalse以下の処理をスキップ

	/// <summary>
	/// Starts at MaxValue so that the first distance check always passes. Movement that keeps the
	/// same distance does not cause a new turn.
	/// </summary>
	private float last_sqr_len = float.MaxValue;

	/// ----------------------------------------------------------------
	void        Awake()
	{
		Init(always_update);
	}
	public void Init(bool always_update)
	{
		this.tr_this   = this.transform;
		this.tr_lookat = Camera.main.transform;
		this.always_update = always_update;


        UpdatePosition();
    }

	public void UpdatePosition()
	{
		if (tr_this == null || tr_lookat == null)
			return;

		//----------------------------------------------
		// 変化があるときのみ動かす
		if(this.always_update == false)
		{
			UnityEngine.Vector3 len_tmp = tr_lookat.position - tr_this.position;
			float sqr_len = len_tmp.sqrMagnitude;
			if(UnityEngine.Mathf.Abs(sqr_len - last_sqr_len) < 0.01f){
				return;
			}
			last_sqr_len = sqr_len;
		}
		//----------------------------------------------


        tr_this.LookAt(tr_lookat, Vector3.up);

		//----------------------------------------------
		tr_this.eulerAngles = new UnityEngine.Vector3(0f, tr_this.eulerAngles.y, 0f);
	}

	void        LateUpdate()
	{
		UpdatePosition();
	}

}

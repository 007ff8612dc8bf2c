/*
 * Owns the world-space canvas and plays the named camera animations. InitOnce finds the
 * "CanvasWorld" child, binds it to the main world camera and shows it. The PlayCameraAni overloads
 * stop any running clip on that camera's Animation component, play the requested one and pass its
 * length to the battle controller.
 */
using UnityEngine;

public class BattlenetWorldManager : MonoBehaviour
{
	bool m_inited = false;
	[SerializeField]
	Canvas m_worldCanvas;

	public enum CamAniName
	{
		None,
		StageCamera_Animation_CounterAttack,
		StageCamera_Animation_Critical,
		StageCamera_Animation_LeftQ,
		StageCamera_Animation_RightQ,
		StageCamera_Animation_blitz,
		StageCamera_Animation_chargeAttack,
		StageCamera_Animation_chargeAttack_topView,
		StageCamera_Animation_meteor,
		StageCamera_Animation_tsunami,
		StageCamera_Animation_meteorRain,
		StageCamera_Animation_flood,
		StageCamera_Animation_victory_mine,
		StageCamera_Animation_victory_opponents,
	}
	/// <summary>
	/// Guarded by m_inited, so repeated calls keep the first canvas lookup and camera binding.
	/// </summary>
	public void InitOnce()
	{
		if (m_inited)
			return;

		this.m_worldCanvas = SoulzUnityExtention.FindChild<Canvas>(this.transform, "CanvasWorld" );
		this.m_worldCanvas.worldCamera = SoulzMain.Instance.GetWorldCamera();
		this.m_worldCanvas.gameObject.SetActive(true);
		m_inited = true;

	}

	public void SetActiveWorldCanvas( bool is_active )
	{
		this.m_worldCanvas.gameObject.SetActive( is_active  );
	}

	/// <summary>
	/// Calls InitOnce first, so callers can ask for the canvas before anything else has initialised
	/// it.
	/// </summary>
	public Transform GetWorldCanvas()
	{
		this.InitOnce();
        return this.m_worldCanvas.transform;
    }

	/// <summary>
	/// Needs m_worldCanvas to be set already, because there is no InitOnce call here. Returns the
	/// clip length after passing it to OnOpposite, or -1 when the camera has no Animation
	/// component.
	/// </summary>
	public float PlayCameraAni( string ani_name )
	{
		Animation ani = m_worldCanvas.worldCamera.GetComponent<Animation>();
		if (ani != null)
		{
			if (ani.enabled && ani.isPlaying)
				ani.Stop();
			
			ani.enabled = true;
			ani.Play(ani_name);
			float len = Util.ClipLength(ani, ani_name);
			if (BattlenetController.Instance != null)
			{
				BattlenetController.Instance.OnOpposite(len);
			}
			return len;
		}
		return -1;
	}

	/// <summary>
	/// Stops the Animation clip and also any events driven by BattleCameraAniEvent, so no queued
	/// camera event outlives the clip.
	/// </summary>
	public void StopCameraAni()
	{
		Animation ani = m_worldCanvas.worldCamera.GetComponent<Animation>();
		if ( ani != null && ani.enabled && ani.isPlaying)
		{
			ani.Stop();
		}
		BattleCameraAniEvent ev = m_worldCanvas.worldCamera.GetComponent<BattleCameraAniEvent>();
		if( ev != null )
		{
			ev.StopAll();
		}
	}

	/// <summary>
	/// The enum member name is used as the clip name, so each member must spell its clip exactly.
	/// </summary>
	public float PlayCameraAni( CamAniName ani_name )
	{
		return PlayCameraAni( ani_name.ToString() );

	}
}

/*
 * Moves the camera rig smoothly between poses. Update has two modes. While directionTime is
 * positive it eases toward a scripted "direction" pose at startMoveSpeed. Otherwise, after any
 * delay, it eases its world position toward targetPosition and its rotation toward targetRot at
 * moveSpeed. ResetOriginPosition picks the home poses: either one single-view pose or separate
 * own-turn and opponent-turn quarter-view poses. SetCameraPos, SetCameraOriginPos and
 * SetOpponentTurn only change the targets, and Update does the actual movement.
 */
using UnityEngine;

public class CameraRoot : MonoBehaviour
{
    public float m_setDistance_Singe;
    public float m_setDistance_Quater;

    /// <summary>
    /// Distance used with zoomDistance in SetCameraPos; set from the single or quarter distance.
    /// </summary>
    private float oriDistance;
    private float delayTime;

    private bool opponentTurn;


    private float directionTime;
    private float startMoveSpeed;
    bool m_init = false;

    public Vector3 m_setPosition_Single = Vector3.zero;
    public Vector3 m_setRotate_Single = Vector3.zero ;

    public Vector3 m_setPosition_My = Vector3.zero;
    public Vector3 m_setRotate_My = Vector3.zero;

    public Vector3 m_setPosition_Enemy = Vector3.zero;
    public Vector3 m_setRotate_Enemy = Vector3.zero;

    /// <summary>
    /// Public so it can be tuned per instance; ResetTZoomDistanceOrigin copies it back into
    /// zoomDistance.
    /// </summary>
    public float oriZoomDistance = cs_oriZoomDistance;
    const float cs_oriZoomDistance = 2.0f;

    /// <summary>
    /// The initial 7 lasts only until ResetInit, which resets it to oriZoomDistance.
    /// </summary>
    float zoomDistance = 7f;
    float moveSpeed = 0.5f;

    // 터치 시, 쿼터뷰 전환 영향 레이트
    public float touchHoriRate = 0.5f;
    public float tacticHoriRate = 0.5f;

    /// <summary>
    /// Slot 1 is the own-turn home pose and slot 2 the opponent-turn pose; in single view both hold
    /// the same pose.
    /// </summary>
    private Vector3 oriPosition1 = Vector3.zero;
    private Vector3 oriPosition2 = Vector3.zero;

    private Vector3 targetPosition = Vector3.zero;

    private Quaternion oriRot1 = Quaternion.identity;
    private Quaternion oriRot2 = Quaternion.identity;
    private Quaternion targetRot = Quaternion.identity;

    private Vector3 directionPos = Vector3.zero;
    private Quaternion directionRot = Quaternion.identity;


    void Start()
    {
        this.InitOnce();
    }

    void InitOnce()
    {
        this.ResetInit();

        m_init = true;
    }

    public void ResetInit()
    {
        // Snaps the camera to the single pose and sets the targets to that same pose, so Update
        // has nothing to ease toward afterward.
        this.transform.localPosition = this.m_setPosition_Single;
        this.transform.localRotation = Quaternion.Euler(this.m_setRotate_Single);

        this.targetPosition = this.transform.parent.TransformPoint(this.m_setPosition_Single);
        this.targetRot = Quaternion.Euler(this.m_setRotate_Single);

        this.oriDistance = this.m_setDistance_Singe;
        this.ResetOriginPosition();
        this.ResetTZoomDistanceOrigin();
    }

    public void ResetOriginPosition()
    {
        this.moveSpeed = TableUtil.Define.CameraPositionTune;
        int challenge_tid = BattleNet.Instance.GetChallengeTid();
        
        // Single view is used for challenge replays or when the quarter-view option is off;
        // otherwise the quarter-view poses are used.
        if ( BattleNet.Instance.GetBattleNetMode() == BattleNetMode.replay_challenge 
            || GameUtil.IsChallengeRelpayType(challenge_tid) 
            || PlayerPrefsManager.Option.GetQuaterView() == false)
        {
            this.oriRot2 = this.oriRot1 = Quaternion.Euler(this.m_setRotate_Single);
            this.oriPosition2 = this.oriPosition1 = this.m_setPosition_Single;
            this.oriDistance = this.m_setDistance_Singe;

			Camera cam = SoulzMain.Instance.GetWorldCamera();
			if (cam != null) {
				CamFovController fov_controller = cam.GetComponent<CamFovController> ();
				if (fov_controller != null) {
					// The field of view is set only when the world camera carries a
					// CamFovController.
					fov_controller.SetFov (this.m_setPosition_Single, DefineValue.Instance.fovDistanceOffset_Single);
				}
			}
			
        }
        else
        {
            this.oriPosition1 = this.m_setPosition_My;
            this.oriRot1 = Quaternion.Euler(this.m_setRotate_My);

            this.oriRot2 = Quaternion.Euler( this.m_setRotate_Enemy );
            this.oriPosition2 = this.m_setPosition_Enemy;

            this.oriDistance = this.m_setDistance_Quater;

			Camera cam = SoulzMain.Instance.GetWorldCamera();
			if (cam != null) {
				CamFovController fov_controller = cam.GetComponent<CamFovController> ();
				if (fov_controller != null) {
					fov_controller.SetFov (this.m_setPosition_My, DefineValue.Instance.fovDistanceOffset );
				}
			}

        }
    }

    // Update is called once per frame
    void Update()
    {
        if (this.directionTime > 0)
        {
            this.directionTime -= Time.deltaTime;
            // Compares world position with a local-space target. The step below moves a fraction
            // of the gap each frame (speed × deltaTime), which gives an easing that slows as it
            // nears the target.
            if( Vector3.Distance( transform.position, directionPos ) < 0.01f )
            {
                this.transform.localPosition = directionPos;
            }
            else
            {
                this.transform.localPosition += (directionPos - transform.localPosition) * startMoveSpeed * Time.deltaTime;
            }
            this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, directionRot, startMoveSpeed * Time.deltaTime);

            // Fires only on the frame the timer crosses zero, and undoes the mirrored scale that
            // SetDirection may have applied.
            if (directionTime < 0)
            {
                this.transform.localScale = Vector3.one;
            }
        }
        else
        {
            if (this.delayTime > 0)
            {
                this.delayTime -= Time.deltaTime;
            }
            else
            {
                if (Vector3.Distance(transform.position, this.targetPosition) < 0.01f)
                {
                    this.transform.position = targetPosition;
                }
                else
                {
                    // With moveSpeed 0.5 at 50 fps, each frame covers 1% of the remaining gap; the
                    // camera snaps once it is within 0.01.
                    this.transform.position += (this.targetPosition - transform.position) * moveSpeed * Time.deltaTime;
                }

                this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, this.targetRot, moveSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// The moveSpeed parameter shadows the field, and a positive value changes the shared speed for
    /// all later moves. zoomDis 0 keeps the previous zoom distance. The rotation target is not
    /// touched.
    /// </summary>
    public void SetCameraPos(Vector3 targetPos, float delay = 0, float zoomDis = 0, float moveSpeed = 0, bool tactic = false)
    {
        Vector3 oriPos;
        if (this.opponentTurn)
        {
            oriPos = this.transform.parent.TransformPoint(this.oriPosition2);
            // Normalizing turns the home point's world position into a unit direction from the
            // world origin, which is used to pull back along that line.
            oriPos = oriPos.normalized;
        }
        else
        {
            oriPos = this.transform.parent.TransformPoint(this.oriPosition1);
            oriPos = oriPos.normalized;
        }
        float horiRate = touchHoriRate;
        if (tactic)
        {
            horiRate = tacticHoriRate;
        }

        if (zoomDis != 0)
        {
            this.zoomDistance = zoomDis;
        }
        if (moveSpeed > 0)
        {
            this.moveSpeed = moveSpeed;
        }

        // Example: horiRate 0.5, targetPos (2,0,4), direction (0,0.6,-0.8), oriDistance 9,
        // zoomDistance 7 gives (1,0,2) + (0,1.2,-1.6) = (1,1.2,0.4).
        this.targetPosition = targetPos * horiRate + oriPos * (this.oriDistance - this.zoomDistance);

        this.delayTime = delay;
    }

    /// <summary>
    /// A startSpeed of 0 snaps to the pose at once, while a positive value eases at that speed.
    /// While the duration runs, this pose overrides targetPosition in Update.
    /// </summary>
    public void SetDirection( Vector3 targetPos, Quaternion targetRot, float duration, float startSpeed, bool reverse )
    {
        this.directionTime = duration;
        this.directionPos = targetPos;
        this.directionRot = targetRot;
        if( startSpeed == 0f )
        {
            this.transform.localPosition = directionPos;
            this.transform.localRotation = directionRot;
        }
        else
        {
            this.startMoveSpeed = startSpeed;
        }
        if (reverse)
        {
            // A negative x scale mirrors the view horizontally; it is reset when the duration ends
            // or by the next non-reverse call.
            this.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            this.transform.localScale = Vector3.one;
        }
    }

    public void SetCameraOriginPos(float moveSpeed = 0f)
    {
        if (moveSpeed > 0)
        {
            this.moveSpeed = moveSpeed;
        }

        // Home slots are stored in parent-local space and converted to world space here, because
        // Update moves the world position.
        if (this.opponentTurn)
        {
            this.targetPosition = this.transform.parent.TransformPoint(this.oriPosition2);
            this.targetRot = this.oriRot2;
        }
        else
        {
            this.targetPosition = this.transform.parent.TransformPoint(this.oriPosition1);
            this.targetRot = this.oriRot1;
        }
    }

    public void SetOpponentTurn(bool opponent)
    {
        this.opponentTurn = opponent;
        this.SetCameraOriginPos(TableUtil.Define.CameraPositionTune);
    }

    /// <summary>
    /// Snaps back to the single pose through ResetInit, then recomputes the home slots.
    /// </summary>
    public void SetFirstTurn( bool first)
    {
        InitOnce();
        ResetOriginPosition();
    }

    public void SetEnable(bool _is_enable)
    {
        enabled = _is_enable;
    }

    public bool IsEnable()
    {
        return enabled;
    }

    public void ResetTZoomDistanceOrigin()
    {
        this.zoomDistance = this.oriZoomDistance;
    }
}

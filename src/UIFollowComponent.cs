using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 특정 위치를 UI UICamera를 통해서 찾을 수 있게하려면
/// 완성된 UI에 달아주면 된다.
/// </summary>
public class UIFollowComponent : MonoBehaviour {
	[SerializeField]
	private Transform follow_3d_target;

	[SerializeField]
	private Vector3 follow_3d_target_offset;

	[SerializeField]
	private Camera gameCamera;

	[SerializeField]
	private Camera uiCamera;

	/// <summary>
	/// 이녀석을 기준으로 UI 검색을 실시합니다.
	/// </summary>
	private RectTransform	tr_to_find_a_point_inside;
	/// <summary>
	/// 움직이게할 놈
	/// </summary>
	private RectTransform	tr_this;

	public bool auto_follow = true;
	/// <summary>
	/// Auto to 3d model.
	/// </summary>
	/// <param name="_target">Target.</param>
	/// <param name="_ui_camera">UI camera.</param>
	public void Init(RectTransform _to_find_a_point_inside, Transform _target
		, Camera _world_camera, Camera _ui_camera
		, bool _auto_follow
		, Vector3? _target_offset = null) {

		tr_to_find_a_point_inside = _to_find_a_point_inside;
		tr_this = GetComponent<RectTransform>();

		follow_3d_target = _target;
		follow_3d_target_offset = _target_offset == null ? Vector3.zero : _target_offset.Value;
		gameCamera = _world_camera;
		uiCamera = _ui_camera;
		auto_follow = _auto_follow;

		// The element is placed once immediately, so it is positioned even when auto follow is
		// off.
		UpdatePosition();

		// Disabling the component stops LateUpdate. UpdatePosition can still be called by hand.
		this.enabled = _auto_follow;
	}

	/// <summary>
	/// LateUpdate runs after this frame's movement, so the target position is current.
	/// </summary>
	void LateUpdate() {
		if (auto_follow && follow_3d_target != null) {
			UpdatePosition();
		}
	}

	/// <summary>
	/// 호출시 그 시점의 월드좌표로 갱신한다.
	/// </summary>
	public void UpdatePosition() {
		if (gameCamera == null || uiCamera == null)
			return;
		if (tr_to_find_a_point_inside == null)
			return;
		if (tr_this == null)
			return;
		
		// The target plus its offset is projected to the screen by the world camera. It is then
		// mapped into the reference rect's local space through the UI camera.
		Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(gameCamera, follow_3d_target.position + follow_3d_target_offset);
		Vector2 anchPos = Vector3.zero;
		
		RectTransformUtility.ScreenPointToLocalPointInRectangle(tr_to_find_a_point_inside, screenPos, uiCamera, out anchPos);
		tr_this.localPosition = anchPos;
	}
}

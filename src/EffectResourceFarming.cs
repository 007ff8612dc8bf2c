/*
 * Places a resource-farming effect on the UI over a world position and moves its hidden
 * "zOffset/target" child onto the resource icon of the given team. Unlike the gold and point
 * effects, it reads the lifetime inside Play.
 */
using UnityEngine;
using TBL;

public class EffectResourceFarming : MonoBehaviour
{
		private bool is_inited = false;

		private AutoDestory m_AutoDestory;
		private Transform m_FlyDestTarget;          // 도착지

		private int m_Team;

		public void InitOnce()
		{
				if (is_inited)
				{
						return;
				}

				// The destination child is nested under "zOffset", not directly under the effect
				// root.
				m_FlyDestTarget = transform.FindChild<Transform>("zOffset/target");

				m_FlyDestTarget.gameObject.SetActive(false);

				m_AutoDestory = gameObject.GetComponent<AutoDestory>();
				m_AutoDestory.enabled = false;

				is_inited = true;
		}

		public void Play(Vector3 world_pos, int team)
		{
				InitOnce();

				//+ 부모위치 기준 오프셋
				Vector3 screen_pos = UnityEngine.RectTransformUtility.WorldToScreenPoint(SoulzMain.Instance.GetWorldCamera(), world_pos);

				Vector2 _localPos = Vector3.zero;
				UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.GetUIRootMain(), screen_pos, SoulzMain.Instance.GetUICamera(), out _localPos);
				transform.localPosition = _localPos;

				// BattlenetController returns the icon for this team, and its world position
				// becomes the target position.
				m_Team = team;

				GameObject resIcon = BattlenetController.Instance.GetResIcon(m_Team);
				m_FlyDestTarget.transform.position = resIcon.transform.position;

				// The lifetime is 1 second unless an AutoDestory is present, in which case its
				// fLife is used.
				float lifeTime = 1f;
				if (m_AutoDestory != null)
				{
						lifeTime = m_AutoDestory.fLife;
				}

				Destroy(gameObject, lifeTime);
		}
}

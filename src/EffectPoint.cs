/*
 * Places a point-gain effect on the UI over a world position and sends its hidden "target" child
 * to one of two HUD point markers. It uses the same once-only setup and UI placement as the gold
 * effect. The isLocal flag decides which marker is used, and the effect destroys itself after the
 * AutoDestory lifetime.
 */
using UnityEngine;

public class EffectPoint : MonoBehaviour
{
		private bool is_inited = false;

		private AutoDestory m_AutoDestory;
		private Transform m_FlyDestTarget;

		public float m_life_time = 1f;

		public void InitOnce()
		{
				if (is_inited)
				{
						return;
				}

				m_FlyDestTarget = transform.FindChild<Transform>("target");

				m_FlyDestTarget.gameObject.SetActive(false);

				m_AutoDestory = gameObject.GetComponent<AutoDestory>();
				// This stops AutoDestory's own timer and copies its fLife, so that Destroy in Play
				// uses that value.
				m_AutoDestory.enabled = false;

				if (m_AutoDestory != null)
				{
						m_life_time = m_AutoDestory.fLife;
				}

				is_inited = true;
		}

		public void Play(Vector3 world_pos, bool isLocal)
		{
				InitOnce();

				//+ 부모위치 기준 오프셋
				Vector3 screen_pos = UnityEngine.RectTransformUtility.WorldToScreenPoint(SoulzMain.Instance.GetWorldCamera(), world_pos);

				Vector2 _localPos = Vector3.zero;
				UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.GetUIRootMain(), screen_pos, SoulzMain.Instance.GetUICamera(), out _localPos);
				transform.localPosition = _localPos;

				// When isLocal is true the destination is m_point_My; when it is false the
				// destination is m_point_Enemy.
				if (isLocal)
				{
						m_FlyDestTarget.transform.position = UIManager.Instance.GetUI_N<UIBattleHudNew>().m_point_My.transform.position;
				}
				else
				{
						m_FlyDestTarget.transform.position = UIManager.Instance.GetUI_N<UIBattleHudNew>().m_point_Enemy.transform.position;
				}

				// Removal is scheduled after m_life_time seconds, which is 1 unless fLife replaced
				// it.
				Destroy(gameObject, m_life_time);
		}
}

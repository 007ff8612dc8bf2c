/*
 * Places a gold-gain effect on the UI over a world position, moves its hidden "target" child to
 * the battle HUD's gold root, and destroys the effect after a lifetime. InitOnce caches the child
 * and lifetime once, and Play calls it first.
 */
using UnityEngine;

public class EffectGainGold : MonoBehaviour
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
				// The AutoDestory timer is turned off. Its fLife becomes m_life_time, so the
				// Destroy call in Play alone ends the effect.
				m_AutoDestory.enabled = false;

				if (m_AutoDestory != null)
				{
						m_life_time = m_AutoDestory.fLife;
				}

				is_inited = true;
		}

		public void Play(Vector3 world_pos)
		{
				InitOnce();

				//+ 부모위치 기준 오프셋
				Vector3 screen_pos = UnityEngine.RectTransformUtility.WorldToScreenPoint(SoulzMain.Instance.GetWorldCamera(), world_pos);

				Vector2 _localPos = Vector3.zero;
				UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.GetUIRootMain(), screen_pos, SoulzMain.Instance.GetUICamera(), out _localPos);
				transform.localPosition = _localPos;

		 	 	m_FlyDestTarget.transform.position = UIManager.Instance.GetUI_N<UIBattleHudNew>().m_gainGoldFXRoot.position;

				// The object is removed m_life_time seconds from now; calling Play again on it
				// schedules another Destroy.
				Destroy(gameObject, m_life_time);
		}
}

// Stands in for the UBlur uGUI blur asset (X.UBlur.UBlur): state only, no rendering.
using UnityEngine;

namespace X.UBlur
{
	public class UBlur : MonoBehaviour
	{
		public int blurIterations;
		public float blurSpread;

		bool m_blurEnabled;

		public void EnableBlur(bool _enable)
		{
			m_blurEnabled = _enable;
		}
	}
}

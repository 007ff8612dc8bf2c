/*
 * On Awake, fills meteor_2 to meteor_8 with copies of meteor_1's dust and emitter. Each emitter
 * copy gets its position and speed from tables indexed by meteor number. Each pivot's two
 * JMRandomLazyLoad components are pointed at the new copies.
 */
using UnityEngine;

public class JMFX202_meteorRain : MonoBehaviour
{
		/// <summary>
		/// Index i matches "meteor_" + i. The loop starts at 2, so entries 0 and 1 are never read.
		/// </summary>
		Vector3[] emitterPos = {new Vector3(0,0,0),
									new Vector3(0,0,0),
									new Vector3(0.7f, 105.93f, -134.54f),
									new Vector3(1.9f, 92.7f, -126.4f),
									new Vector3(1.9f, 103.7f, -120.9f),
									new Vector3(-3.1f, 120.8f, -146.6f),
									new Vector3(-3.1f, 101.7f, -131.5f),
									new Vector3(1.9f, 108.7f, -126),
									new Vector3(5.8f, 97 , -125.1f), };

		float[] moveSpeeds = { 0,
									0, 
									100 , 84 , 80,
									88 , 86 , 80  , 82	};

		void Awake()
		{
				GameObject dust = transform.Find("meteor_1/lowPolyDust").gameObject;
				GameObject emitter = transform.Find("meteor_1/emitter").gameObject;   //이미터는 하나만 deep copy해서 쓰고 나머지는 setParent 해서 씀.
				Vector3 dustPosition = dust.transform.localPosition;

				// For example, i = 3 uses pivot meteor_3, emitter position (1.9, 92.7, -126.4) and
				// MoveSpeed 84.
				for (int i = 2; i <= 8; i++)
				{
						Transform pivot = transform.Find( "meteor_" + i );

						//dust는 ps만 있으니까 부모만 넣어주면 됨.
						GameObject dustObj = (GameObject)Instantiate(dust);
						dustObj.transform.SetParent( pivot );
						dustObj.transform.localPosition = dustPosition;

						GameObject emitterObj = (GameObject)Instantiate(emitter);
						emitterObj.transform.SetParent( pivot );
						emitterObj.transform.localPosition = emitterPos[i];
						emitterObj.GetComponent<EffectSettings>().MoveSpeed = moveSpeeds[i];    // 20150611 가까운 유닛과 먼 유닛에 조금씩 차이를 둠
						emitterObj.GetComponent<EffectSettings>().Target = pivot.gameObject;

						// Each pivot needs at least two JMRandomLazyLoad components. The first
						// drives the emitter copy and the second drives the dust copy, so their
						// order matters.
						JMRandomLazyLoad[] rands = pivot.GetComponents<JMRandomLazyLoad>();
						rands[0].myObject = emitterObj;
						rands[1].myObject = dustObj;
				}
		}
}

/*
 * On Awake, clones the "meteor_1/emitter" object twice, under meteor_2 and meteor_3, at the same
 * local position as the original. Each clone aims its EffectSettings at its own pivot. Each
 * clone's LazyLoad is given a delay and pointed at that clone's own Core child.
 */
using UnityEngine;

public class JMFX201_meteor : MonoBehaviour
{
		void Awake()
		{
				GameObject original = transform.Find("meteor_1/emitter").gameObject;
				Vector3 position = original.transform.localPosition;

				//emitter2 번째
				GameObject emitter2 = (GameObject)Instantiate(original);
				Transform pivot2 = transform.Find("meteor_2");
				emitter2.transform.SetParent(pivot2);
				emitter2.transform.localPosition = position;
				// The second meteor starts at once (TimeDelay 0) and lazily loads its own "Core".
				emitter2.transform.Find("LazyLoadBehaviour").GetComponent<LazyLoad>().TimeDelay = 0;
				emitter2.transform.Find("LazyLoadBehaviour").GetComponent<LazyLoad>().GO = emitter2.transform.Find("Core").gameObject;
				emitter2.GetComponent<EffectSettings>().Target = pivot2.gameObject;

				//emitter 3번째
				GameObject emitter3 = (GameObject)Instantiate(original);
				Transform pivot3 = transform.Find("meteor_3");
				emitter3.transform.SetParent(pivot3);
				emitter3.transform.localPosition = position;
				emitter3.GetComponent<EffectSettings>().MoveSpeed = 80; //20150611 가까운 유닛과 먼 유닛에 조금씩 차이를 둠
				emitter3.GetComponent<EffectSettings>().Target = pivot3.gameObject;
				// The third meteor waits 0.2 seconds, which staggers it after the second.
				emitter3.transform.Find("LazyLoadBehaviour").GetComponent<LazyLoad>().TimeDelay = 0.2f;
				emitter3.transform.Find("LazyLoadBehaviour").GetComponent<LazyLoad>().GO = emitter3.transform.Find("Core").gameObject;
		}
}

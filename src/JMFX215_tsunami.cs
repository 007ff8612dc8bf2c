/*
 * On Awake, adds four copies of "pivot/flood" under pivot, each placed at a fixed local position
 * from emitterPos. The original flood stays, so five floods result.
 */
using UnityEngine;

public class JMFX215_tsunami : MonoBehaviour
{
		Vector3[] emitterPos = {new Vector3(-4.67298f,  -4.45702f,  5.006316f),
								new Vector3(-4.67825f,  -3.81175f,  9.998489f),
								new Vector3(-4.680882f,  -3.489118f, -5.006315f),
								new Vector3(-4.685194f,  -4.624804f, -9.998487f),
							};


		void Awake()
		{
				GameObject origin = transform.Find("pivot/flood").gameObject;
				Transform pivot = transform.Find("pivot");
				for (int i = 0; i < 4; i++)
				{
						GameObject emitter = (GameObject)Instantiate(origin);
						// Passing false keeps the clone's local transform values relative to
						// pivot, and the table position is then written over them.
						emitter.transform.SetParent( pivot, false );
						emitter.transform.localPosition = emitterPos[i];
				}
		}
}

/*
 * Deactivates target, or this GameObject when no target is set, once lifeTime seconds have passed
 * since the last enable. The timer restarts on every OnEnable.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour {
	public GameObject target;

	public float lifeTime = 1.0f;
	
	private	float	fElapsedTime = 0.0f;

	
	//time updata
	//--------------------------------
	void        Start()
	{
		
	}

	void        OnEnable()
	{
		if(target == null){
			target = this.gameObject;
		}
		fElapsedTime = 0.0f;
	}

	void        Update()
	{
		fElapsedTime += Time.deltaTime;
		if(fElapsedTime >= lifeTime)
		{
			// If target is another object, this GameObject stays active, so this call repeats
			// every frame after the time runs out.
			target.SetActive(false);
		}
	}

}

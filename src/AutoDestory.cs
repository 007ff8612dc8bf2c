/*
 * Destroys its GameObject fLife seconds after Start when enableLiftTime is set. Later changes to
 * either field have no effect.
 */
using UnityEngine;

public class AutoDestory : MonoBehaviour {
	public float	fLife = 1.0f;
	public bool enableLiftTime = true;
	
	
	//time updata
	//--------------------------------
	void        Start(){
        if(enableLiftTime){
            GameObject.Destroy(this.gameObject, fLife);        
        }
	}
}

/*
 * Counts fLife down each frame and destroys the GameObject once it goes negative, so fLife can be
 * changed while it runs.
 */
using UnityEngine;

public class AutoDestoryVariable : MonoBehaviour {
    
    public float fLife = 1.0f;


    void        Update(){
        fLife -= Time.deltaTime;
        if(fLife < 0.0f){
            GameObject.Destroy(this.gameObject);
        }
    }
}

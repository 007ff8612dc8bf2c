/*
 * Sets the renderer's _TintColor to from when a particle hits it, then eases the tint back toward
 * to every frame. Enabling the object snaps the tint to to.
 */
using UnityEngine;

public class JMChangeTargetColor : MonoBehaviour {

	public Renderer rend;
	public Color from = Color.white;
	public Color to = Color.white;
	public float speed = 0.1f;
	
	void OnEnable(){
		rend.material.SetColor("_TintColor" , to);
	}
	
	void Update() {
		Color tintColor = rend.material.GetColor("_TintColor");
		// Each channel moves the fraction speed of its remaining gap, so with speed 0.1 a gap of
		// 1.0 shrinks to 0.9, then 0.81.
		Color newColor = new Color (tintColor.r + (to.r-tintColor.r)*speed, tintColor.g + (to.g-tintColor.g)*speed, tintColor.b + (to.b-tintColor.b)*speed, tintColor.a + (to.a-tintColor.a)*speed);
		rend.material.SetColor("_TintColor" , newColor);
	}
		
	void OnParticleCollision() {
		rend.material.SetColor("_TintColor" , from);
	}
}

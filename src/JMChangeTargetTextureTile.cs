/*
 * Plays a sprite-sheet animation of columns by rows tiles on obj's material when a particle hits,
 * and resets its tint to from at the same moment. The tint then eases back toward to every frame,
 * playing or not. OnEnable scales the texture to one tile and shows frame zero.
 * OnParticleCollision starts playback, and Update advances at framesPerSecond until the last tile,
 * then stops on frame zero.
 */
using UnityEngine;

public class JMChangeTargetTextureTile : MonoBehaviour {

	public GameObject obj;
	public int columns = 6;
	public int rows = 6;
	public float framesPerSecond = 30;
	
	private bool bPlay = false;
	public int index = 0;
	private float elapsedTime = 0.0f;
	
	public Color from = Color.white;
	public Color to = Color.white;
	public float speed = 0.1f;
	
	void OnEnable(){
		bPlay = false;
		
		Vector2 vec = new Vector2(1.0f / columns, 1.0f / rows);
		obj.GetComponent<Renderer>().material.SetTextureScale( "_MainTex" , vec );
		
		SetFrameZero();
		obj.GetComponent<Renderer>().material.SetColor("_TintColor" , to);
	}
	
	void Start () {
		
	}
	
	void Update() {
		if( bPlay ) {
			elapsedTime += Time.deltaTime;
		
			float frameTime = 1.0f / framesPerSecond;

			if( elapsedTime >= frameTime ) {
				// Counts every whole frame that has passed, so a long frame can skip tiles. At 30
				// fps with 0.07 s elapsed, two frames pass and about 0.003 s carries over.
				int tempCnt = (int)(elapsedTime / frameTime);
				elapsedTime -= frameTime * tempCnt;
				index += tempCnt;	
				
				// Past the last tile the offset returns to frame zero, and the lines below
				// recompute that same offset.
				if( index >= rows * columns ) {
					bPlay = false;
					SetFrameZero();
				}

				// The column comes from the fractional part of index over columns, and rows count
				// down from the top. Index 7 on a 6 by 6 sheet gives x = 1/6 and y = 1 - 2/6 =
				// 2/3.
				Vector2 vec = new Vector2(( (float)(index) / (float)columns - (int)(index / columns) ) , 1.0f - ( (float)(1 + (int)(index / columns) ) / (float)rows));
				obj.GetComponent<Renderer>().material.SetTextureOffset( "_MainTex" , vec );
			}
		}
		
		Color tintColor = obj.GetComponent<Renderer>().material.GetColor("_TintColor");
		Color newColor = new Color (tintColor.r + (to.r-tintColor.r)*speed, tintColor.g + (to.g-tintColor.g)*speed, tintColor.b + (to.b-tintColor.b)*speed, tintColor.a + (to.a-tintColor.a)*speed);
		obj.GetComponent<Renderer>().material.SetColor("_TintColor" , newColor);
	}
		
	void OnParticleCollision() {
		bPlay = true;
		obj.GetComponent<Renderer>().material.SetColor("_TintColor" , from);
	}
	
	private void SetFrameZero() {
		index = 0;
		elapsedTime = 0.0f;
		Vector2 vec = new Vector2(( (float)(index) / (float)columns - (int)(index / columns) ) , 1.0f - ( (float)(1 + (int)(index / columns) ) / (float)rows));
		obj.GetComponent<Renderer>().material.SetTextureOffset( "_MainTex" , vec );
	}
}

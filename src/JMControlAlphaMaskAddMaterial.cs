/*
 * Gives the UI Image on this object its own copy of mat_Org. It then copies the public _Tex1
 * scale, _Tex1 offset and _AddStrength into that copy every frame, so changes to the fields show
 * at once. When mat_Org is unassigned, nothing is copied and Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

//叠加图UV
public class JMControlAlphaMaskAddMaterial : MonoBehaviour {

	public Material mat_Org;
	private Material mat;
	private Image m_target;

	public float scaleX = 1.0f;
	public float scaleY = 1.0f;
	public float offsetX = 1.0f;
	public float offsetY = 1.0f;

	public float addStrength = 1.0f;

	void Awake () {
		if( mat_Org != null ) {
			// Edits go to the instantiated copy, so the mat_Org asset itself is left unchanged.
			mat = Instantiate (mat_Org) as Material;
			mat.SetTextureScale( "_Tex1" , new Vector2( scaleX , scaleY ) );
			mat.SetTextureOffset( "_Tex1" , new Vector2( offsetX , offsetY ) );
			mat.SetFloat( "_AddStrength" , addStrength );

			m_target = this.GetComponent<Image>();
			m_target.material = mat;

		}
	}
	
	void Update () {
		if( m_target != null ) {
			//伸缩
			m_target.material.SetTextureScale( "_Tex1" , new Vector2( scaleX , scaleY ) );
			//UV平移
			m_target.material.SetTextureOffset( "_Tex1" , new Vector2( offsetX , offsetY ) );
			//控制混合
			m_target.material.SetFloat( "_AddStrength" , addStrength );
		}
	}
}

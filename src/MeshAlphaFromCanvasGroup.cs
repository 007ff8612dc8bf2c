/*
 * Copies the combined alpha of the CanvasGroups above an object into a color property of a mesh
 * material, so the mesh fades along with the surrounding UI. Start picks the renderer and collects
 * groups from m_fromTransform or this transform. The list is rebuilt when the parent changes or
 * SetFromTransform is called, and Update multiplies the alphas and writes only changed values.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshAlphaFromCanvasGroup : MonoBehaviour {
	public MeshRenderer m_target;
	public string m_propertyName = "_CoreColor";
	
	public Transform m_fromTransform;
	
	Material m_targetMat;
	List<CanvasGroup> m_CGList = new List<CanvasGroup>();

	/// <summary>
	/// Starts at a value no product of alphas can reach, so the first update always writes the
	/// color.
	/// </summary>
	float m_lastAlpha = -9999f;
	
	// Use this for initialization
	void Start ()
	{
		if( m_target == null ) {
			m_target = this.GetComponent<MeshRenderer>();
		}

		if( m_target != null ) {
			// Renderer.material gives this renderer its own material instance, so the alpha change
			// leaves other renderers untouched.
			m_targetMat = m_target.material;
		}

		if( m_fromTransform == null ) {
			m_CGList.Clear();
			CollectCanvasGroup(this.transform);
		}
		else {
			m_CGList.Clear();
			CollectCanvasGroup(m_fromTransform);
		}
	}
	
	void OnTransformParentChanged() {
		if( m_fromTransform == null ) {
			m_CGList.Clear();
			CollectCanvasGroup(this.transform);
		}
	}

	public void SetFromTransform(Transform _from) {
		m_fromTransform = _from;
		if( m_fromTransform != null ) {
			m_CGList.Clear();
			CollectCanvasGroup(m_fromTransform);
		}
		
		UpdateAlpha();
	}
	
	/// <summary>
	/// Walks upward and stops after a group with ignoreParentGroups, which is still in the list,
	/// the same place the UI stops combining alpha.
	/// </summary>
	void CollectCanvasGroup( Transform _t ) {
		CanvasGroup cg = _t.GetComponentInParent<CanvasGroup>();
		if( cg != null ) {
			m_CGList.Add( cg );
			if( cg.ignoreParentGroups == false && cg.transform.parent != null ) {
				CollectCanvasGroup( cg.transform.parent );
			}
		}
	}
	
	float GetAlpha() {
		float a = 1f;
		foreach( var v in m_CGList ) {
			if( v != null ) {
				a *= v.alpha;
			}
		}
		return a;
	}
	
	
	// Update is called once per frame
	void Update () {
		UpdateAlpha();
	}
	
	
	void UpdateAlpha() {
		if (m_CGList.Count <= 0 || m_targetMat == null)
			return;
		
		float a = GetAlpha ();
		if (m_lastAlpha != a) {
			m_lastAlpha = a;
			Color faceColor = m_targetMat.GetColor (m_propertyName);
			faceColor.a = m_lastAlpha;
			m_targetMat.SetColor (m_propertyName, faceColor);
		}
	}
}

using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine.UI;

#if UNITY_EDITOR
[ExecuteInEditMode]
#endif

public class UIMeshRenderer : MaskableGraphic {
    MeshFilter m_meshFilter;
    Mesh m_mesh {
        get {
            if ( m_meshFilter != null ) {
                return m_meshFilter.sharedMesh;
            }

            m_meshFilter = GetComponent<MeshFilter>();
            if ( m_meshFilter != null ) {
                return m_meshFilter.sharedMesh;
            }
            return null; 
        }
    }

    Material m_material;

    protected override void OnEnable() {
        base.OnEnable();
        SetMesh();
    }

    protected override void UpdateGeometry() {
        canvasRenderer.SetMesh(m_mesh);
    }

    protected override void UpdateMaterial() {
        canvasRenderer.SetMaterial(material, null);
    }

    public void SetMesh() {
        if ( m_material != material ) {
            MeshRenderer mRenderer = GetComponent<MeshRenderer>();
            if ( mRenderer != null ) {
                material = mRenderer.sharedMaterial;
                DestroyImmediate(mRenderer);
            }
            
            m_material = material;

            canvasRenderer.Clear();
            UpdateGeometry();
            UpdateMaterial();
        }
    }
}

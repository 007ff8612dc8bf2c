// Stands in for the particle-effects asset (EffectSettings, LazyLoad, PSMeshRendererUpdater): state only, no rendering.
using UnityEngine;

/// <summary>Settings of an effect instance: the object it flies to and how fast.</summary>
public class EffectSettings : MonoBehaviour
{
	public float MoveSpeed;
	public GameObject Target;
}

/// <summary>Delays an effect part: GO shows TimeDelay seconds after the effect starts.</summary>
public class LazyLoad : MonoBehaviour
{
	public float TimeDelay;
	public GameObject GO;
}

/// <summary>Puts an effect on the surface of a mesh: MeshObject is the mesh's object.</summary>
public class PSMeshRendererUpdater : MonoBehaviour
{
	public GameObject MeshObject;

	/// <summary>Fits the effect to MeshObject's renderer; nothing is drawn here, so there is nothing to fit.</summary>
	public void UpdateMeshEffect()
	{
	}
}

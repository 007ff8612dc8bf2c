// Stands in for the engine (Unity): colliders and ray hits. There is no physics world (no simulation, no scene queries);
// a BoxCollider answers its own Collider.Raycast for real: the ray against its box, in its transform's space.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;

		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// A disabled collider, or one on an inactive object, is not hit, as in the engine.
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformDirection(ray.direction);
			Vector3 s = transform.lossyScale;
			d = new Vector3(s.x != 0f ? d.x / s.x : 0f, s.y != 0f ? d.y / s.y : 0f, s.z != 0f ? d.z / s.z : 0f);
			Vector3 h = size * 0.5f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1; float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -h[i] || o[i] > h[i]) return false;
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
				if (near > tMin) { tMin = near; axis = i; sign = t1 < t2 ? -1f : 1f; }
				if (far < tMax) tMax = far;
				if (tMin > tMax) return false;
			}
			float t = tMin >= 0f ? tMin : tMax;
			if (t < 0f) return false;
			Vector3 local = o + d * t + center;
			Vector3 world = transform.TransformPoint(local);
			float dist = Vector3.Distance(ray.origin, world);
			if (dist > maxDistance) return false;
			Vector3 n = Vector3.zero;
			if (axis >= 0 && tMin >= 0f) n[axis] = sign;
			hitInfo = new RaycastHit { point = world, distance = dist, normal = axis >= 0 ? transform.TransformDirection(n).normalized : Vector3.zero, collider = this };
			return true;
		}
	}
}

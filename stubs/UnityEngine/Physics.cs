// Stand-in for Unity's UnityEngine.Physics, Ray, RaycastHit, Collider and BoxCollider (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A half-line from origin along a unit direction.
	/// </summary>
	public struct Ray
	{
		private Vector3 _Origin;
		private Vector3 _Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			_Origin = origin;
			_Direction = direction.normalized;
		}

		public Vector3 origin { get { return _Origin; } set { _Origin = value; } }
		public Vector3 direction { get { return _Direction; } set { _Direction = value.normalized; } }

		public Vector3 GetPoint(float distance)
		{
			return _Origin + _Direction * distance;
		}
	}

	/// <summary>
	/// Where a ray met a collider.
	/// </summary>
	public struct RaycastHit
	{
		private Collider _Collider;
		private Vector3 _Point;
		private float _Distance;

		internal RaycastHit(Collider collider, Vector3 point, float distance)
		{
			_Collider = collider;
			_Point = point;
			_Distance = distance;
		}

		public Collider collider { get { return _Collider; } }
		public Transform transform { get { return _Collider != null ? _Collider.transform : null; } }
		public Vector3 point { get { return _Point; } }
		public float distance { get { return _Distance; } }
	}

	/// <summary>
	/// A collider; this one is never hit (only BoxCollider has a shape here).
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>Distance along the ray to the shape, or a negative value for a miss.</summary>
		internal virtual float Intersect(Ray ray)
		{
			return -1f;
		}
	}

	/// <summary>
	/// A box collider: center and size in the object's local space.
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// <summary>Hits the world-space box that holds the transformed corners.</summary>
		internal override float Intersect(Ray ray)
		{
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f));
				Vector3 p = transform.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			float tMin = 0f;
			float tMax = float.MaxValue;
			if (!Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref tMin, ref tMax)
				|| !Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref tMin, ref tMax)
				|| !Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref tMin, ref tMax))
			{
				return -1f;
			}
			return tMin;
		}

		private static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
		{
			if (Math.Abs(d) < 1E-09f)
			{
				return o >= min && o <= max;
			}
			float t1 = (min - o) / d;
			float t2 = (max - o) / d;
			tMin = Math.Max(tMin, Math.Min(t1, t2));
			tMax = Math.Min(tMax, Math.Max(t1, t2));
			return tMin <= tMax;
		}
	}

	/// <summary>
	/// Ray casts against the enabled colliders on active objects.
	/// </summary>
	public static class Physics
	{
		/// <summary>Every collider the ray meets, in hierarchy order (Unity gives no order either).</summary>
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in SceneScan.Active<Collider>())
			{
				if (!c.enabled)
				{
					continue;
				}
				float d = c.Intersect(ray);
				if (d >= 0f)
				{
					hits.Add(new RaycastHit(c, ray.GetPoint(d), d));
				}
			}
			return hits.ToArray();
		}
	}
}

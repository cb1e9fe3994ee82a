// Part of a plain stand-in for the Unity engine, for running the game's scripts without Unity.
// Colliders, raycasts, trigger contacts and the perspective camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Colliders are tested as a local axis-aligned box here, except that spheres answer rays
	/// exactly, and Physics checks raycasts and trigger contacts against every live collider in the
	/// scene; Unity tests each shape exactly.
	/// </summary>
	public abstract class Collider : Component
	{
		private static long sNextId;
		internal long mId = ++sNextId;
		private bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public bool isTrigger { get; set; }

		// the shape in local space, as a box (spheres answer their own ray test)
		internal abstract Bounds LocalBounds();

		public Bounds bounds { get { return LocalBounds().Through(transform); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			// the ray in local space; the parameter t is the same in both spaces
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float t;
			if (!LocalHit(o, d, out t) || t > distance)
			{
				return false;
			}
			hitInfo.mPoint = ray.GetPoint(t);
			hitInfo.mDistance = t;
			hitInfo.mCollider = this;
			return true;
		}

		internal virtual bool LocalHit(Vector3 o, Vector3 d, out float t)
		{
			Bounds b = LocalBounds();
			float near = 0, far = float.PositiveInfinity;
			t = 0;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : (axis == 1 ? o.y : o.z);
				float da = axis == 0 ? d.x : (axis == 1 ? d.y : d.z);
				float lo = axis == 0 ? b.min.x : (axis == 1 ? b.min.y : b.min.z);
				float hi = axis == 0 ? b.max.x : (axis == 1 ? b.max.y : b.max.z);
				if (Math.Abs(da) < 1e-9f)
				{
					if (oa < lo || oa > hi)
					{
						return false;
					}
					continue;
				}
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
				{
					return false;
				}
			}
			// A ray that starts inside the box hits it here at distance 0, unlike Unity, which
			// reports no hit on a collider the ray starts inside.
			t = near;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 mSize = Vector3.one;
		public Vector3 size
		{
			get { return mSize; }
			set { mSize = value; }
		}

		internal override Bounds LocalBounds() { return new Bounds(Vector3.zero, size); }
	}

	public class SphereCollider : Collider
	{
		private float mRadius = 0.5f;

		public float radius
		{
			get { return mRadius; }
			set { mRadius = value; }
		}

		internal override Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one * (2 * mRadius)); }

		internal override bool LocalHit(Vector3 o, Vector3 d, out float t)
		{
			float a = Vector3.Dot(d, d), b = Vector3.Dot(o, d), c = Vector3.Dot(o, o) - mRadius * mRadius;
			t = 0;
			float disc = b * b - a * c;
			if (a < 1e-12f || disc < 0)
			{
				return false;
			}
			float sq = (float)Math.Sqrt(disc);
			t = (-b - sq) / a;
			if (t < 0)
			{
				t = (-b + sq) / a;
			}
			return t >= 0;
		}

		// world centre and radius, for contacts between spheres
		internal Vector3 WorldCenter { get { return transform.position; } }
		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return mRadius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		internal override Bounds LocalBounds()
		{
			Mesh mesh = sharedMesh;
			if (mesh == null)
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				mesh = filter == null ? null : filter.mesh;
			}
			// A mesh collider is only its mesh's bounds box here; Unity tests the mesh's
			// triangles.
			return mesh == null ? new Bounds(Vector3.zero, Vector3.zero) : mesh.bounds;
		}
	}

	public static class Physics
	{
		private const int IgnoreRaycastLayerIndex = 2;

		private static List<Collider> LiveColliders(bool raycast)
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.active || (raycast && go.layer == IgnoreRaycastLayerIndex))
				{
					continue;
				}
				foreach (Component c in go.mComponents)
				{
					Collider col = c as Collider;
					if (col != null && col.enabled && !col.mDestroyed)
					{
						list.Add(col);
					}
				}
			}
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return RaycastAll(ray, out hitInfo, float.PositiveInfinity);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return RaycastAll(new Ray(origin, direction), out hitInfo, distance);
		}

		// the nearest hit among the enabled colliders of active objects not on the Ignore Raycast layer
		internal static bool RaycastAll(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in LiveColliders(true))
			{
				RaycastHit hit;
				if (c.Raycast(ray, out hit, distance) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		private static bool Overlap(Collider a, Collider b)
		{
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null)
			{
				return Vector3.Distance(sa.WorldCenter, sb.WorldCenter) <= sa.WorldRadius + sb.WorldRadius;
			}
			// A sphere against any other collider overlaps here when their world bounds boxes
			// meet, which is looser than Unity's exact test.
			return a.bounds.Intersects(b.bounds);
		}

		// OnTriggerEnter(other) to both objects when two colliders start to overlap and one of them is a trigger.
		internal static void SendTriggers(HashSet<long> contacts)
		{
			// Unity sends trigger messages only when one of the two has a Rigidbody, and it also
			// sends OnTriggerStay and OnTriggerExit; this stub needs no Rigidbody and sends only
			// OnTriggerEnter.
			List<Collider> all = LiveColliders(false);
			HashSet<long> now = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> enter = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || a.transform.root == b.transform.root || !Overlap(a, b))
					{
						continue;
					}
					long key = Math.Min(a.mId, b.mId) * 1000000007L + Math.Max(a.mId, b.mId);
					now.Add(key);
					if (!contacts.Contains(key))
					{
						enter.Add(new KeyValuePair<Collider, Collider>(a, b));
					}
				}
			}
			contacts.Clear();
			contacts.UnionWith(now);
			foreach (KeyValuePair<Collider, Collider> pair in enter)
			{
				if (pair.Key && pair.Value)
				{
					Engine.Send(pair.Key.gameObject, "OnTriggerEnter", pair.Value);
				}
				if (pair.Key && pair.Value)
				{
					Engine.Send(pair.Value.gameObject, "OnTriggerEnter", pair.Key);
				}
			}
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The field of view is fixed here; in Unity it is settable and defaults to 60.
		/// </summary>
		private const float FieldOfView = 60;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// the enabled camera on the active object tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
					{
						return cam;
					}
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			float tan = (float)Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3((position.x * 2 - 1) * tan * aspect, (position.y * 2 - 1) * tan, 1);
			return new Ray(transform.position, transform.rotation * local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float tan = (float)Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (Math.Abs(local.z) < 1e-6f)
			{
				local.z = 1e-6f;
			}
			float x = local.x / (local.z * tan * aspect), y = local.y / (local.z * tan);
			return new Vector3((x + 1) * 0.5f * Screen.width, (y + 1) * 0.5f * Screen.height, local.z);
		}
	}
}

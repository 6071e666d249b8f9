// Stand-in for Unity's physics, plain: rigidbodies integrate velocity, gravity, drag, angular
// velocity and constraints each fixed step; colliders are world-aligned boxes; raycasts hit those
// boxes; overlaps send OnTriggerEnter / OnCollisionEnter. There is no contact solver.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform
		{
			get { return collider is null ? null : collider.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return collider is null ? null : collider.attachedRigidbody; }
		}
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}

		public Transform transform
		{
			get { return collider.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return collider.attachedRigidbody; }
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 centerOfMass;
		[NonSerialized] int stillSteps;

		public Rigidbody()
		{
			Physics.Register(this);
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += Change(force, mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			angularVelocity += Change(torque, mode);
		}

		Vector3 Change(Vector3 amount, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					return amount / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration:
					return amount * Time.fixedDeltaTime;
				case ForceMode.Impulse:
					return amount / mass;
				default:
					return amount;
			}
		}

		public void MovePosition(Vector3 target)
		{
			transform.position = target;
		}

		public bool IsSleeping()
		{
			// A body counts as asleep here after more than 50 fixed steps in which both squared
			// speeds stayed below 0.005. Unity instead compares the body's kinetic energy with a
			// sleep threshold.
			return stillSteps > 50;
		}

		public void ResetCenterOfMass()
		{
			centerOfMass = Vector3.zero;
		}

		/// <summary>
		/// Empty in this stub, so no inertia tensor is kept. Unity recomputes it from the attached
		/// colliders.
		/// </summary>
		public void ResetInertiaTensor()
		{
		}

		internal void Step(float dt)
		{
			if (isKinematic)
			{
				return;
			}
			if (useGravity)
			{
				velocity += Physics.gravity * dt;
			}
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity)
			{
				angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			}
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0;
			transform.position += velocity * dt;
			float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0)
			{
				transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
			}
			stillSteps = velocity.sqrMagnitude < 0.005f && angularVelocity.sqrMagnitude < 0.005f ? stillSteps + 1 : 0;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		[SerializeField] bool isEnabled = true;

		public Collider()
		{
			Physics.Register(this);
		}

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		public Bounds bounds
		{
			get { return WorldBox(LocalBox()); }
		}

		internal virtual Bounds LocalBox()
		{
			return new Bounds(Vector3.zero, Vector3.one);
		}

		Bounds WorldBox(Bounds local)
		{
			Vector3 e = local.extents;
			Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
				world.Encapsulate(transform.TransformPoint(corner));
			}
			return world;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds LocalBox()
		{
			return new Bounds(center, size);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Bounds LocalBox()
		{
			return new Bounds(center, Vector3.one * radius * 2f);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override Bounds LocalBox()
		{
			Vector3 size = Vector3.one * radius * 2f;
			size[direction] = Mathf.Max(height, radius * 2f);
			return new Bounds(center, size);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;

		internal override Bounds LocalBox()
		{
			return sharedMesh is null ? new Bounds(Vector3.zero, Vector3.zero) : sharedMesh.bounds;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;

		/// <summary>Layer names by number, as the project settings would hold them.</summary>
		public static string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly List<Collider> colliders = new List<Collider>();
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Register(Component c)
		{
			if (c is Rigidbody rb)
			{
				bodies.Add(rb);
			}
			else if (c is Collider col)
			{
				colliders.Add(col);
			}
		}

		internal static void Forget(Component c)
		{
			if (c is Rigidbody rb)
			{
				bodies.Remove(rb);
			}
			else if (c is Collider col)
			{
				colliders.Remove(col);
			}
		}

		internal static void Reset()
		{
			bodies.Clear();
			colliders.Clear();
			ignored.Clear();
			touching.Clear();
		}

		static bool Live(Component c)
		{
			return !c.destroyed && !(c.gameObject.scene is null) && c.gameObject.activeInHierarchy && (!(c is Collider col) || col.enabled);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (collider1 is null || collider2 is null)
			{
				return;
			}
			if (ignore)
			{
				ignored.Add((collider1, collider2));
				ignored.Add((collider2, collider1));
			}
			else
			{
				ignored.Remove((collider1, collider2));
				ignored.Remove((collider2, collider1));
			}
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in colliders.ToArray())
			{
				if (!Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				if (Intersect(c.bounds, origin, direction, out float distance, out Vector3 normal) && distance <= best)
				{
					best = distance;
					found = true;
					hitInfo = new RaycastHit { point = origin + direction * distance, normal = normal, distance = distance, collider = c };
				}
			}
			return found;
		}

		/// <summary>Ray against a box by slabs; a ray that starts inside the box does not hit it.</summary>
		static bool Intersect(Bounds box, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			normal = Vector3.zero;
			distance = 0;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = origin[axis];
				float d = dir[axis];
				float lo = box.min[axis];
				float hi = box.max[axis];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi)
					{
						return false;
					}
					continue;
				}
				float t1 = (lo - o) / d;
				float t2 = (hi - o) / d;
				float sign = -1f;
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
					sign = 1f;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					normal = Vector3.zero;
					normal[axis] = sign;
				}
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax)
				{
					return false;
				}
			}
			if (tMin < 0)
			{
				return false;
			}
			distance = tMin;
			return true;
		}

		/// <summary>One fixed step: move the bodies, then tell both sides of each new overlap.</summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in bodies.ToArray())
			{
				if (Live(rb))
				{
					rb.Step(dt);
				}
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			Collider[] all = colliders.ToArray();
			foreach (Rigidbody rb in bodies.ToArray())
			{
				if (!Live(rb))
				{
					continue;
				}
				foreach (Collider own in rb.GetComponentsInChildren<Collider>())
				{
					if (!Live(own) || !ReferenceEquals(own.attachedRigidbody, rb))
					{
						continue;
					}
					Bounds ownBox = own.bounds;
					foreach (Collider other in all)
					{
						if (!Live(other) || ReferenceEquals(other.attachedRigidbody, rb) || ignored.Contains((own, other)))
						{
							continue;
						}
						if (!ownBox.Intersects(other.bounds))
						{
							continue;
						}
						(Collider, Collider) key = own.GetHashCode() < other.GetHashCode() ? (own, other) : (other, own);
						if (now.Add(key) && !touching.Contains(key))
						{
							entered.Add(key);
						}
					}
				}
			}
			touching = now;
			// Only enter messages are sent in this stub. Overlaps that continue or end send no
			// OnTriggerStay, OnTriggerExit, OnCollisionStay or OnCollisionExit, as Unity would.
			foreach ((Collider a, Collider b) in entered)
			{
				if (a.destroyed || b.destroyed)
				{
					continue;
				}
				if (a.isTrigger || b.isTrigger)
				{
					Tell(a, "OnTriggerEnter", b);
					Tell(b, "OnTriggerEnter", a);
				}
				else
				{
					Vector3 va = a.attachedRigidbody is null ? Vector3.zero : a.attachedRigidbody.velocity;
					Vector3 vb = b.attachedRigidbody is null ? Vector3.zero : b.attachedRigidbody.velocity;
					Tell(a, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = vb - va });
					Tell(b, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = va - vb });
				}
			}
		}

		static void Tell(Collider c, string message, object arg)
		{
			PlayerLoop.Send(c.gameObject, message, arg);
			Rigidbody rb = c.attachedRigidbody;
			if (!(rb is null) && !ReferenceEquals(rb.gameObject, c.gameObject))
			{
				PlayerLoop.Send(rb.gameObject, message, arg);
			}
		}
	}
}

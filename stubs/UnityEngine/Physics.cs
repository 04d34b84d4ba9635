// Stand-in for Unity's physics, plainly: bodies move by their velocity and bounce off what they overlap; box bounds
// that start to overlap send OnCollisionEnter/OnTriggerEnter; casts test the bounds. No mass, friction or rotation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Step applies gravity and velocity, then checks each pair of enabled colliders that has a
	/// non-kinematic body, flipping velocity along the axis of least penetration unless a trigger
	/// is involved. A set of pair ids decides which contacts are new, and both sides get their
	/// message only after all pairs are checked.
	/// </summary>
	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionZ = 8,
		FreezeRotation = 112
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider otherCollider;
	}

	public class Collision
	{
		internal Rigidbody body;
		public Collider collider;
		public ContactPoint[] contacts;

		public GameObject gameObject { get { return body != null ? body.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Bounds bounds
		{
			get
			{
				Vector3 s = Transform.Mul(Size, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal virtual Vector3 Size { get { return Vector3.zero; } }

		internal Rigidbody body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentTransform)
				{
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (r != null)
					{
						return r;
					}
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Vector3 Size { get { return size; } }
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;

		internal override Vector3 Size { get { return new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f); } }

		/// <summary>
		/// Only adds the motion here, with no collision or sliding, unlike Unity's
		/// CharacterController.
		/// </summary>
		public void Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public bool freezeRotation;
		/// <summary>
		/// Stored but never applied here, so FreezePositionZ does not hold z, unlike Unity.
		/// </summary>
		public RigidbodyConstraints constraints;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		/// <summary>
		/// Always identity here and setting it is ignored, unlike Unity, which keeps the body's
		/// rotation.
		/// </summary>
		public Quaternion rotation
		{
			get { return Quaternion.identity; }
			set { }
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		/// <summary>
		/// Treats mass as 1 here, while Unity divides the force by the body's mass.
		/// </summary>
		public void AddForce(Vector3 force)
		{
			velocity = velocity + force * Time.fixedDeltaTime;
		}

		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (Collider c in Physics.Live())
			{
				RaycastHit h;
				if (c.body == this && Physics.Cast(c.bounds.center, direction, distance, Physics.DefaultRaycastLayers, this, c.bounds.extents, out h)
					&& (!hit || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					hit = true;
				}
			}
			return hit;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		static HashSet<long> touching = new HashSet<long>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			RaycastHit hit;
			return Cast(origin, direction, distance, DefaultRaycastLayers, null, Vector3.zero, out hit);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			RaycastHit hit;
			return Cast(start, end - start, (end - start).magnitude, layerMask, null, Vector3.zero, out hit);
		}

		internal static List<Collider> Live()
		{
			return World.Live<Collider>().FindAll(delegate(Collider c) { return c.enabled; });
		}

		internal static bool Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, Rigidbody self, Vector3 grow, out RaycastHit hit)
		{
			hit = new RaycastHit();
			hit.distance = float.PositiveInfinity;
			Vector3 d = direction.normalized;
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || (self != null && c.body == self))
				{
					continue;
				}
				Bounds b = c.bounds;
				Vector3 lo = b.min - grow, hi = b.max + grow;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				for (int k = 0; k < 3; k++)
				{
					float o = At(origin, k), v = At(d, k), l = At(lo, k), h = At(hi, k);
					if (Math.Abs(v) < 1e-9f)
					{
						if (o < l || o > h)
						{
							exit = float.NegativeInfinity;
						}
						continue;
					}
					float t1 = (l - o) / v, t2 = (h - o) / v;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter >= 0f && enter <= exit && enter <= distance && enter < hit.distance)
				{
					hit.collider = c;
					hit.distance = enter;
				}
			}
			return hit.collider != null;
		}

		internal static void Step()
		{
			float dt = Time.deltaTime;
			if (dt <= 0f)
			{
				return;
			}
			foreach (GameObject go in World.objects.ToArray())
			{
				Rigidbody r = go.GetComponent<Rigidbody>();
				if (r != null && !r.isKinematic && go.activeInHierarchy)
				{
					if (r.useGravity)
					{
						r.velocity.y -= 9.81f * dt;
					}
					r.position = r.position + r.velocity * dt;
				}
			}
			List<Collider> cols = Live();
			HashSet<long> now = new HashSet<long>();
			List<object[]> hits = new List<object[]>();
			for (int i = 0; i < cols.Count; i++)
			{
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					Rigidbody ra = a.body, rb = b.body;
					if ((ra == rb && ra != null) || !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic)))
					{
						continue;
					}
					Bounds ba = a.bounds, bb = b.bounds;
					Vector3 v = Moving(ra) - Moving(rb);
					float least = float.PositiveInfinity, overlap = float.PositiveInfinity;
					Vector3 point = Vector3.zero, normal = Vector3.zero;
					int axis = 0;
					for (int k = 0; k < 3; k++)
					{
						float lo = Math.Max(At(ba.min, k), At(bb.min, k)), hi = Math.Min(At(ba.max, k), At(bb.max, k));
						float up = At(bb.max, k) - At(ba.min, k), down = At(ba.max, k) - At(bb.min, k);
						overlap = Math.Min(overlap, hi - lo);
						point = Set(point, k, (lo + hi) * 0.5f);
						if (Math.Min(up, down) < least && (At(v, k) != 0f || v == Vector3.zero))
						{
							least = Math.Min(up, down);
							axis = k;
							normal = Set(Vector3.zero, k, up < down || (up == down && At(v, k) < 0f) ? 1f : -1f);
						}
					}
					if (overlap <= 0f)
					{
						continue;
					}
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger)
					{
						Bounce(ra, normal, axis);
						Bounce(rb, -normal, axis);
					}
					long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
					if (now.Add(key) && !touching.Contains(key))
					{
						hits.Add(new object[] { a, b, point, normal, trigger });
					}
				}
			}
			touching = now;
			foreach (object[] h in hits)
			{
				Deliver((Collider)h[0], (Collider)h[1], (Vector3)h[2], (Vector3)h[3], (bool)h[4]);
				Deliver((Collider)h[1], (Collider)h[0], (Vector3)h[2], -(Vector3)h[3], (bool)h[4]);
			}
		}

		static Vector3 Moving(Rigidbody r)
		{
			return r != null && !r.isKinematic ? r.velocity : Vector3.zero;
		}

		static void Bounce(Rigidbody r, Vector3 normal, int axis)
		{
			if (r != null && !r.isKinematic && At(r.velocity, axis) * At(normal, axis) < 0f)
			{
				r.velocity = Set(r.velocity, axis, -At(r.velocity, axis));
			}
		}

		static void Deliver(Collider self, Collider other, Vector3 point, Vector3 normal, bool trigger)
		{
			object arg = other;
			if (!trigger)
			{
				ContactPoint p = new ContactPoint();
				p.point = point;
				p.normal = normal;
				p.otherCollider = other;
				Collision c = new Collision();
				c.collider = other;
				c.body = other.body;
				c.contacts = new ContactPoint[] { p };
				arg = c;
			}
			// Only enter messages are sent here, while Unity also sends the Stay and Exit
			// messages.
			string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
			World.Send(self.gameObject, message, arg);
			Rigidbody own = self.body;
			if (own != null && own.gameObject != self.gameObject)
			{
				World.Send(own.gameObject, message, arg);
			}
		}

		static float At(Vector3 v, int k)
		{
			return k == 0 ? v.x : (k == 1 ? v.y : v.z);
		}

		static Vector3 Set(Vector3 v, int k, float f)
		{
			if (k == 0)
			{
				v.x = f;
			}
			else if (k == 1)
			{
				v.y = f;
			}
			else
			{
				v.z = f;
			}
			return v;
		}

		internal static void Reset()
		{
			touching.Clear();
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): plain physics on axis-aligned boxes (colliders, rigidbodies, raycasts, contacts). Plain replacement, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Force, Impulse }
	public enum CollisionDetectionMode { Discrete, ContinuousDynamic, ContinuousSpeculative }
	public enum RigidbodyInterpolation { None, Interpolate }

	public class Collider : Component {
		public bool enabled = true, isTrigger;

		internal GameObject BodyObject () {
			for (Transform t = transform; t is not null; t = t.parentT)
				if (t.gameObject.GetComponent<Rigidbody> () is not null)
					return t.gameObject;
			return null;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		int stamp;
		Vector3 boxCenter, boxSize, boxMin, boxMax;

		// The world box around the collider's corners, kept until the transform, center or size change.
		internal void Box (out Vector3 min, out Vector3 max) {
			Transform t = transform;
			if (stamp == t.stamp && boxCenter == center && boxSize == size) {
				min = boxMin;
				max = boxMax;
				return;
			}
			Vector3 c = t.TransformPoint (center), h = size * 0.5f;
			Vector3 ax = t.TransformPoint (center + new Vector3 (h.x, 0, 0)) - c;
			Vector3 ay = t.TransformPoint (center + new Vector3 (0, h.y, 0)) - c;
			Vector3 az = t.TransformPoint (center + new Vector3 (0, 0, h.z)) - c;
			Vector3 e = new Vector3 (Math.Abs (ax.x) + Math.Abs (ay.x) + Math.Abs (az.x),
				Math.Abs (ax.y) + Math.Abs (ay.y) + Math.Abs (az.y), Math.Abs (ax.z) + Math.Abs (ay.z) + Math.Abs (az.z));
			min = boxMin = c - e;
			max = boxMax = c + e;
			stamp = t.stamp;
			boxCenter = center;
			boxSize = size;
		}
	}

	/// <summary>
	/// This collider has no shape in this stub. Raycast and Step look only at BoxCollider, so a
	/// MeshCollider never hits or touches anything, unlike in Unity.
	/// </summary>
	public class MeshCollider : Collider { }

	public class Rigidbody : Component {
		public bool isKinematic, useGravity = true;
		public float mass = 1f;
		public Vector3 velocity;
		public CollisionDetectionMode collisionDetectionMode;
		public RigidbodyInterpolation interpolation;

		public void AddForce (Vector3 force, ForceMode mode = ForceMode.Force) {
			velocity += force / mass * (mode == ForceMode.Impulse ? 1f : Engine.FrameTime);
		}

		/// <summary>
		/// The position is ignored, so no torque or spin results. Unity's version also turns the
		/// body when the point is off its center.
		/// </summary>
		public void AddForceAtPosition (Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce (force, mode); }
	}

	public class Collision {
		public GameObject gameObject { get; }

		internal Collision (Collider other) { gameObject = other.gameObject; }
	}

	public struct Ray {
		public Vector3 origin { get; }
		public Vector3 direction { get; }

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit {
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics {
		internal static readonly HashSet<(Collider, Collider, bool)> pairs = new HashSet<(Collider, Collider, bool)> ();

		static bool Solid (Collider c) { return c.live && c.enabled && !c.destroyed; }

		// The nearest box along the ray within maxDistance; triggers, layer 2 and boxes holding the origin are skipped.
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) {
			// Unlike this stub, Unity's Raycast also hits trigger colliders unless
			// queriesHitTriggers is turned off.
			hitInfo = default(RaycastHit);
			float best = maxDistance;
			bool hit = false;
			Vector3 o = ray.origin, d = ray.direction;
			foreach (GameObject go in Engine.objects)
				if (go.layer != 2)
					foreach (Component c in go.components)
						if (c is BoxCollider b && Solid (b) && !b.isTrigger) {
							b.Box (out Vector3 min, out Vector3 max);
							float near = float.NegativeInfinity, far = float.PositiveInfinity;
							for (int i = 0; i < 3; i++) {
								float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
								float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
								if (Math.Abs (di) < 1e-9f) {
									if (oi < lo || oi > hi)
										far = float.NegativeInfinity;
									continue;
								}
								float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
								near = Math.Max (near, Math.Min (t1, t2));
								far = Math.Min (far, Math.Max (t1, t2));
							}
							if (near <= far && near >= 0 && near <= best) {
								best = near;
								hit = true;
								hitInfo = new RaycastHit { point = o + d * near, distance = near };
							}
						}
			return hit;
		}

		// After a fixed step: non-kinematic bodies move; overlapping boxes (one with a body) get trigger or collision messages.
		internal static void Step () {
			// Overlapping boxes pass through each other and only get messages, whereas Unity
			// pushes solid bodies apart. A kinematic body also counts here for collision messages,
			// which Unity sends only when a non-kinematic body is involved.
			List<(BoxCollider c, Vector3 min, Vector3 max, bool body)> boxes = new List<(BoxCollider, Vector3, Vector3, bool)> ();
			foreach (GameObject go in Engine.objects.ToArray ())
				foreach (Component c in go.components)
					if (c is Rigidbody rb && rb.live && !rb.isKinematic) {
						if (rb.useGravity)
							rb.velocity += new Vector3 (0, -9.81f * Engine.FrameTime, 0);
						rb.transform.position += rb.velocity * Engine.FrameTime;
					}
			foreach (GameObject go in Engine.objects)
				foreach (Component c in go.components)
					if (c is BoxCollider b && Solid (b)) {
						b.Box (out Vector3 min, out Vector3 max);
						boxes.Add ((b, min, max, b.BodyObject () is not null));
					}
			HashSet<(Collider, Collider, bool)> now = new HashSet<(Collider, Collider, bool)> ();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = 0; boxes[i].body && j < boxes.Count; j++) {
					var a = boxes[Math.Min (i, j)];
					var b = boxes[Math.Max (i, j)];
					if (i != j && (!boxes[j].body || j > i) && a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y
							&& a.min.z < b.max.z && b.min.z < a.max.z)
						now.Add ((a.c, b.c, a.c.isTrigger || b.c.isTrigger));
				}
			List<((Collider, Collider, bool) key, string phase)> events = new List<((Collider, Collider, bool), string)> ();
			foreach ((Collider, Collider, bool) key in now)
				events.Add ((key, pairs.Contains (key) ? "Stay" : "Enter"));
			foreach ((Collider, Collider, bool) key in pairs)
				if (!now.Contains (key) && Solid (key.Item1) && Solid (key.Item2))
					events.Add ((key, "Exit"));
			pairs.Clear ();
			pairs.UnionWith (now);
			foreach (((Collider a, Collider b, bool trigger) key, string phase) in events) {
				string message = (key.trigger ? "OnTrigger" : "OnCollision") + phase;
				Send (key.a, key.b, message, key.trigger);
				Send (key.b, key.a, message, key.trigger);
			}
		}

		// To the behaviours of self's object and of its body's object, with the other collider.
		static void Send (Collider self, Collider other, string message, bool trigger) {
			if (self.destroyed || other.destroyed)
				return;
			object arg = trigger ? other : new Collision (other);
			GameObject own = self.gameObject, body = self.BodyObject ();
			foreach (GameObject go in body is null || body == own ? new[] { own } : new[] { own, body })
				foreach (Component c in go.components.ToArray ())
					if (c is MonoBehaviour && !c.destroyed)
						Engine.Call (c, message, arg);
		}
	}
}

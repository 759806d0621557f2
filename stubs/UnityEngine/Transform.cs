// Stand-in for the Unity engine (UnityEngine): the transform hierarchy. Plain replacement, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World, Self }

	public class Transform : Component {
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform parentT;
		internal int stamp = ++changes;
		static int changes;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition { get { return lp; } set { lp = value; Changed (); } }
		public Quaternion localRotation { get { return lr; } set { lr = value; Changed (); } }
		public Vector3 localScale { get { return ls; } set { ls = value; Changed (); } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { localRotation = Quaternion.Euler (value); } }

		public Vector3 position {
			get { return parentT is null ? lp : parentT.TransformPoint (lp); }
			set { localPosition = parentT is null ? value : parentT.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parentT is null ? lr : parentT.rotation * lr; }
			set { localRotation = parentT is null ? value : Quaternion.Inverse (parentT.rotation) * value; }
		}

		// Marks this transform and those below it as moved (cached collider boxes are then recomputed).
		void Changed () {
			stamp = ++changes;
			foreach (Transform child in children)
				child.Changed ();
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent { get { return parentT; } set { SetParent (value, true); } }

		public void SetParent (Transform p, bool worldPositionStays) {
			Vector3 pos = position, scale = Lossy ();
			Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			Link (p);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				localScale = p is null ? scale : Div (scale, p.Lossy ());
			}
			go.ActiveChanged (was);
		}

		internal void Link (Transform p) {
			if (parentT is not null)
				parentT.children.Remove (this);
			parentT = p;
			if (p is not null)
				p.children.Add (this);
			Changed ();
		}

		Vector3 Lossy () { return parentT is null ? ls : Vector3.Scale (parentT.Lossy (), ls); }

		static Vector3 Div (Vector3 a, Vector3 b) {
			return new Vector3 (b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, while Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild (int index) { return children[index]; }

		public Vector3 TransformPoint (Vector3 p) {
			Vector3 v = lp + lr * Vector3.Scale (ls, p);
			return parentT is null ? v : parentT.TransformPoint (v);
		}

		public Vector3 InverseTransformPoint (Vector3 p) {
			if (parentT is not null)
				p = parentT.InverseTransformPoint (p);
			return Div (Quaternion.Inverse (lr) * (p - lp), ls);
		}

		public void LookAt (Transform target) { LookAt (target.position); }

		public void LookAt (Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero)
				rotation = Quaternion.LookRotation (d, Vector3.up);
		}

		public void Rotate (Vector3 eulers, Space relativeTo = Space.Self) {
			Quaternion q = Quaternion.Euler (eulers);
			if (relativeTo == Space.Self)
				localRotation = lr * q;
			else
				rotation = q * rotation;
		}
	}

	public class RectTransform : Transform {
		/// <summary>
		/// In this stub this is a plain field not tied to position. In Unity, setting it moves the
		/// transform relative to its anchors.
		/// </summary>
		public Vector2 anchoredPosition;
	}
}

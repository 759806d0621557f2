// Part of the example host: small helpers the scene builders use to lay out objects as the Unity editor would.
using UnityEngine;

static class Kit {
	// A new object under parent (or at the root) at a local position.
	public static GameObject Obj (string name, Transform parent = null, Vector3 localPos = default(Vector3)) {
		GameObject go = new GameObject (name);
		if (parent != null)
			go.transform.SetParent (parent, false);
		go.transform.localPosition = localPos;
		return go;
	}

	// A new object with component T; returns the component.
	public static T Add<T> (string name, Transform parent = null, Vector3 localPos = default(Vector3)) where T : Component {
		return Obj (name, parent, localPos).AddComponent<T> ();
	}

	// A box collider of the given size on go.
	public static BoxCollider Box (GameObject go, Vector3 size, bool trigger = false) {
		BoxCollider box = go.AddComponent<BoxCollider> ();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	// An inactive holder for prefabs, so they never wake; Instantiate makes live clones of them.
	public static Transform PrefabHolder () {
		GameObject holder = new GameObject ("Prefabs");
		holder.SetActive (false);
		return holder.transform;
	}
}

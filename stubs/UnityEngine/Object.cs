// Stand-in for the Unity engine (UnityEngine): Object with fake null, Instantiate, Destroy, Find. Plain replacement, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		string objName;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool Dead (Object o) { return o is null || o.destroyed; }
		public static bool operator == (Object a, Object b) { return Dead (a) ? Dead (b) : !Dead (b) && ReferenceEquals (a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !Dead (o); }
		public override bool Equals (object o) { return ReferenceEquals (this, o); }
		public override int GetHashCode () { return RuntimeHelpers.GetHashCode (this); }
		public override string ToString () { return name + " (" + GetType ().FullName + ")"; }

		public static void Destroy (Object obj, float t = 0f) {
			if (!Dead (obj))
				Engine.destroys.Add ((obj, Time.now + t));
		}

		/// <summary>
		/// This marks the root of the target's hierarchy even when the target sits lower down.
		/// Unity accepts only root GameObjects or components on them, and logs a warning otherwise.
		/// </summary>
		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			Transform t = go.transform;
			while (t.parentT is not null)
				t = t.parentT;
			t.gameObject.keep = true;
		}

		public static T FindObjectOfType<T> () where T : Object {
			T[] all = FindObjectsOfType<T> ();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// Only components are gathered, so asking for GameObject gives an empty array in this
		/// stub, whereas Unity returns the active GameObjects.
		/// </summary>
		public static T[] FindObjectsOfType<T> () where T : Object {
			List<T> found = new List<T> ();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t)
							found.Add (t);
			return found.ToArray ();
		}

		// Copies the original's whole object with its children, as a root at position and rotation.
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			Transform src = original is GameObject g ? g.transform : ((Component)(Object)original).transform;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject root = CopyTree (src.gameObject, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform))
					foreach (FieldInfo f in Fields (c.GetType ()))
						f.SetValue (pair.Value, CopyValue (f.GetValue (c), map));
			root.name = src.name + "(Clone)";
			root.transform.position = position;
			root.transform.rotation = rotation;
			if (!root.pending && root.activeInHierarchy)
				Engine.WakeTree (root);
			return (T)map[original];
		}

		static GameObject CopyTree (GameObject src, Dictionary<Object, Object> map) {
			GameObject go = new GameObject (src.name) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = go;
			Transform st = src.transform;
			if (st is RectTransform)
				go.SetTransform (new RectTransform ());
			Transform t = go.transform;
			map[st] = t;
			t.lp = st.lp;
			t.lr = st.lr;
			t.ls = st.ls;
			foreach (Component c in src.components)
				if (!(c is Transform))
					map[c] = go.Attach ((Component)Activator.CreateInstance (c.GetType ()));
			foreach (Transform child in st.children)
				CopyTree (child.gameObject, map).transform.Link (t);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]> ();

		// The fields a clone copies: Unity's serialized ones (public or [SerializeField]) of scripts; all of the stand-ins'.
		static FieldInfo[] Fields (Type type) {
			FieldInfo[] fields;
			if (fieldCache.TryGetValue (type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo> ();
			for (Type k = type; k != typeof(object) && k != typeof(Object) && k != typeof(Component); k = k.BaseType) {
				if (k == typeof(Transform))
					continue;
				foreach (FieldInfo f in k.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined (typeof(NonSerializedAttribute)) && (k.Assembly == typeof(Object).Assembly
							|| (f.IsPublic || f.IsDefined (typeof(SerializeField))) && Serialized (f.FieldType)))
						list.Add (f);
			}
			return fieldCache[type] = list.ToArray ();
		}

		static bool Serialized (Type t) {
			if (t.IsArray)
				return Serialized (t.GetElementType ());
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>))
				return Serialized (t.GetGenericArguments ()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom (t) || t.Assembly == typeof(Object).Assembly
				|| t.IsDefined (typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom (t) && t.Assembly != typeof(object).Assembly;
		}

		// Object references into the cloned hierarchy point to the copies; arrays, lists and plain classes are copied.
		static object CopyValue (object v, Dictionary<Object, Object> map) {
			if (v is Object o)
				return map.TryGetValue (o, out Object m) ? m : o;
			if (v is Array a) {
				Array b = (Array)a.Clone ();
				for (int i = 0; i < b.Length; i++)
					b.SetValue (CopyValue (a.GetValue (i), map), i);
				return b;
			}
			if (v is null || v is string || v is Delegate || v.GetType ().IsValueType)
				return v;
			Type t = v.GetType ();
			if (v is IList list && t.IsGenericType) {
				IList copy = (IList)Activator.CreateInstance (t);
				foreach (object e in list)
					copy.Add (CopyValue (e, map));
				return copy;
			}
			if (t.Assembly == typeof(object).Assembly)
				return v;
			object n = t.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance (t, true) : RuntimeHelpers.GetUninitializedObject (t);
			foreach (FieldInfo f in Fields (t))
				f.SetValue (n, CopyValue (f.GetValue (v), map));
			return n;
		}
	}
}

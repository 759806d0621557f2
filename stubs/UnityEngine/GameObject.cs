// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour, MonoBehaviour. Plain replacement, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		internal bool pending, keep;
		public string tag = "Untagged";
		public int layer;

		public GameObject (string name) {
			this.name = name;
			activeSelf = true;
			Attach (new Transform ());
			Engine.objects.Add (this);
			if (Engine.building != null) {
				pending = true;
				Engine.building.Add (this);
			}
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get; internal set; }
		public bool activeInHierarchy { get { return activeSelf && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) {
			if (activeSelf == value)
				return;
			bool was = activeInHierarchy;
			activeSelf = value;
			ActiveChanged (was);
		}

		internal void ActiveChanged (bool was) {
			bool now = activeInHierarchy;
			if (was && !now)
				Engine.SleepTree (this);
			else if (!was && now)
				Engine.WakeTree (this);
		}

		public bool CompareTag (string tag) { return this.tag == tag; }

		internal Component Attach (Component c) {
			c.go = this;
			if (c is Transform t)
				transform = t;
			components.Add (c);
			return c;
		}

		// Puts a RectTransform in the place of the plain Transform, keeping its values and links.
		internal void SetTransform (Transform t) {
			Transform old = transform;
			t.lp = old.lp;
			t.lr = old.lr;
			t.ls = old.ls;
			t.go = this;
			Transform p = old.parentT;
			old.Link (null);
			t.Link (p);
			foreach (Transform child in old.children.ToArray ())
				child.Link (t);
			components[components.IndexOf (old)] = t;
			transform = t;
		}

		public T AddComponent<T> () where T : Component {
			if (typeof(Transform).IsAssignableFrom (typeof(T)) && transform is T existing)
				return existing;
			T c = Activator.CreateInstance<T> ();
			if (c is Transform t)
				SetTransform (t);
			else
				Attach (c);
			if (!pending && activeInHierarchy)
				Engine.Wake (c);
			return c;
		}

		public T GetComponent<T> () {
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public T[] GetComponents<T> () {
			List<T> found = new List<T> ();
			foreach (Component c in components)
				if (c is T t)
					found.Add (t);
			return found.ToArray ();
		}

		internal void Collect<T> (List<T> results) {
			if (!activeInHierarchy)
				return;
			foreach (Component c in components)
				if (c is T t)
					results.Add (t);
			foreach (Transform child in transform.children)
				child.gameObject.Collect (results);
		}

		/// <summary>
		/// options is ignored in this stub, so a message with RequireReceiver that no component
		/// handles does nothing, unlike Unity, which logs an error for the missing receiver.
		/// </summary>
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!activeInHierarchy)
				return;
			foreach (Component c in components.ToArray ())
				if (c is MonoBehaviour && !c.destroyed)
					Engine.Call (c, methodName, value);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			GameObject[] all = FindGameObjectsWithTag (tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// Any string counts as a tag here, so an unknown tag gives an empty array (and null from
		/// FindGameObjectWithTag), unlike Unity, which throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.objects.FindAll (go => go.tag == tag && go.activeInHierarchy).ToArray ();
		}
	}

	public class Component : Object {
		internal GameObject go;
		internal bool awoken, live, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag (string tag) { return go.tag == tag; }
		public T GetComponent<T> () { return go.GetComponent<T> (); }
		public T[] GetComponents<T> () { return go.GetComponents<T> (); }

		public void GetComponentsInChildren<T> (List<T> results) {
			results.Clear ();
			go.Collect (results);
		}

		internal virtual bool Enabled { get { return true; } }
	}

	public class Behaviour : Component {
		bool on = true;

		public bool enabled {
			get { return on; }
			set {
				if (on == value)
					return;
				on = value;
				if (!awoken || !go.activeInHierarchy)
					return;
				live = value;
				Engine.Call (this, value ? "OnEnable" : "OnDisable", null);
			}
		}

		internal override bool Enabled { get { return on; } }
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine (IEnumerator routine) {
			if (!go.activeInHierarchy) {
				Console.Error.WriteLine ("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine (this, routine);
			Engine.coroutines.Add (co);
			co.Step ();
			return co;
		}

		public void StopCoroutine (Coroutine routine) {
			if (routine != null)
				routine.done = true;
		}

		public void StopCoroutine (IEnumerator routine) {
			foreach (Coroutine co in Engine.coroutines)
				if (co.owner == this && co.routine == routine)
					co.done = true;
		}

		public void Invoke (string methodName, float time) { StartCoroutine (CallLater (methodName, time)); }

		IEnumerator CallLater (string methodName, float time) {
			yield return new WaitForSeconds (time);
			Engine.Call (this, methodName, null);
		}

		public static void print (object message) { Debug.Log (message); }
	}
}

// Stand-in for the Unity engine (UnityEngine): legacy Animation, AnimationClip, Animator. Plain replacement, not Unity's code.
namespace UnityEngine {
	public class AnimationClip : Object {
		public AnimationClip (string name) { this.name = name; }
	}

	public class Animation : Behaviour {
		string[] names = new string[0];

		public void AddClip (AnimationClip clip, string newName) {
			if (clip != null && System.Array.IndexOf (names, newName) < 0)
				names = System.Linq.Enumerable.ToArray (System.Linq.Enumerable.Append (names, newName));
		}

		public bool Play (string animation) {
			if (System.Array.IndexOf (names, animation) < 0)
				return false;
			Debug.Log ("Animation Play: " + animation);
			return true;
		}

		public void Stop () { }
	}

	public class Animator : Behaviour { }
}

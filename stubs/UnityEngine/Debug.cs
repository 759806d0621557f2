// Stand-in for the Unity engine (UnityEngine): Debug.Log, the editor's drawing calls (no-ops) and inspector attributes. Plain replacement, not Unity's code.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message ?? "Null"); }
		public static void DrawLine (Vector3 start, Vector3 end) { }
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawSphere (Vector3 center, float radius) { }
		public static void DrawWireSphere (Vector3 center, float radius) { }
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }

	public class SpaceAttribute : Attribute {
		public SpaceAttribute (float height = 8f) { }
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute (float min, float max) { }
	}
}

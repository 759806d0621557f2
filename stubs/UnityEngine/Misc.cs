// Stand-in for the Unity engine (UnityEngine): Screen, Application, Resources of a phone. Plain replacement, not Unity's code.
namespace UnityEngine {
	public static class Screen {
		public static int width { get { return 1080; } }
	}

	public static class Application {
		public static bool isMobilePlatform { get { return true; } }
	}

	public static class Resources {
		public static void UnloadUnusedAssets () { }
	}
}

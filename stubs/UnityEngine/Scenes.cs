// Stand-in for the Unity engine (UnityEngine.SceneManagement): a build list of scenes the host registers, loaded at the end of a frame. Plain replacement, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AsyncOperation { }
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager {
		static readonly List<(string name, Action build)> list = new List<(string, Action)> ();
		static readonly List<(int index, LoadSceneMode mode)> queue = new List<(int, LoadSceneMode)> ();
		static Scene active;

		public static int sceneCountInBuildSettings { get { return list.Count; } }

		// Not Unity API: the host adds each scene; its build index is the order added.
		public static void AddToBuildList (string name, Action build) { list.Add ((name, build)); }

		public static Scene GetActiveScene () { return active; }

		public static void LoadScene (string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
			int index = list.FindIndex (s => s.name == sceneName);
			if (index < 0)
				Console.Error.WriteLine ("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			else
				queue.Add ((index, mode));
		}

		public static void LoadScene (int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) {
			if (sceneBuildIndex < 0 || sceneBuildIndex >= list.Count)
				Console.Error.WriteLine ("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
			else
				queue.Add ((sceneBuildIndex, mode));
		}

		public static AsyncOperation LoadSceneAsync (string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
			LoadScene (sceneName, mode);
			return new AsyncOperation ();
		}

		public static AsyncOperation LoadSceneAsync (int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) {
			LoadScene (sceneBuildIndex, mode);
			return new AsyncOperation ();
		}

		// A single load removes every object not kept by DontDestroyOnLoad, then builds the scene.
		internal static void RunLoads () {
			(int index, LoadSceneMode mode)[] loads = queue.ToArray ();
			queue.Clear ();
			foreach ((int index, LoadSceneMode mode) in loads) {
				if (mode == LoadSceneMode.Single) {
					foreach (GameObject go in Engine.objects.ToArray ())
						if (go.transform.parentT is null && !go.keep)
							Engine.DestroyNow (go);
					active = new Scene { name = list[index].name, buildIndex = index };
				}
				Engine.Build (list[index].build);
				Console.WriteLine ("Scene loaded: " + list[index].name);
			}
		}

		internal static void Reset () {
			list.Clear ();
			queue.Clear ();
			active = default(Scene);
		}
	}
}

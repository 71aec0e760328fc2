// Stand-in for the Unity engine: scenes. There are no scene files: LoadScene destroys, at the end of
// the frame, every root object not kept by DontDestroyOnLoad and makes the named scene the active one.
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement {
	public struct Scene {
		readonly string _name;

		internal Scene(string name) { _name = name; }

		public string name { get { return _name; } }
	}

	public static class SceneManager {
		internal static Scene active;

		public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

		public static Scene GetActiveScene() { return active; }
	}
}

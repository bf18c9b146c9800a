// Stand-in for Unity's UnityEngine.SceneManagement: the active scene's name and loads done at the end of a frame.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public class SceneManager
	{
		internal static string active = "";
		internal static string pending;
		internal static AsyncOperation pendingOp;

		public static Scene GetActiveScene() => new Scene { name = active };
		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			pending = sceneName;
			return pendingOp = new AsyncOperation();
		}

		internal static void EndOfFrame()
		{
			if (pending == null) return;
			if (!pendingOp.allowSceneActivation)
			{
				pendingOp.progress = 0.9f;
				return;
			}
			string name = pending;
			AsyncOperation op = pendingOp;
			pending = null;
			foreach (GameObject go in UnityHost.roots.ToArray())
				if (!go.keep) UnityHost.DestroyNow(go);
			Build(name);
			op.progress = 1f;
			op.isDone = true;
		}

		internal static void Build(string name)
		{
			// The name becomes active even when no scene is built; Unity keeps the current scene
			// when the name is not in the build.
			active = name;
			if (UnityHost.SceneBuilder == null || !UnityHost.SceneBuilder(name))
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
		}
	}
}

// Stand-in for Unity's Application: platform answers, OpenURL (printed), Quit, persistentDataPath.
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage
	{
		Arabic = 1, Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
		Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41
	}

	public sealed class Application
	{
		/// <summary>
		/// Fixed in this stub, while Unity reports the device's language; internetReachability
		/// below is likewise fixed, not read from the network.
		/// </summary>
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isPlaying => !UnityHost.EditMode;
		public static bool isLoadingLevel => SceneManagement.SceneManager.pending != null;
		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(System.Environment.GetEnvironmentVariable("PLAYER_DATA") ?? ".player-data").FullName; }
		}

		/// <summary>
		/// Only logs the URL, while Unity opens it with the browser or the app that handles it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

		public static void Quit()
		{
			foreach (Component c in UnityHost.live.Where(c => c.gameObject.Live).ToList()) Lifecycle.Call(c, "OnApplicationQuit");
			PlayerPrefs.Save();
			UnityHost.QuitRequested = true;
		}
	}
}

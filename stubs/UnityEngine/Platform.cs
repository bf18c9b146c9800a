// Stand-in for Unity's Screen, SleepTimeout, Handheld (movies are recorded, not shown) and TextAnchor.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed portrait size here; Unity reports the real screen or window size in pixels.
		/// </summary>
		public static int width => 1080;
		public static int height => 1920;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		public static readonly List<string> moviesPlayed = new List<string>();
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			moviesPlayed.Add(path);
			Debug.Log("Movie: " + path);
			return true;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	// engine statics of this stand-in's leaf types, cleared by UnityHost.Reset
	public static class EngineLeaf
	{
		public static void Reset()
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Handheld.moviesPlayed.Clear();
			AudioListener.volume = 1f;
			GUI.pendingClick = null;
			GUI.BeginFrame();
		}
	}
}

// Stand-in for Unity's Time: fixed 1/60 s frames advanced by UnityHost.Frame, no waiting.
namespace UnityEngine
{
	public sealed class Time
	{
		internal const float Frame = 1f / 60f;
		internal static double now, real;
		public static float time => (float)now;
		public static float deltaTime => Frame * timeScale;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup => (float)real;
		public static int frameCount { get; internal set; }

		internal static void Advance()
		{
			frameCount++;
			now += deltaTime;
			real += Frame;
		}
	}
}

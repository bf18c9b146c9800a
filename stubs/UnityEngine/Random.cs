// Stand-in for Unity's Random: a seedable System.Random.
namespace UnityEngine
{
	public sealed class Random
	{
		internal static System.Random rng = new System.Random();
		public static void InitState(int seed) => rng = new System.Random(seed);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		/// <summary>
		/// Never returns max, which Unity's float Range can return.
		/// </summary>
		public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
		public static float value => (float)rng.NextDouble();
	}
}

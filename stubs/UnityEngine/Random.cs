// Stands in for the Unity engine: UnityEngine.Random on a System.Random that the host can seed.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random rng = new System.Random();

		internal static void seed(int s) { rng = new System.Random(s); }

		// Max inclusive, as Unity's float overload.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)(rng.Next(0x1000001) / (double)0x1000000);
		}

		// Max exclusive, as Unity's int overload.
		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}
	}
}

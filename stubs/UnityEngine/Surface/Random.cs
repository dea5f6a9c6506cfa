// Stands in for Unity's API: UnityEngine.Random, backed by System.Random.
namespace UnityEngine
{
	/// <summary>Random numbers. Range(int, int) excludes max; Range(float, float) and value include both ends.</summary>
	public static class Random
	{
		static System.Random s_Random = new System.Random();
		static int s_Seed;

		/// <summary>Setting the seed restarts the sequence, so a seed gives repeatable numbers.</summary>
		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Random = new System.Random(value); }
		}

		/// <summary>0..1, both included.</summary>
		public static float value { get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>min..max-1; min when max == min; max+1..min when max &lt; min.</summary>
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? s_Random.Next(min, max) : s_Random.Next(max + 1, min + 1);
		}
	}
}

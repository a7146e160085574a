// Stand-in for UnityEngine's Random: a deterministic System.Random behind Unity's static API (host resets with InitState(0)).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);
        static readonly object gate = new object();

        public static void InitState(int seed) { lock (gate) rng = new System.Random(seed); }

        // 0..1, both ends included.
        public static float value { get { lock (gate) return rng.Next(0x1000001) / (float)0x1000000; } }
        public static float Range(float min, float max) => min + (max - min) * value;
        // min included, max excluded; min returned when they are equal; swapped when min > max.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min > max) (min, max) = (max, min);
            lock (gate) return (int)(min + rng.NextInt64((long)max - min));
        }

        // Uniform over rotations (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                float u1 = value, u2 = value * 2f * Mathf.PI, u3 = value * 2f * Mathf.PI;
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
    }
}

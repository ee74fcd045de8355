// Stand-in for UnityEngine.Random (static, backed by System.Random), written from the scripts' calls.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        static readonly object gate = new object();

        /// <summary>
        /// Draws come from System.Random under a lock, so a seed gives other numbers than Unity
        /// gives for it, and any thread may call, where Unity allows only the main thread.
        /// </summary>
        public static void InitState(int seed) { lock (gate) rng = new System.Random(seed); }
        static double Next() { lock (gate) return rng.NextDouble(); }

        // Max exclusive; with max < min the range is (max, min].
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            lock (gate) return min < max ? rng.Next(min, max) : rng.Next(max + 1, min + 1);
        }
        // Both ends inclusive.
        public static float Range(float min, float max) => min + (max - min) * value;
        public static float value => (float)Next();

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = 2f * (float)Next() - 1f, phi = 2f * Mathf.PI * (float)Next(), r = Mathf.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * Mathf.Cos(phi), r * Mathf.Sin(phi), z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Cbrt(Next());
        public static Vector2 insideUnitCircle
        {
            get { float phi = 2f * Mathf.PI * (float)Next(), r = Mathf.Sqrt((float)Next()); return new Vector2(r * Mathf.Cos(phi), r * Mathf.Sin(phi)); }
        }
        public static Quaternion rotation
        {
            get
            {
                double u1 = Next(), u2 = 2 * Math.PI * Next(), u3 = 2 * Math.PI * Next(), a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
        public static Quaternion rotationUniform => rotation;
    }
}

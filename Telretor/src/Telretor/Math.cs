namespace Telretor
{
    /// <summary>
    /// Random helpers. Inside namespace Telretor this type hides System.Math, so it also carries
    /// the Max overloads the callers use.
    /// </summary>
    public static class Math
    {
        // Random --------------------------------------------------------------

        /// <summary>
        /// 1 with the given chance in percent, else 0: Chance(50) is 1 half of the time.
        /// </summary>
        public static int Chance(int percent)
        {
            return UnityEngine.Random.Range(0, 100) < percent ? 1 : 0;
        }

        /// <summary>
        /// From min to max, both included.
        /// </summary>
        public static float Random(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        // Arithmetic ----------------------------------------------------------

        public static float Max(float a, float b)
        {
            return System.Math.Max(a, b);
        }

        public static int Max(int a, int b)
        {
            return System.Math.Max(a, b);
        }
    }
}

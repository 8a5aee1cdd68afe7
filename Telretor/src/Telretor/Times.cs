using System;

namespace Telretor
{
    /// <summary>
    /// A wall clock in whole seconds (Unix time), so values saved in preferences stay comparable
    /// across launches.
    /// </summary>
    public class Times
    {
        // Queries -------------------------------------------------------------

        static public int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// Whole minutes left until time; 0 once it has passed.
        /// </summary>
        static public int MinutesLeft(int time)
        {
            return Left(time) / 60;
        }

        /// <summary>
        /// Seconds left until time beyond the whole minutes, 0 to 59.
        /// </summary>
        static public int SecondsLeft(int time)
        {
            return Left(time) % 60;
        }

        static private int Left(int time)
        {
            return System.Math.Max(0, time - Now());
        }
    }
}

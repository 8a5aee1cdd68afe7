// Stands in for Firebase Analytics (Firebase.Analytics). A plain stand-in: each logged event is
// recorded in the static list `events` ("name", or "name parameter=value"), nothing is sent.
using System.Collections.Generic;
using System.Globalization;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static readonly List<string> events = new List<string>();

        public static void LogEvent(string name)
        {
            Record(name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Record(name + " " + parameterName + "=" + parameterValue);
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Record(name + " " + parameterName + "=" + parameterValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            Record(name + " " + parameterName + "=" + parameterValue.ToString(CultureInfo.InvariantCulture));
        }

        private static void Record(string entry)
        {
            lock (events)
            {
                events.Add(entry);
            }
        }
    }
}

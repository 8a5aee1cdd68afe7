// Stands in for Firebase Analytics (Firebase.Analytics). A plain stand-in: logged events are
// neither recorded nor sent.

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
        }
    }
}

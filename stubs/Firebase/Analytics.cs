// Stand-in for Firebase Analytics (Firebase.Analytics): plain. Each event is written to the log.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => Debug.Log("FirebaseAnalytics.LogEvent " + name);

        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            Debug.Log("FirebaseAnalytics.LogEvent " + name + " " + parameterName + "=" + parameterValue);
    }
}

// Stand-in for Firebase Analytics (Firebase.Analytics): plain. Each event is written to the log
// and kept in Logged, which a test can read; cleared on Engine.Resetting.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public sealed class LoggedEvent
    {
        public string Name, ParameterName, ParameterValue;
    }

    public static class FirebaseAnalytics
    {
        static readonly List<LoggedEvent> logged = new List<LoggedEvent>();
        public static IReadOnlyList<LoggedEvent> Logged => logged;

        static FirebaseAnalytics() { Engine.Resetting += logged.Clear; }

        public static void LogEvent(string name) => Log(new LoggedEvent { Name = name });

        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            Log(new LoggedEvent { Name = name, ParameterName = parameterName, ParameterValue = parameterValue });

        static void Log(LoggedEvent e)
        {
            logged.Add(e);
            Debug.Log("FirebaseAnalytics.LogEvent " + e.Name + (e.ParameterName == null ? "" : " " + e.ParameterName + "=" + e.ParameterValue));
        }
    }
}

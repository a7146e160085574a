// Stand-in for UnityEngine.Debug: messages go to StandIn.Log (echoed to the console when StandIn.Echo).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Add(string s)
        {
            StandIn.Log.Add(s);
            if (StandIn.Echo) Console.WriteLine(s);
        }
        static string Str(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Add(Str(message));
        public static void Log(object message, Object context) => Add(Str(message));
        public static void LogFormat(string format, params object[] args) => Add(string.Format(format, args));
        /// <summary>
        /// The level survives only as a text prefix in StandIn.Log; Unity keeps it as a separate
        /// log type.
        /// </summary>
        public static void LogWarning(object message) => Add("Warning: " + Str(message));
        public static void LogError(object message) => Add("Error: " + Str(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Add("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }
}

namespace UnityEngine.Assertions
{
    // EnemyDrop.cs has `using UnityEngine.Assertions;` and calls nothing in it.
    public static class Assert { }
}

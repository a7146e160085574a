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
        public static void LogWarning(object message) => Add("Warning: " + Str(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Add("Error: " + Str(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Add("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void Break() { }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) Debug.LogError("Assertion failed. " + message); }
        public static void IsFalse(bool condition, string message = null) => IsTrue(!condition, message);
        public static void IsNotNull(object value, string message = null) => IsTrue(value is Object o ? o != null : value != null, message);
        public static void AreEqual<T>(T expected, T actual, string message = null) => IsTrue(Equals(expected, actual), message);
    }
}

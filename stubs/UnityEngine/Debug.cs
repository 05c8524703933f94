// Stand-in for the Unity engine's Debug: log lines go to a settable writer (standard error by
// default) and to the logMessage event, where the player and tests can watch them.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static TextWriter writer = Console.Error;

        public static event Action<LogType, string> logMessage;

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (writer != null)
            {
                writer.WriteLine(type == LogType.Log ? text : type + ": " + text);
            }
            Action<LogType, string> handler = logMessage;
            if (handler != null)
            {
                handler(type, text);
            }
        }
    }
}

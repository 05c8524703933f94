// Stand-in for the Unity engine's Debug: log lines go to standard error and to the logMessage
// event, where tests can watch them.
using System;

namespace UnityEngine
{
    public static class Debug
    {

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
            Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Action<LogType, string> handler = logMessage;
            if (handler != null)
            {
                handler(type, text);
            }
        }
    }
}

// Stand-in for Unity's Debug: log lines go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Log("Warning: " + string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
        }

        /// <summary>An exception the game threw; the frame loop counts them, as the player reports a throwing game.</summary>
        public static void LogException(Exception exception)
        {
            EngineLoop.ExceptionCount++;
            Log("Exception: " + exception);
        }
    }
}

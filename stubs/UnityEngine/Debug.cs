// Stand-in for UnityEngine.Debug: the log goes to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}

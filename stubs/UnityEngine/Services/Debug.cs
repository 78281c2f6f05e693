// Stand-in for UnityEngine.Debug: Log, LogWarning and LogError write one line each to standard output
// (line breaks in the message become spaces); the Draw calls and Break do nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object writeLock = new object();

        public static void Log(object message)
        {
            Write("", message);
        }

        /// <summary>
        /// The context object is ignored in this stub. In Unity it only links the console entry to
        /// that object in the editor.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
        }

        public static void Break()
        {
        }

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            text = text.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            lock (writeLock)
            {
                Console.Out.WriteLine(prefix + text);
            }
        }
    }
}

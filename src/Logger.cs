/*
 * Wraps Unity's console logging so each message carries the caller's file name, line and member,
 * which the compiler fills in through the caller-info attributes. The level-aware Log filters
 * against the bit mask in GameConfig.LogLevel, LogWarning is muted only when that mask is NONE,
 * and LogError and LogException never filter.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.IO;

namespace Fenratro
{
    public static class Logger
    {
        /// <summary>
        /// Each value is one bit, so the configured mask can combine several, e.g. WARNING | ERROR
        /// = 48.
        /// </summary>
        public enum LogLevel
        {
            NONE        = 0,
            MESSAGE     = 1,
            INFORMATION = 1 << 1,
            NOTICE      = 1 << 2,
            DEBUG       = 1 << 3,
            WARNING     = 1 << 4,
            ERROR       = 1 << 5,
        }

        public static void Log(object message, LogLevel level = LogLevel.MESSAGE, string color = "white", [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Passes only if every bit of level is in the mask: with mask 48, DEBUG (8) gives 48 &
            // 8 = 0 and is dropped, while level NONE has no bits and always passes.
            if ((GameConfig.LogLevel & level) != level) return;
            var result = string.Format(" [{0}] [{1}] [{2}] {3}",
                               Path.GetFileName(sourceFilePath),
                               sourceLineNumber,
                               memberName, message);

            // Unity rich-text tags show the level name in yellow and the tagged text in the
            // caller's color.
            UnityEngine.Debug.Log(String.Format("<color=yellow>[{0}]</color><color={1}>{2}</color>", level.ToString(), color, result));
        }

        /// <summary>
        /// One buffer shared by every call of the params overload, cleared at the start of each.
        /// </summary>
        static StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Puts each argument on its own line in a single console entry, with no level filter or
        /// caller tag.
        /// </summary>
        public static void Log(params object[] message)
        {
            sb.Clear();
            for (int i = 0; i < message.Length; i++)
            {
                sb.AppendLine(message[i].ToString()); ;
            }
            UnityEngine.Debug.Log(sb.ToString());
        }

        public static void LogError(object message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            var result = string.Format(" [{0}] [{1}] [{2}] {3}",
                               Path.GetFileName(sourceFilePath),
                               sourceLineNumber,
                               memberName, message);

            UnityEngine.Debug.LogError(result);
        }

        public static void LogException(Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }

        public static void LogWarning(object message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (GameConfig.LogLevel == LogLevel.NONE) return;
            var result = string.Format(" [{0}] [{1}] [{2}] {3}",
                               Path.GetFileName(sourceFilePath),
                               sourceLineNumber,
                               memberName, message);

            UnityEngine.Debug.LogWarning(result);
        }
    }
}

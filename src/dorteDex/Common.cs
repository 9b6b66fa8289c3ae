/*
 * Static logging and assert helpers that compile away. Because of the Conditional attribute, calls
 * are dropped entirely unless DEBUG (for logs and warnings) or ASSERT (for asserts) is defined.
 * The Log and LogWarning bodies are empty even in builds where those calls are kept. Warning logs
 * through Unity only when its condition is false.
 */
using UnityEngine;
using System.Diagnostics;

namespace dorteDex {
    public class Common {
        [Conditional("DEBUG")]
        public static void Log (object message) {
        }

        [Conditional("DEBUG")]
        public static void Log (string format, params object[] args) {
        }

        [Conditional("DEBUG")]
        public static void LogWarning (object message, Object context) {
        }

        [Conditional("DEBUG")]
        public static void LogWarning (Object context, string format, params object[] args) {
        }

        [Conditional("DEBUG")]
        public static void Warning (bool condition, object message) {
            if (!condition) {
                UnityEngine.Debug.LogWarning (message);
            }
        }

        [Conditional("DEBUG")]
        public static void Warning (bool condition, object message, Object context) {
            if (!condition) {
                UnityEngine.Debug.LogWarning (message, context);
            }
        }

        [Conditional("DEBUG")]
        public static void Warning (bool condition, Object context, string format, params object[] args) {
            if (!condition) {
                UnityEngine.Debug.LogWarning (string.Format (format, args), context);
            }
        }

        /// <summary>
        /// With ASSERT defined, a false condition throws UnityException. Without it, the call and
        /// its argument expressions are not compiled in at all.
        /// </summary>
        [System.Diagnostics.Conditional ("ASSERT")]
        public static void Assert (bool condition) {
            if (!condition) {
                throw new UnityException ();
            }
        }

        [System.Diagnostics.Conditional ("ASSERT")]
        public static void Assert (bool condition, string message) {
            if (!condition) {
                throw new UnityException (message);
            }
        }

        [System.Diagnostics.Conditional ("ASSERT")]
        public static void Assert(bool condition, string format, params object[] args)
        {
            if (!condition)
            {
                throw new UnityException (string.Format (format, args));
            }
        }
    }
}

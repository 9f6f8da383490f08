using System;
using System.Diagnostics;

namespace SolmeZa
{
    /// <summary>
    /// Assertions and the event log. A failed assertion is written to the log with the stack of
    /// its caller and the program goes on; nothing here throws, as it is called from static
    /// constructors, worker threads and catch blocks.
    /// </summary>
    public static class DebugAssertError
    {
        public static void Assert(bool condition)
        {
            if (!condition)
                Failed(EventE.AssertError, IssueLevelE.Error, "Assert failed");
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition)
                Failed(EventE.AssertError, IssueLevelE.Error, message);
        }

        /// <summary>
        /// Marks a place the program should never reach.
        /// </summary>
        public static void Assert0()
        {
            Failed(EventE.AssertError, IssueLevelE.Error, "Assert0");
        }

        public static void Assert0(string message)
        {
            Failed(EventE.AssertError, IssueLevelE.Error, message);
        }

        public static void Assert0EventMessage(EventE eventE, IssueLevelE level, string message)
        {
            Failed(eventE, level, message);
        }

        public static void AssertAndLog(bool condition, string message)
        {
            if (!condition)
                Failed(EventE.AssertError, IssueLevelE.Error, message);
        }

        /// <summary>
        /// Logs an exception that was caught, with its own stack.
        /// </summary>
        public static void AssertException(IssueLevelE level, Exception exception)
        {
            LogEvent(EventE.Exception, level, exception.ToString());
        }

        public static void LogEvent(EventE eventE, IssueLevelE level, string message)
        {
            try
            {
                DebugLogging.DebugWriteLine(eventE, level, message);
            }
            catch (Exception)
            {
                // A log that can't be written (disk full, folder gone) must not stop the caller.
            }
        }

        public static void LogEvent(EventE eventE, string message)
        {
            LogEvent(eventE, IssueLevelE.Log, message);
        }

        private static void Failed(EventE eventE, IssueLevelE level, string message)
        {
            // Skips this frame and the public method that called it.
            LogEvent(eventE, level, message + Environment.NewLine + new StackTrace(2, true));
        }
    }
}

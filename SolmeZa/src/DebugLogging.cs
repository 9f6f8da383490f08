using System;
using System.IO;

namespace SolmeZa
{
    /// <summary>
    /// The application's log file. Nothing is written until EnableLogging names the folder; after
    /// CleanUp lines are dropped again until the next EnableLogging. Every call may come from any
    /// thread: one lock guards the file.
    /// </summary>
    public static class DebugLogging
    {
        private const string LogFileName = "DebugLog.txt";

        private static readonly object mLock = new object();
        private static StreamWriter mWriter;

        /// <summary>
        /// Opens (appending) DebugLog.txt in the folder, creating the folder first. A second call
        /// while the log is open keeps the file that is open.
        /// </summary>
        public static void EnableLogging(string folder)
        {
            lock (mLock)
            {
                if (mWriter != null)
                    return;
                Directory.CreateDirectory(folder);
                mWriter = new StreamWriter(Path.Combine(folder, LogFileName), true);
                mWriter.AutoFlush = true;
            }
        }

        /// <summary>
        /// Writes one line; with arguments the text is a string.Format format, without it is
        /// written as it stands.
        /// </summary>
        public static void DebugWriteLine(IssueLevelE level, string format, params object[] args)
        {
            Write(level + ": " + (args == null || args.Length == 0 ? format : string.Format(format, args)));
        }

        public static void DebugWriteLine(EventE eventE, IssueLevelE level, string message)
        {
            Write(eventE + " " + level + ": " + message);
        }

        /// <summary>
        /// Flushes and closes the file (at exit and before the crash dialog).
        /// </summary>
        public static void CleanUp()
        {
            lock (mLock)
            {
                if (mWriter != null)
                {
                    mWriter.Dispose();
                    mWriter = null;
                }
            }
        }

        private static void Write(string line)
        {
            lock (mLock)
            {
                if (mWriter != null)
                    mWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + line);
            }
        }
    }
}

/*
 * Defines a small logging contract with two implementations. Log appends time-stamped lines to a
 * file in the temporary folder and drops any write failure. NullLogger accepts calls and does
 * nothing.
 */
using System;
using System.IO;

namespace AutoUpdate.Service
{
    public interface ILogger
    {
        void Write(string message);
        void Close();
    }

    /// <summary>
    /// Appends time-stamped lines to AutoUpdate.log in the temporary folder.
    /// </summary>
    public class Log : ILogger
    {
        /// <summary>
        /// Opened on the first Write and reopened by the next Write after Close.
        /// </summary>
        private StreamWriter writer;

        public string FilePath { get; } = Path.Combine(Path.GetTempPath(), "AutoUpdate.log");

        public void Write(string message)
        {
            // Any exception, such as the file being locked, is dropped so that logging never stops
            // the caller.
            try
            {
                if (writer == null)
                {
                    // Opened with append set to true, so earlier runs are kept. AutoFlush puts
                    // each line on disk even when Close is never called.
                    writer = new StreamWriter(FilePath, true) { AutoFlush = true };
                }
                writer.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " " + message);
            }
            catch (Exception)
            {
            }
        }

        public void Close()
        {
            writer?.Dispose();
            // Setting the writer to null lets a later Write open the file again.
            writer = null;
        }
    }

    /// <summary>
    /// A logger that writes nothing.
    /// </summary>
    public class NullLogger : ILogger
    {
        public void Write(string message)
        {
        }

        public void Close()
        {
        }
    }
}

/*
 * Writes each message, stamped with the local time to the second, to the console and appends it to
 * a fixed log file, which AppendAllText creates if it is missing. Any I/O error reaches the
 * caller.
 */
using System;
using System.IO;

namespace Quaneno.QWriter.Core
{
    public static class SimpleLogger
    {
        private static readonly string logFilePath = @"D:\writer_usb_test_log.txt";

        public static void Log(string message)
        {
            string timestamped = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}";
            Console.WriteLine(timestamped);
            File.AppendAllText(logFilePath, timestamped + Environment.NewLine);
        }
    }
}

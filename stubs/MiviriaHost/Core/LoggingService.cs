// Stand-in for the IDE host (not in this project): its logging service, writing to the trace
// listeners.
using System.Diagnostics;

namespace Miviria.Core
{
    public static class LoggingService
    {
        public static void Debug(object message)
        {
            Trace.WriteLine(message, "Debug");
        }

        public static void Info(object message)
        {
            Trace.WriteLine(message, "Info");
        }

        public static void InfoFormatted(string format, params object[] args)
        {
            Info(string.Format(format, args));
        }

        internal static void Error(object message)
        {
            Trace.WriteLine(message, "Error");
        }
    }
}

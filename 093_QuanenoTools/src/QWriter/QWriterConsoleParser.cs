/*
 * Sorts the writer tool's output lines into error messages and progress percentages and hands each
 * to the handler; any other line returns false.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace Quaneno.Tools.QWriter
{
    internal sealed class QWriterConsoleParser : IConsoleMessageParser
    {
        private readonly IQWriterConsoleMessageHandler _handler;

        public QWriterConsoleParser(IQWriterConsoleMessageHandler handler)
        {
            _handler = handler;
        }

        private readonly Regex _msgRegex = new Regex("error: (.+)", RegexOptions.IgnoreCase);
        private readonly Regex _progressRegex = new Regex("progress ([0-9]+)%");

        public bool Parse(string text)
        {
            Match match;
            // Tested first, so a line holding both "error: " and a progress figure counts only as
            // a message.
            if ((match = _msgRegex.Match(text)).Success)
            {
                var msg = new QWriterReturnMessage(match.Groups[1].Value);
                _handler.Message(msg);
                return true;
            }
            if ((match = _progressRegex.Match(text)).Success)
            {
                // The digits are parsed as en-US, so "progress 42%" gives 42. A figure too large
                // for int makes int.Parse throw OverflowException, which leaves Parse uncaught.
                var progress = new QWriterConsoleProgress(int.Parse(match.Groups[1].Value, new CultureInfo("en-US")), null);
                _handler.Progress(progress);

                return true;
            }
            return false;
        }

    }
}

/*
 * Reads the I/O tool's "File ..." line into a QuickIOConsoleReturnFile for the handler. Parse
 * tries base64 JSON, then plain JSON, then raw text, and stops at the first pattern that matches.
 * A JSON line that fails to deserialize is reported as false instead of being retried as raw text.
 */
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.QuickIO
{
    sealed class QuickIOConsoleParser : IConsoleMessageParser
    {
        private readonly IQuickIOConsoleReturnFileHandler _handler;

        public QuickIOConsoleParser(IQuickIOConsoleReturnFileHandler handler)
        {
            _handler = handler;
        }

        private readonly Regex _fileRegex = new Regex("File (.+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Must be tried before _jsonRegex, which also matches lines carrying FilePathBase64
        /// because FilePath is its prefix. The order of these fields does not matter; Parse fixes
        /// the order.
        /// </summary>
        private readonly Regex _base64JsonRegex = new Regex(@"File (\{.+FilePathBase64.+\})", RegexOptions.IgnoreCase);
        private readonly Regex _jsonRegex = new Regex(@"File (\{.+FilePath.+\})", RegexOptions.IgnoreCase);

        public bool Parse(string text)
        {
            Match match;
            if ((match = _base64JsonRegex.Match(text)).Success)
            {
                return ParseJsonBase64(match.Groups[1].Value);
            }
            if ((match = _jsonRegex.Match(text)).Success)
            {
                return ParseJson(match.Groups[1].Value);
            }
            if ((match = _fileRegex.Match(text)).Success)
            {
                // The raw form takes the rest of the line as the path, e.g. "file D:\x.csv" gives
                // "D:\x.csv", since matching ignores case.
                string file = match.Groups[1].Value;
                var returnFile = new QuickIOConsoleReturnFile(file);
                _handler.ReturnFile(returnFile);
                return true;
            }
            return false;
        }

        private bool ParseJson(string text)
        {
            var serializer = new JavaScriptSerializer();
            try
            {
                var returnFile = new QuickIOConsoleReturnFile(serializer.Deserialize<QuickIOReturnFileData>(text));
                _handler.ReturnFile(returnFile);
                return true;
            }
            catch
            {
                return false;
            }

        }

        private bool ParseJsonBase64(string text)
        {
            var serializer = new JavaScriptSerializer();
            try
            {
                var returnFile = new QuickIOConsoleReturnFile(serializer.Deserialize<
                    QuickIOReturnFileBase64Data>(text).GetData());
                _handler.ReturnFile(returnFile);
                return true;
            }
            catch
            {
                // Bad base64, bad JSON and handler exceptions all end here as false.
                return false;
            }
        }
    }
}

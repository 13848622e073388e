/*
 * Recognizes a "File ..." console line, turns it into a QSoundConsoleReturnFile and passes it to
 * the handler. Parse tries three patterns from most to least specific: JSON with a base64 file
 * name, then plain JSON, then any text after "File ". The first pattern that matches decides the
 * result. A JSON line that fails to deserialize returns false; it is not retried as raw text.
 */
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.QSound
{
    sealed class QSoundConsoleParser : IConsoleMessageParser
    {
        private readonly IQSoundConsoleMessageHandler _handler;

        public QSoundConsoleParser(IQSoundConsoleMessageHandler handler)
        {
            _handler = handler;
        }

        /// <summary>
        /// This is checked before _jsonRegex because "FileName" is a prefix of "FileNameBase64", so
        /// the plain JSON pattern would also match a base64 line. None of the patterns is anchored,
        /// so "File" may appear anywhere in the line and in any case.
        /// </summary>
        private readonly Regex _base64JsonRegex = new Regex(@"File (\{.+FileNameBase64.+\})",
            RegexOptions.IgnoreCase);

        private readonly Regex _fileRegex = new Regex("File (.+)",
            RegexOptions.IgnoreCase);

        private readonly Regex _jsonRegex = new Regex(@"File (\{.+FileName.+\})",
            RegexOptions.IgnoreCase);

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
                // The rest of the line is taken verbatim as the name, e.g. "File C:\out.wav"
                // yields "C:\out.wav".
                string file = match.Groups[1].Value;
                var returnFile = new QSoundConsoleReturnFile(file);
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
                var returnFile = new QSoundConsoleReturnFile(serializer.Deserialize<QSoundReturnFileData>(text));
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
                // GetData decodes the base64 text as UTF-8. Malformed base64, bad JSON and
                // exceptions thrown by the handler all end in the catch below as false.
                var returnFile = new QSoundConsoleReturnFile(serializer.Deserialize<
                    QSoundReturnFileBase64Data>(text).GetData());
                _handler.ReturnFile(returnFile);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}

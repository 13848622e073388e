/*
 * Defines the ROM usage summary the speech tool prints and the parser that reads it. A result line
 * is "resultmessage " followed by JSON with UsedRomSizeInSample and MaxRomSizeInSample. The parser
 * deserializes that JSON into one of two data classes, both holding the same two integers, wraps
 * it in a QSpeechConsoleResultMessage and hands it to the handler. GetConsoleText writes the same
 * line format in the other direction.
 */
using System;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.QSpeech
{
    #region QSpeechConsoleResultMessageData

    /// <summary>
    /// Holds the same two counts as QSpeechConsoleResultMessageData with no encoding; GetData and
    /// GetBase64Data only copy both values between the two shapes.
    /// </summary>
    internal class QSpeechConsoleResultMessageBase64Data
    {
        public int UsedRomSizeInSample { get; set; }
        public int MaxRomSizeInSample { get; set; }

        public QSpeechConsoleResultMessageData GetData()
        {
            return new QSpeechConsoleResultMessageData()
            {
                UsedRomSizeInSample = UsedRomSizeInSample,
                MaxRomSizeInSample = MaxRomSizeInSample
            };
        }
    }

    internal class QSpeechConsoleResultMessageData
    {
        public int UsedRomSizeInSample { get; set; }
        public int MaxRomSizeInSample { get; set; }

        public QSpeechConsoleResultMessageBase64Data GetBase64Data()
        {
            return new QSpeechConsoleResultMessageBase64Data()
            {
                UsedRomSizeInSample = UsedRomSizeInSample,
                MaxRomSizeInSample = MaxRomSizeInSample
            };
        }
    }

    #endregion

    public class QSpeechConsoleResultMessage : EventArgs, IConsoleMessage
    {
        private readonly QSpeechConsoleResultMessageData _data;

        public QSpeechConsoleResultMessage(int usedRomSizeInSample, int maxRomSizeInSample)
        {
            _data = new QSpeechConsoleResultMessageData
            {
                UsedRomSizeInSample = usedRomSizeInSample,
                MaxRomSizeInSample = maxRomSizeInSample
            };
        }

        internal QSpeechConsoleResultMessage(QSpeechConsoleResultMessageData data)
        {
            _data = data;
        }

        public int UsedRomSizeInSample => _data.UsedRomSizeInSample;
        public int MaxRomSizeInSample => _data.MaxRomSizeInSample;

        public string GetConsoleText()
        {
            var serializer = new JavaScriptSerializer();
            var jsondata = serializer.Serialize(_data.GetBase64Data());
            // For 100 used of 200 samples this gives resultmessage
            // {"UsedRomSizeInSample":100,"MaxRomSizeInSample":200}.
            return "resultmessage " + jsondata;
        }

        public override string ToString()
        {
            return GetConsoleText();
        }
    }

    class QSpeechConsoleResultMessageParser : AbstractConsoleMessageParser
    {
        private readonly IQSpeechConsoleResultMessageHandler _handler;

        public QSpeechConsoleResultMessageParser(IQSpeechConsoleResultMessageHandler handler)
        {
            _handler = handler;
        }

        /// <summary>
        /// Matches only lines that start with "resultmessage " (in any case) and whose braces
        /// contain MsgTextBase64. A line from GetConsoleText lacks that key, so it is read by the
        /// second pattern instead.
        /// </summary>
        private readonly System.Text.RegularExpressions.Regex _regex =
            new System.Text.RegularExpressions.Regex(
                @"^resultmessage (\{.+MsgTextBase64.+\})",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>
        /// Unlike the first pattern, this one is case-sensitive. It takes any remaining text, so a
        /// tail that is not JSON reaches the serializer and fails there.
        /// </summary>
        private readonly System.Text.RegularExpressions.Regex _noBase64regex =
            new System.Text.RegularExpressions.Regex(@"^resultmessage (.+)");

        protected override bool ParseImpl(string text)
        {
            System.Text.RegularExpressions.Match match = _regex.Match(text);
            if (match.Success)
            {
                text = match.Groups[1].Value;
                var serializer = new JavaScriptSerializer();
                try
                {
                    // Any count absent from the JSON keeps its default of 0.
                    var result = serializer.Deserialize<QSpeechConsoleResultMessageBase64Data>(text);
                    var msg = new QSpeechConsoleResultMessage(result.GetData());
                    _handler.ResultMessage(msg);
                }
                catch
                {
                    // The try also covers the handler call, so an exception thrown by the handler
                    // is swallowed and reported as false.
                    return false;
                }
                return true;
            }

            match = _noBase64regex.Match(text); // 後方互換性
            if (match.Success)
            {
                text = match.Groups[1].Value;
                var serializer = new JavaScriptSerializer();
                try
                {
                    var result = serializer.Deserialize<QSpeechConsoleResultMessageData>(text);
                    var msg = new QSpeechConsoleResultMessage(result);
                    _handler.ResultMessage(msg);
                }
                catch
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}

/*
 * Holds the ROM sample counts reported by the tone tool and reads them from its output. Lines take
 * the form "resultmessage {json}". QToneConsoleResultMessageParser deserializes the JSON into one
 * of two data shapes, both carrying UsedRomSizeInSample and MaxRomSizeInSample, wraps it in a
 * QToneConsoleResultMessage and passes it to the handler. GetConsoleText produces the same form
 * from a message.
 */
using System;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.QTone
{
    #region QToneConsoleResultMessageData

    /// <summary>
    /// Carries no encoded text; GetData and GetBase64Data just copy the two integers between the
    /// data shapes.
    /// </summary>
    internal class QToneConsoleResultMessageBase64Data
    {
        public int UsedRomSizeInSample { get; set; }
        public int MaxRomSizeInSample { get; set; }

        public QToneConsoleResultMessageData GetData()
        {
            return new QToneConsoleResultMessageData()
            {
                UsedRomSizeInSample = UsedRomSizeInSample,
                MaxRomSizeInSample = MaxRomSizeInSample
            };
        }
    }

    internal class QToneConsoleResultMessageData
    {
        public int UsedRomSizeInSample { get; set; }
        public int MaxRomSizeInSample { get; set; }

        public QToneConsoleResultMessageBase64Data GetBase64Data()
        {
            return new QToneConsoleResultMessageBase64Data()
            {
                UsedRomSizeInSample = UsedRomSizeInSample,
                MaxRomSizeInSample = MaxRomSizeInSample
            };
        }
    }

    #endregion

    public class QToneConsoleResultMessage : EventArgs, IConsoleMessage
    {
        private readonly QToneConsoleResultMessageData _data;

        public QToneConsoleResultMessage(int usedRomSizeInSample, int maxRomSizeInSample)
        {
            _data = new QToneConsoleResultMessageData
            {
                UsedRomSizeInSample = usedRomSizeInSample,
                MaxRomSizeInSample = maxRomSizeInSample
            };
        }

        internal QToneConsoleResultMessage(QToneConsoleResultMessageData data)
        {
            _data = data;
        }

        public int UsedRomSizeInSample => _data.UsedRomSizeInSample;
        public int MaxRomSizeInSample => _data.MaxRomSizeInSample;

        public string GetConsoleText()
        {
            var serializer = new JavaScriptSerializer();
            var jsondata = serializer.Serialize(_data.GetBase64Data());
            // For used 3000 and max 8192 the line is resultmessage
            // {"UsedRomSizeInSample":3000,"MaxRomSizeInSample":8192}.
            return "resultmessage " + jsondata;
        }

        public override string ToString()
        {
            return GetConsoleText();
        }
    }

    class QToneConsoleResultMessageParser : AbstractConsoleMessageParser
    {
        private readonly IQToneConsoleResultMessageHandler _handler;

        public QToneConsoleResultMessageParser(IQToneConsoleResultMessageHandler handler)
        {
            _handler = handler;
        }

        /// <summary>
        /// Anchored at the start and case-insensitive, and it needs MsgTextBase64 inside the
        /// braces. Output from GetConsoleText does not contain that key, so it is handled by
        /// _noBase64regex.
        /// </summary>
        private readonly System.Text.RegularExpressions.Regex _regex =
            new System.Text.RegularExpressions.Regex(
                @"^resultmessage (\{.+MsgTextBase64.+\})",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>
        /// Case-sensitive and accepting any tail, so text that is not JSON reaches the serializer
        /// and ends in the catch.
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
                    // Any count missing from the JSON is left at 0.
                    var result = serializer.Deserialize<QToneConsoleResultMessageBase64Data>(text);
                    var msg = new QToneConsoleResultMessage(result.GetData());
                    _handler.ResultMessage(msg);
                }
                catch
                {
                    // Handler exceptions are caught here too, so a failing subscriber turns into a
                    // false result.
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
                    var result = serializer.Deserialize<QToneConsoleResultMessageData>(text);
                    var msg = new QToneConsoleResultMessage(result);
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

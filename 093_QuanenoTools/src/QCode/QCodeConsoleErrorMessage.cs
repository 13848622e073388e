/*
 * Carries one compiler error (its text plus start and end line and column) and converts it to a
 * single console line. GetConsoleText writes err_message followed by JSON in which the text is
 * Base64 of its UTF-8 bytes. The parser in this file recognizes err_message lines in that Base64
 * form or as plain JSON and hands the result to the compiler message handler.
 */
using System;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.QCode
{
    public sealed class QCodeConsoleErrorMessage : EventArgs, IConsoleMessage
    {
        private QCodeConsoleErrorMessageData _data;

        public QCodeConsoleErrorMessage(string msg,
            int line_start, int col_start, int line_end, int col_end)
        {
            _data = new QCodeConsoleErrorMessageData();
            _data.MsgText = msg;
            _data.LineStart = line_start;
            _data.ColumnStart = col_start;
            _data.LineEnd = line_end;
            _data.ColumnEnd = col_end;
        }

        internal QCodeConsoleErrorMessage(QCodeConsoleErrorMessageData
            data)
        {
            _data = data;
        }

        public string MsgText { get { return _data.MsgText; } }

        public string GetConsoleText()
        {
            var serializer = new JavaScriptSerializer();
            return "err_message " + serializer.Serialize(_data.Encode());
           
        }
        public override string ToString()
        {
            return GetConsoleText();
        }
    }

    internal class QCodeConsoleErrorMessageParser : AbstractConsoleMessageParser
    {
        readonly IQCodeCompilerConsoleMessageHandler _handler;
        /// <summary>
        /// This pattern matches only when err_message starts the line, in any letter case, and a
        /// brace-enclosed body contains the MsgTextBase64 key.
        /// </summary>
        readonly Regex _regex = new Regex(@"^err_message (\{.+MsgTextBase64.+\})",
            RegexOptions.IgnoreCase);
        /// <summary>
        /// Case-sensitive fallback for any other err_message line. Its body must be JSON, or
        /// deserialization throws and the line is rejected.
        /// </summary>
        readonly Regex _noBase64regex = new Regex(@"^err_message (.+)");
        public QCodeConsoleErrorMessageParser(
            IQCodeCompilerConsoleMessageHandler handler)
        {
            _handler = handler;
        }

        protected override bool ParseImpl(string text)
        {
            var match = _regex.Match(text);
            if (match.Success)
            {
                text = match.Groups[1].Value;
                var serializer = new JavaScriptSerializer();
                // Any exception in this block returns false, whether it comes from bad JSON,
                // invalid Base64 or the handler itself.
                try
                {
                    var qcodeConsoleMsgData = serializer.Deserialize<
                        QCodeConsoleMessagBase64Data>(text);
                    var msg = new QCodeConsoleMessage(qcodeConsoleMsgData.GetData());
                    _handler.Message(msg);
                }
                catch
                {
                    return false;
                }
                return true;
            }
            else
            {
                match = _noBase64regex.Match(text);
                if (match.Success)
                {
                    text = match.Groups[1].Value;
                    var serializer = new JavaScriptSerializer();
                    try
                    {
                        var qcodeConsoleMsgData = serializer.Deserialize<
                            QCodeConsoleMessageData>(text);
                        var msg = new QCodeConsoleMessage(qcodeConsoleMsgData);
                        _handler.Message(msg);
                    }
                    catch
                    {
                        return false;
                    }
                    return true;
                }
            }

            return false;
        }
    }
}

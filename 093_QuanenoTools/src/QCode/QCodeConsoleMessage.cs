/*
 * Represents a plain console message from the QCode compiler and its one-line text form.
 * GetConsoleText writes message followed by JSON holding the text as Base64 of its UTF-8 bytes.
 * The parser here reads that form back, or a plain JSON form carrying MsgText directly, and passes
 * the result to the handler's Message.
 */
using System;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.QCode
{
    /// <summary>
    /// QCode Compilerのコンソールに表示される文字列をBase64エンコードした文字列を引数に取る
    /// 文字列をデコードして、MsgTextプロパティに保持する。
    /// </summary>
    public sealed class QCodeConsoleMessage : EventArgs, IConsoleMessage
    {
        private readonly QCodeConsoleMessageData _data;

        public QCodeConsoleMessage(string msgText)
        {
            _data = new QCodeConsoleMessageData { MsgText = msgText };
        }

        internal QCodeConsoleMessage(QCodeConsoleMessageData data)
        {
            _data = data;
        }

        public string MsgText { get { return _data.MsgText; } }

        public string GetConsoleText()
        {
            var serializer = new JavaScriptSerializer();
            // Example: hi becomes message {"MsgTextBase64":"aGk="}. The first pattern of the
            // parser below accepts that line, so the text survives a round trip.
            return "message " + serializer.Serialize(_data.GetBase64Data());
        }

        public override string ToString()
        {
            return GetConsoleText();
        }
    }

    internal class QCodeConsoleMessageParser : AbstractConsoleMessageParser
    {
        IQCodeCompilerConsoleMessageHandler _handler;
        /// <summary>
        /// This pattern needs the line to start with message, in any case, and a brace-enclosed
        /// body naming MsgTextBase64. Lines starting with err_message or resultmessage do not start
        /// with message, so they never match here.
        /// </summary>
        readonly Regex _regex = new Regex(@"^message (\{.+MsgTextBase64.+\})",
            RegexOptions.IgnoreCase);
        /// <summary>
        /// Case-sensitive fallback: message {"MsgText":"hi"} is accepted. message hello matches the
        /// pattern but is not JSON, so deserialization throws and the method returns false.
        /// </summary>
        readonly Regex _noBase64regex = new Regex(@"^message (.+)");

        public QCodeConsoleMessageParser(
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
                try
                {
                    var qcodeConsoleMsgData = serializer.Deserialize<QCodeConsoleMessagBase64Data>(text);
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
                        var qcodeConsoleMsgData = serializer.Deserialize<QCodeConsoleMessageData>(text);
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

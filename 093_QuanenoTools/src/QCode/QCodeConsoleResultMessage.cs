using System;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.QCode
{
    public class QCodeConsoleResultMessage : EventArgs, IConsoleMessage
    {
        private readonly QCodeConsoleResultMessageData _data;

        public QCodeConsoleResultMessage(
            int programRomSizeInWord,
            int dataRomSizeInWord,
            int maxRomSizeInWord,
            int maxProgramRomSizeInWord)
        {
            // The arguments are stored in declaration order: program, data, maximum, maximum
            // program.
            _data = new QCodeConsoleResultMessageData
            {
                ProgramRomSizeInWord = programRomSizeInWord,
                DataRomSizeInWord = dataRomSizeInWord,
                MaxRomSizeInWord = maxRomSizeInWord,
                MaxProgramRomSizeInWord = maxProgramRomSizeInWord,
            };  
        }

        internal QCodeConsoleResultMessage(QCodeConsoleResultMessageData data)
        {
            _data = data;
        }

        public int ProgramRomSizeInWord { get { return _data.ProgramRomSizeInWord; } }
        public int DataRomSizeInWord { get { return _data.DataRomSizeInWord; } }
        public int MaxRomSizeInWord { get { return _data.MaxRomSizeInWord; } }
        public int MaxProgramRomSizeInWord { get { return _data.MaxProgramRomSizeInWord; } }

        public string GetConsoleText()
        {
            var serializer = new JavaScriptSerializer();
            // Nothing is Base64-encoded here: 100, 20, 4096, 2048 give resultmessage
            // {"ProgramRomSizeInWord":100,...}.
            return "resultmessage " + serializer.Serialize(_data.GetBase64Data());

        }
        public override string ToString()
        {
            return GetConsoleText();
        }
    }

    internal class QCodeConsoleResultMessageParser : AbstractConsoleMessageParser
    {
        IQCodeCompilerConsoleResultMessageHandler _handler;
        /// <summary>
        /// This pattern requires a MsgTextBase64 key. The JSON written by GetConsoleText has no
        /// such key, so those lines are read by the fallback pattern instead.
        /// </summary>
        readonly Regex _regex = new Regex(@"^resultmessage (\{.+MsgTextBase64.+\})",
            RegexOptions.IgnoreCase);
        /// <summary>
        /// Case-sensitive fallback for any resultmessage line. Keys missing from the JSON leave
        /// their sizes at 0, so resultmessage {} reports all zeros.
        /// </summary>
        readonly Regex _noBase64regex = new Regex(@"^resultmessage (.+)");

        public QCodeConsoleResultMessageParser(
            IQCodeCompilerConsoleResultMessageHandler handler)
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
                // Malformed JSON throws before the handler runs and returns false, so the
                // receiver's sizes stay as they were.
                try
                {
                    var qcodeConsoleMsgData = serializer.Deserialize<
                        QCodeConsoleResultMessageBase64Data>(text);
                    var msg = new QCodeConsoleResultMessage(qcodeConsoleMsgData.GetData());
                    _handler.Result(msg);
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
                            QCodeConsoleResultMessageData>(text);
                        var msg = new QCodeConsoleResultMessage(qcodeConsoleMsgData);
                        _handler.Result(msg);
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

/*
 * Launches the speech tool and turns its console output into events and ROM figures. The
 * constructor links a QCodeConsoleMessageParser, a NyasmConsoleProgressParser and the result
 * parser, all reporting to one nested MessageHandler. StdOut passes every non-null line to that
 * chain. The handler forwards messages and progress to the Message and ProgressChange events and
 * copies result counts into UsedRomSizeInSample and MaxRomSizeInSample. Standard error output is
 * discarded.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Quaneno.Core;
using Quaneno.Tools.Nyasm;
using Quaneno.Tools.QCode;

namespace Quaneno.Tools.QSpeech
{
    public class QSpeechInvokeParameter : AbstractInvokeParameter
    {
        private readonly string _path;
        private readonly AbstractConsoleMessageParser _consoleParser;

        /// <summary>
        /// Both switches default to true, so /hide and /nohtml are sent only after they are turned
        /// off.
        /// </summary>
        public bool ShowDialog { get; set; } = true;
        public bool GenerateHtml { get; set; } = true;

        public CultureInfo UiCulture { get; set; }

        public QSpeechInvokeParameter(string path, CultureInfo uiCulture = null)
        {
            _path = path;

            var msgHandler = new MessageHandler(this);
            _consoleParser =
                new QCodeConsoleMessageParser(msgHandler).Append(
                    new NyasmConsoleProgressParser(msgHandler)).Append(
                    new QSpeechConsoleResultMessageParser(msgHandler));
            // Without a culture argument en-US is used, giving /language=en-US.
            UiCulture = uiCulture ?? new CultureInfo("en-US");
        }

        /// <summary>
        /// Argument order is fixed: the quoted path, optional /hide, optional /nohtml, then the
        /// culture name. For example, ShowDialog false with culture ja-JP gives "C:\v.txt" /hide
        /// /language=ja-JP. The version argument is not consulted.
        /// </summary>
        internal override string GetCmdParam(ToolId id, ProductVersion version)
        {
            string hide = string.Empty;
            string noHtml = string.Empty;
            if (!ShowDialog)
            {
                hide = " /hide";
            }

            if (!GenerateHtml)
            {
                noHtml = " /nohtml";
            }
            var cmdTexts = new StringBuilder();
            cmdTexts.Append("\"" + _path + "\"");
            cmdTexts.Append(hide);
            cmdTexts.Append(noHtml);
            cmdTexts.Append(" /language=" + UiCulture.Name);
            return cmdTexts.ToString();
        }

        internal override void StdOut(Process proc, string lineText)
        {
            if (lineText == null)
            {
                return;
            }
            _consoleParser.Parse(lineText);
        }

        internal override void StdErr(Process proc, string lineText)
        {
        }

        internal override bool IsSupport(ToolId id)
        {
            return id == ToolId.QSpeech;
        }

        internal override void PreExecute(IToolInfo toolInfo)
        {
        }

        internal override void PostExecute(IToolInfo toolInfo)
        {

        }

        public event EventHandler<QCodeConsoleMessage> Message;

        private void OnMessage(QCodeConsoleMessage e)
        {
            Message?.Invoke(this, e);
        }

        public event EventHandler<NyasmConsoleProgress> ProgressChange;

        private void OnProgressChange(NyasmConsoleProgress e)
        {
            ProgressChange?.Invoke(this, e);
        }

        /// <summary>
        /// Both stay 0 until a result line is parsed, and each later result line overwrites them.
        /// </summary>
        public int UsedRomSizeInSample { get; private set; }
        public int MaxRomSizeInSample { get; private set; }

        private void OnResultMessage(QSpeechConsoleResultMessage resultMessage)
        {
            UsedRomSizeInSample = resultMessage.UsedRomSizeInSample;
            MaxRomSizeInSample = resultMessage.MaxRomSizeInSample;
        }

        sealed class MessageHandler : IQSpeechConsoleResultMessageHandler, IQCodeCompilerConsoleMessageHandler, IProgressHandler
        {
            private readonly QSpeechInvokeParameter _parameter;

            public MessageHandler(QSpeechInvokeParameter parameter)
            {
                _parameter = parameter;
            }

            public void Message(QCodeConsoleMessage message)
            {
                _parameter.OnMessage(message);
            }

            public void ProgressChange(int progress)
            {
                _parameter.OnProgressChange(new NyasmConsoleProgress(progress));
            }

            /// <summary>
            /// userState is dropped; the progress is reported the same way as by the
            /// single-argument overload.
            /// </summary>
            public void ProgressChange(int progress, object userState)
            {
                ProgressChange(progress);
            }

            public void ResultMessage(QSpeechConsoleResultMessage msg)
            {
                _parameter.OnResultMessage(msg);
            }
        }

    }
}

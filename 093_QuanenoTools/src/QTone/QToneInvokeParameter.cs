/*
 * Starts the tone tool and converts its standard output into events and stored ROM sizes. The
 * constructor chains a QCodeConsoleMessageParser, a NyasmConsoleProgressParser and the tone result
 * parser, all sharing one MessageHandler. That handler relays messages and progress to the Message
 * and ProgressChange events and writes result counts into UsedRomSizeInSample and
 * MaxRomSizeInSample. Standard error is ignored.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Quaneno.Core;
using Quaneno.Tools.Nyasm;
using Quaneno.Tools.QCode;

namespace Quaneno.Tools.QTone
{
    public class QToneInvokeParameter : AbstractInvokeParameter
    {
        private readonly string _path;
        private readonly AbstractConsoleMessageParser _consoleParser;

        /// <summary>
        /// Zero until the first result line arrives; each later result replaces both values.
        /// </summary>
        public int UsedRomSizeInSample { get; private set; }
        public int MaxRomSizeInSample { get; private set; }

        public QToneInvokeParameter(string path, CultureInfo uiCulture = null)
        {
            _path = path;

            var msgHandler = new MessageHandler(this);
            _consoleParser =
                new QCodeConsoleMessageParser(msgHandler).Append(
                    new NyasmConsoleProgressParser(msgHandler)).Append(
                    new QToneConsoleResultMessageParser(msgHandler));
            // A missing culture falls back to en-US.
            UiCulture = uiCulture ?? new CultureInfo("en-US");
        }

        public bool ShowDialog { get; set; } = true;

        public bool GenerateHtml { get; set; } = true;

        public CultureInfo UiCulture { get; set; }

        /// <summary>
        /// Options follow the quoted path in a fixed order: /hide, /nohtml, then /language. For
        /// example, GenerateHtml false with en-US gives "C:\t.txt" /nohtml /language=en-US. The
        /// tool version is not used.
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
            // Only null is skipped; empty lines still go to the parser chain.
            if (lineText == null)
            {
                return;
            }
            _consoleParser.Parse(lineText);
        }

        private void OnResultMessage(QToneConsoleResultMessage resultMessage)
        {

            UsedRomSizeInSample = resultMessage.UsedRomSizeInSample;
            MaxRomSizeInSample = resultMessage.MaxRomSizeInSample;
        }

        internal override void StdErr(Process proc, string lineText)
        {
        }

        internal override bool IsSupport(ToolId id)
        {
            return id == ToolId.QTone;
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

        sealed class MessageHandler : IProgressHandler, IQCodeCompilerConsoleMessageHandler,
            IQToneConsoleResultMessageHandler
        {
            private QToneInvokeParameter me;

            public MessageHandler(QToneInvokeParameter me)
            {
                this.me = me;
            }

            public void Message(QCodeConsoleMessage message)
            {
                me.OnMessage(message);
            }

            public void ProgressChange(int progress)
            {
                me.OnProgressChange(new NyasmConsoleProgress(progress));
            }

            /// <summary>
            /// Drops userState and reports the progress as a NyasmConsoleProgress, like the other
            /// overload.
            /// </summary>
            public void ProgressChange(int progress, object userState)
            {
                ProgressChange(progress);
            }

            public void ResultMessage(QToneConsoleResultMessage msg)
            {
                me.OnResultMessage(msg);
            }
        }
    }
}

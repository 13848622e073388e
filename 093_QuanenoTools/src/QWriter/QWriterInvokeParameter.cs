/*
 * Builds the writer tool's command line and reports its output through events. StdOut feeds
 * non-null lines to a QWriterConsoleParser, whose nested MessageHandler raises ErrorOrWarning for
 * error lines and ProgressChange for progress lines. Non-empty standard error lines are echoed to
 * this process's error stream.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.QWriter
{
    public sealed class QWriterInvokeParameter : AbstractInvokeParameter
    {
        private readonly string _binFilePath;
        private readonly IConsoleMessageParser _consoleParser;

        public QWriterInvokeParameter(string binFilePath, CultureInfo uiCulture = null)
        {
            _binFilePath = binFilePath;
            UiCulture = uiCulture ?? new CultureInfo("en-US");
            _consoleParser = new QWriterConsoleParser(new MessageHandler(this));
        }

        public bool ShowDialog { get; set; } = true;
        public string TargetDeviceName { get; set; } = string.Empty;
        /// <summary>
        /// OtpId.Unknown is the default, so /chip=Unknown is sent unless a chip is set.
        /// </summary>
        public OtpId TargetChip { get; set; } = OtpId.Unknown;
        public string ChipType { get; set; } = "fdb";

        public CultureInfo UiCulture { get; set; }

        public event EventHandler<QWriterReturnMessage> ErrorOrWarning;

        private void OnErrorOrWarning(QWriterReturnMessage e)
        {
            ErrorOrWarning?.Invoke(this, e);
        }

        public event EventHandler<QWriterConsoleProgress> ProgressChange;

        private void OnProgressChange(QWriterConsoleProgress e)
        {
            ProgressChange?.Invoke(this, e);
        }

        internal override string GetCmdParam(ToolId id, ProductVersion version)
        {
            var cmdTexts = new StringBuilder();
            cmdTexts.Append("\"" + _binFilePath + "\"");
            // Versions for which CompareTo(5, 50) is not positive get only the quoted file path.
            // With defaults, file x.bin and en-US, newer versions get "x.bin" /show /device=
            // /chip=Unknown /language=en-US /chiptype=fdb.
            if (version.CompareTo(5, 50) > 0)
            {
                if (ShowDialog)
                {
                    cmdTexts.Append(" /show");
                }
                // Written even when TargetDeviceName is empty, leaving a bare "/device=".
                cmdTexts.Append(" /device=" + TargetDeviceName);
                cmdTexts.Append(string.Format(" /chip={0}", TargetChip));
                cmdTexts.Append(" /language=" + UiCulture.Name);
                cmdTexts.Append(" /chiptype=" + ChipType);
            }
            return cmdTexts.ToString();
        }

        internal override void StdOut(Process proc, string lineText)
        {
            if (lineText == null)
            {
                return;
            }
            // Empty lines reach the parser and return false there, since neither pattern matches.
            _consoleParser.Parse(lineText);            
        }

        internal override void StdErr(Process proc, string lineText)
        {
            if (string.IsNullOrEmpty(lineText))
            {
                return;
            }
            Console.Error.WriteLine(lineText);
        }

        internal override bool IsSupport(ToolId id)
        {
            return id == ToolId.QWriter;
        }

        internal override void PreExecute(IToolInfo toolInfo)
        {
        }

        internal override void PostExecute(IToolInfo toolInfo)
        {
        }

        sealed class MessageHandler : IQWriterConsoleMessageHandler
        {
            private readonly QWriterInvokeParameter _parameter;

            public MessageHandler(QWriterInvokeParameter parameter)
            {
                _parameter = parameter;
            }

            public void Message(QWriterReturnMessage message)
            {
                _parameter.OnErrorOrWarning(message);
            }

            public void Progress(QWriterConsoleProgress progress)
            {
                _parameter.OnProgressChange(progress);
            }
        }
    }

}

/*
 * Describes how to launch the QSound tool and listens to its output. GetCmdParam builds the
 * arguments. StdOut feeds each non-empty line to a QSoundConsoleParser, whose nested
 * MessageHandler raises ReturnFile on this object. StdErr echoes non-empty lines to this process's
 * error stream.
 */
using System;
using System.Diagnostics;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.QSound
{
    public sealed class QSoundInvokeParameter : AbstractInvokeParameter
    {
        private readonly string _path;
        private readonly IConsoleMessageParser _consoleParser;

        public QSoundInvokeParameter(string path)
        {
            _path = path;
            // External starts as true, so /e is sent by default whenever the version allows it.
            External = true;
            _consoleParser = new QSoundConsoleParser(new MessageHandler(this));
        }

        public bool External { get; set; }

        public event EventHandler<QSoundConsoleReturnFile> ReturnFile;

        private void OnReturnFile(QSoundConsoleReturnFile e)
        {
            ReturnFile?.Invoke(this, e);
        }

        internal override string GetCmdParam(ToolId id, ProductVersion version)
        {
            var cmdTexts = new StringBuilder();
            cmdTexts.Append("\"" + _path + "\"");
            // /e is added only when External is set and version.CompareTo(1, 70) is positive. For
            // example, path C:\a.wav gives "C:\a.wav" /e, or just the quoted path otherwise.
            if (External && version.CompareTo(1, 70) > 0)
            {
                cmdTexts.Append(" /e");
            }
            return cmdTexts.ToString();
        }

        internal override void StdOut(Process proc, string lineText)
        {
            if (string.IsNullOrEmpty(lineText))
            {
                return;
            }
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
            return id == ToolId.QSound;
        }

        internal override void PreExecute(IToolInfo toolInfo)
        {
        }

        internal override void PostExecute(IToolInfo toolInfo)
        {
        }

        sealed class MessageHandler : IQSoundConsoleMessageHandler
        {
            private QSoundInvokeParameter me;

            public MessageHandler(QSoundInvokeParameter me)
            {
                this.me = me;
            }

            public void ReturnFile(QSoundConsoleReturnFile file)
            {

                // Null files are dropped, so ReturnFile subscribers never receive a null argument.
                if (file == null) return;

                me.OnReturnFile(file);
            }
        }
    }
}

/*
 * Builds the I/O tool's command line and raises ReturnFile for each file line the tool prints.
 * StdOut passes non-empty lines to a QuickIOConsoleParser, whose nested MessageHandler forwards
 * every parsed file to the event. Non-empty standard error lines are echoed to this process's
 * error stream.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.QuickIO
{
    public sealed class QuickIOInvokeParameter : AbstractInvokeParameter
    {
        private readonly IConsoleMessageParser _consoleParser;

        internal string FilePath { get; }
        internal CultureInfo UiCulture { get; }

        /// <summary>
        /// Both arguments are optional, so the tool can be started with no file.
        /// </summary>
        public QuickIOInvokeParameter(string filePath = "", CultureInfo uiCulture = null)
        {
            UiCulture = uiCulture ?? new CultureInfo("en-US");
            FilePath = filePath;

            _consoleParser = new QuickIOConsoleParser(new MessageHandler(this));
        }

        public event EventHandler<QuickIOConsoleReturnFile> ReturnFile;

        private void OnReturnFile(QuickIOConsoleReturnFile e)
        {
            ReturnFile?.Invoke(this, e);
        }

        internal override string GetCmdParam(ToolId id, ProductVersion version)
        {
            var cmdTexts = new StringBuilder();

            // The path is included only if it names a file that exists on disk when the command is
            // built; otherwise it is left out without notice.
            if (!string.IsNullOrEmpty(FilePath) && File.Exists(FilePath))
            {
                cmdTexts.Append("\"" + FilePath + "\"");
            }
            // The language option is added only where version.CompareTo(2, 72) is positive. With
            // no file and an older version the result is an empty string. With no file and a newer
            // version it starts with a space, e.g. " /language=en-US".
            if (version.CompareTo(2, 72) > 0)
            {
                cmdTexts.Append(" /language=" + UiCulture.Name);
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
            return id == ToolId.QuickIO;
        }

        internal override void PreExecute(IToolInfo toolInfo)
        {
        }

        internal override void PostExecute(IToolInfo toolInfo)
        {
        }

        sealed class MessageHandler : IQuickIOConsoleReturnFileHandler
        {
            QuickIOInvokeParameter me;

            public MessageHandler(QuickIOInvokeParameter me)
            {
                this.me = me;
            }

            public void ReturnFile(QuickIOConsoleReturnFile file)
            {

                me.OnReturnFile(file);
            }
        }
    }
}

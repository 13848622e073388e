/*
 * Launch parameters for building a project with the NYCIDE tool, and the collector of what the
 * build prints. GetCmdParam emits build switches only when version.CompareTo(4, 72) is not
 * negative, and returns null otherwise. Each standard-output line goes to a progress parser and
 * then an error parser. Both report through the nested MessageHandler, which raises ProgressChange
 * and Message on this object.
 */
using System;
using System.Diagnostics;
using System.Text;
using Quaneno.Core;
using Quaneno.Tools.Nyasm;

namespace Quaneno.Tools.VALNEBEX
{
    public class VALNEBEXCompilerInvokeParameter : AbstractInvokeParameter
    {
        private readonly AbstractConsoleMessageParser _consoleParser;

        protected string FilePath { get; }
        protected string NYCNX1Directory { get; }
        protected bool COC { get; }

        public event EventHandler<NyasmConsoleProgress> ProgressChange;
        public event EventHandler<VALNEBEXConsoleMessage> Message;

        /// <summary>
        /// maxCFileCount goes only to the progress parser; the path, toolchain directory and COC
        /// flag are fixed for the life of the object.
        /// </summary>
        public VALNEBEXCompilerInvokeParameter(string path, string nYCNX1Directory = null, bool coc = false, int maxCFileCount = 0)
        {
            FilePath = path;
            NYCNX1Directory = nYCNX1Directory;
            COC = coc;

            var handler = new MessageHandler(this);
            // The progress parser comes first in the chain and the error parser is appended after
            // it; both share one handler.
            _consoleParser =
                new VALNEBEXConsoleProgressParser(handler, maxCFileCount)
                .Append(new VALNEBEXConsoleErrorMessageParser(handler));
        }

        public override void SetupStartInfo(ProcessStartInfo startInfo)
        {
            base.SetupStartInfo(startInfo);
            startInfo.CreateNoWindow = true;
        }

        internal override string GetCmdParam(ToolId id, global::Quaneno.Core.ProductVersion version)
        {
            var cmdParam = new StringBuilder();
            if (version.CompareTo(4, 72) >= 0)
            {
                cmdParam.Append(" -build");
                // Example: path C:\w\app.prj, no toolchain directory and COC off give -build
                // "C:\w\app.prj" -cocEnable "Disable" once the leading space is stripped.
                cmdParam.AppendFormat(@" ""{0}""", FilePath);
                // The toolchain switch is left out entirely when the directory is null or empty.
                if (!string.IsNullOrEmpty(NYCNX1Directory))
                {
                    cmdParam.Append(" -toolchainPath");
                    cmdParam.AppendFormat(@" ""{0}""", NYCNX1Directory);
                }
                cmdParam.Append(" -cocEnable");
                // Whenever build switches are written, the COC switch is written too, as Enable or
                // Disable.
                cmdParam.AppendFormat(@" ""{0}""", COC ? "Enable" : "Disable");
            }
            // Strips the leading space. When the builder is empty, null is returned.
            if (cmdParam.Length == 0)
            {
                return null;
            }
            return cmdParam.ToString(1, cmdParam.Length - 1);
        }

        internal override bool IsSupport(ToolId id)
        {
            return id == ToolId.NYCIDE;
        }

        internal override void PostExecute(
            IToolInfo toolInfo)
        {
        }

        internal override void PreExecute(
            IToolInfo toolInfo)
        {
        }

        internal override void StdErr(Process proc, string lineText)
        {
        }

        internal override void StdOut(Process proc, string lineText)
        {
            // Null lines are skipped; every other line is offered to the parser chain.
            if (lineText == null)
            {
                return;
            }

            _consoleParser.Parse(lineText);
        }

        #region event発行関数

        /// <summary>
        /// This is private, and the nested MessageHandler can still call it because nested types
        /// see private members.
        /// </summary>
        private void OnProgressChange(NyasmConsoleProgress e)
        {
            if (ProgressChange != null)
            {
                ProgressChange.Invoke(this, e);
            }
        }

        private void OnMessage(VALNEBEXConsoleMessage e)
        {
            if (Message != null)
            {
                Message.Invoke(this, e);
            }
        }
        #endregion

        private class MessageHandler : IProgressHandler, INYIDEConsoleMessageHandler
        {
            protected VALNEBEXCompilerInvokeParameter Parameter { get; }

            public MessageHandler(VALNEBEXCompilerInvokeParameter parameter)
            {
                Parameter = parameter;
            }
            public void Message(VALNEBEXConsoleMessage message)
            {
                Parameter.OnMessage(message);
            }

            public void ProgressChange(int progress)
            {
                Parameter.OnProgressChange(new NyasmConsoleProgress(progress));
            }

            public void ProgressChange(int progress, object userState)
            {
            }
        }
    }
}

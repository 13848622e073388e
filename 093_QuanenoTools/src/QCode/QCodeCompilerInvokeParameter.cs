using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Quaneno.Core;
using Quaneno.Tools.Nyasm;

namespace Quaneno.Tools.QCode
{
    public class QCodeCompilerInvokeParameter : AbstractInvokeParameter
    {
        public string Path { get { return this._path; } }

        private readonly string _path;
        private readonly AbstractConsoleMessageParser _consoleParser;

        /// <summary>
        /// These option fields are read both by GetCmdParam and by QCodeBuildServiceImpl when it
        /// builds the service request.
        /// </summary>
        public bool PackSpi = false;
        public string ToolName = null;
        public bool CheckPackageTest = false;
        public bool ShowKernelMessage = false;

        public QCodeCompilerInvokeParameter(string path)
        {
            // Each size stays -1 until OnResultMessage runs, so -1 means no result line has been
            // parsed yet.
            ProgramRomSizeInWord = -1;
            DataRomSizeInWord = -1;
            MaxRomSizeInWord = -1;
            MaxProgramRomSizeInWord = -1;

            _path = path;
            var handler = new MessageHandler(this);

            // Parsers are chained in this order: plain message, progress, result, then error
            // message. All of them share one handler, so every kind of line ends up back in this
            // object.
            _consoleParser = new QCodeConsoleMessageParser(handler)
                .Append(new NyasmConsoleProgressParser(handler))
                .Append(new QCodeConsoleResultMessageParser(handler))
                .Append(new QCodeConsoleErrorMessageParser(handler));
        }

        internal void OnMessage(QCodeConsoleMessage e)
        {
            if (Message != null)
            {
                Message(this, e);
            }
        }

        internal void OnProgressChange(NyasmConsoleProgress e)
        {
            if (ProgressChange != null)
            {
                ProgressChange(this, e);
            }
        }

        #region Result Messages

        internal void OnResultMessage(QCodeConsoleResultMessage resultMessage)
        {
            // All four sizes are overwritten together; when several result lines arrive, the last
            // one wins.
            ProgramRomSizeInWord = resultMessage.ProgramRomSizeInWord;
            DataRomSizeInWord = resultMessage.DataRomSizeInWord;
            MaxRomSizeInWord = resultMessage.MaxRomSizeInWord;
            MaxProgramRomSizeInWord = resultMessage.MaxProgramRomSizeInWord;
        }

        #endregion

        #region Message Handlers

        /// <summary>
        /// Adapter from the parser handler interfaces to this object's internal On methods.
        /// </summary>
        private class MessageHandler :
            IQCodeCompilerConsoleMessageHandler,
            IQCodeCompilerConsoleResultMessageHandler,
            IProgressHandler
        {
            private QCodeCompilerInvokeParameter me;

            public MessageHandler(QCodeCompilerInvokeParameter me)
            {
                this.me = me;
            }

            #region QCodeCompilerConsoleMessageHandler メンバ

            public void Message(QCodeConsoleMessage message)
            {
                me.OnMessage(message);
            }

            #endregion

            #region QCodeCompilerConsoleResultMessageHandler メンバ

            public void Result(QCodeConsoleResultMessage msg)
            {
                me.OnResultMessage(msg);
            }

            #endregion

            #region IProgressHandler メンバ

            public void ProgressChange(int progress)
            {
                me.OnProgressChange(new NyasmConsoleProgress(progress));
            }

            public void ProgressChange(int progress, object userState)
            {
            }

            #endregion
        }

        #endregion

        #region Event

        public event EventHandler<QCodeConsoleMessage> Message;

        public event EventHandler<NyasmConsoleProgress> ProgressChange;

        #endregion

        #region Result Proeprties
        public int DataRomSizeInWord { get; private set; }
        public int MaxProgramRomSizeInWord { get; private set; }
        public int MaxRomSizeInWord { get; private set; }
        public int ProgramRomSizeInWord { get; private set; }

        #endregion

        #region AbstractInvokeParameter オーバーライド

        public override void SetupStartInfo(System.Diagnostics.ProcessStartInfo startInfo)
        {
            // The base setup runs first, so the CreateNoWindow value set here is the one that
            // stays.
            base.SetupStartInfo(startInfo);

            startInfo.CreateNoWindow = true;
        }

        internal override string GetCmdParam(ToolId id, ProductVersion version)
        {
            var cmdParam = new StringBuilder();

            if (this.PackSpi)
            {
               cmdParam.Append(" --packspi");
            }
            cmdParam.AppendFormat(@" ""{0}""", this._path);
            if (string.IsNullOrEmpty(ToolName))
            {
               // An empty or null ToolName still emits an empty quoted argument, so an argument
               // after the path is always present.
               cmdParam.Append(@" """"");
            }
            else
            {
               cmdParam.AppendFormat(@" ""{0}""", ToolName);
            }

            if (IsSupportNoChecklistOption(id, version))
            {
                cmdParam.Append(" --no-checklist");
            }
            
            if (CheckPackageTest)
            {
                cmdParam.Append(" --check-package_test");
            }

            if (ShowKernelMessage)
            {
                cmdParam.Append(" --show-kernel-message");
            }            

            // Dropping the first character removes the leading space that every option adds.
            // Example: PackSpi on, path C:\q\main.qc, no ToolName, ToolId.QCode with build 180606
            // gives --packspi "C:\q\main.qc" "" --no-checklist. The quoted path is always
            // appended, so the builder is never empty here.
            return cmdParam.ToString(1, cmdParam.Length - 1);
        }

        internal override string GetExecutableName(IToolInfo toolInfo)
        {
            return System.IO.Path.Combine(toolInfo.InstallDir, "QCodeCompiler.exe");
        }

        internal override bool IsSupport(ToolId id)
        {
            if (id == ToolId.QCode ||
                id == ToolId.QCode_13k ||
                id == ToolId.QCode_Plus ||
                id == ToolId.QCode_18k ||
                id == ToolId.QCode_Plus_18k)
            {
                return true;
            }

            return false;
        }

        internal override void PostExecute(IToolInfo toolInfo)
        {
        }

        internal override void PreExecute(IToolInfo toolInfo)
        {
        }

        internal override void StdErr(Process proc, string lineText)
        {
        }

        internal override void StdOut(Process proc, string lineText)
        {
            // Null lines are ignored; any other line is offered to the parser chain.
            if (lineText == null)
            {
                return;
            }

            _consoleParser.Parse(lineText);
        }

        #endregion

        #region 互換性設定

        protected bool IsSupportNoChecklistOption(ToolId id, ProductVersion version)
        {
            // Build strings are compared as strings. For QCode or QCode_Plus, 190115 qualifies and
            // 171231 does not, and a null Build compares lower and yields false. The other three
            // supported IDs never get the flag.
            if (id == ToolId.QCode && string.Compare(version.Build, "180606") >= 0)
            {
                return true;
            }
            else if (id == ToolId.QCode_Plus && string.Compare(version.Build, "180606") >= 0)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}

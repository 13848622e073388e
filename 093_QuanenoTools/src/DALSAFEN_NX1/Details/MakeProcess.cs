using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    /// <summary>
    /// Runs make in the project directory. Each compiled file advances the progress by one step,
    /// and the compiler's and the linker's errors and warnings go to the message handler.
    /// </summary>
    class MakeProcess : CygwinProcess
    {
        readonly INDS32MsgHandler _msgHandler;
        readonly IProgressHandler _progress;

        readonly Regex _stepRegex = new Regex(@"^Building file");
        /// <summary>
        /// "file.c:12:5: error: text", the column dropped.
        /// </summary>
        readonly Regex _compilerMsgRegex = new Regex(@"^(?<file>[^:]+):(?<line>\d+):\d+: (?<level>error|warning): (?<msg>.+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// "dir/file.c:12: text" from the linker; any directory before the file is dropped.
        /// </summary>
        readonly Regex _linkerMsgRegex = new Regex(@"^([^:]+/)?(?<file>[^:/]+):(?<line>\d+): (?<msg>.+)");
        readonly Regex _linkerOverflowRegex = new Regex(@"ld: OVERFLOW$");

        public MakeProcess(string work_dir, AndesInstallLocation instLoc, INDS32MsgHandler msgHandler, IProgressHandler progress)
            : base(work_dir, instLoc)
        {
            _msgHandler = msgHandler;
            _progress = progress;
        }

        /// <summary>
        /// Environment variables added to the make process, or null for none.
        /// </summary>
        public List<KeyValuePair<string, string>> AdditionalEnvironment { get; set; }

        /// <summary>
        /// Arguments passed to make as they are.
        /// </summary>
        public string ExternArg { get; set; }

        protected override string GetArg()
        {
            return ExternArg ?? "";
        }

        protected override string ProcExeName()
        {
            return "make.exe";
        }

        protected override void NotFoundExecutable()
        {
            _msgHandler.OnMessage(NDS32MsgSource.Compiler, MessageSeverity.Error, "", 0, "not found andes toolchain");
        }

        protected override int RunProcess(Process proc, CancellationToken cancel)
        {
            var start = proc.StartInfo;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.UseShellExecute = false;
            if (AdditionalEnvironment != null)
            {
                foreach (var pair in AdditionalEnvironment)
                {
                    start.EnvironmentVariables[pair.Key] = pair.Value;
                }
            }

            proc.OutputDataReceived += OnOutputDataReceived;
            proc.ErrorDataReceived += OnErrorDataReceived;

            proc.Start();
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();

            // Cancelling stops make through the Cygwin kill, so that make's own children end too.
            using (cancel.Register(() => new KillProcess(WorkDir, InstLoc, proc.Id).Start()))
            {
                proc.WaitForExit();
            }

            return cancel.IsCancellationRequested ? -1 : proc.ExitCode;
        }

        void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null && _stepRegex.IsMatch(e.Data))
            {
                _progress.ProgressChange(1);
            }
        }

        void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            var data = e.Data;
            if (data == null)
            {
                return;
            }

            Match match;
            if ((match = _compilerMsgRegex.Match(data)).Success)
            {
                var level = string.Compare(match.Groups["level"].Value, "error", true) == 0 ? MessageSeverity.Error : MessageSeverity.Warning;
                _msgHandler.OnMessage(NDS32MsgSource.Compiler, level, match.Groups["file"].Value, int.Parse(match.Groups["line"].Value), match.Groups["msg"].Value);
            }
            else if ((match = _linkerMsgRegex.Match(data)).Success)
            {
                _msgHandler.OnMessage(NDS32MsgSource.Linker, MessageSeverity.Error, match.Groups["file"].Value, int.Parse(match.Groups["line"].Value), match.Groups["msg"].Value);
            }
            else if (_linkerOverflowRegex.IsMatch(data))
            {
                _msgHandler.OnMessage(NDS32MsgSource.Linker, MessageSeverity.Error, "", 0, "over rom size");
            }
        }
    }
}

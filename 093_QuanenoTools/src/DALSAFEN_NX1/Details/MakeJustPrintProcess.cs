using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    /// <summary>
    /// Runs "make -n" in the project directory, which only prints what a build would do, to count
    /// the files a real build will compile.
    /// </summary>
    class MakeJustPrintProcess : CygwinProcess
    {
        readonly Regex _stepRegex = new Regex(@"Building file");

        int _steps;

        public MakeJustPrintProcess(string work_dir, AndesInstallLocation instLoc)
            : base(work_dir, instLoc)
        {
        }

        /// <summary>
        /// The number of build steps make printed, at least one.
        /// </summary>
        public int TotalStep => Math.Max(1, _steps);

        protected override string GetArg()
        {
            return "-n";
        }

        protected override string ProcExeName()
        {
            return "make.exe";
        }

        protected override int RunProcess(Process proc, CancellationToken cancel)
        {
            var start = proc.StartInfo;
            start.RedirectStandardOutput = true;
            start.UseShellExecute = false;

            proc.OutputDataReceived += (sender, e) =>
            {
                // A null line marks the end of the output.
                if (e.Data != null && _stepRegex.IsMatch(e.Data))
                {
                    Interlocked.Increment(ref _steps);
                }
            };

            proc.Start();
            proc.BeginOutputReadLine();
            proc.WaitForExit();

            return proc.ExitCode;
        }
    }
}

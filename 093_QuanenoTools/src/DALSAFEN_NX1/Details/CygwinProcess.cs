/*
 * Base class for running one NDS32 tool executable as a child process. Start finds the executable
 * named by ProcExeName, takes its arguments from GetArg, and sets the working directory and a
 * Cygwin-style environment. It then hands the process to RunProcess and returns that result.
 * Subclasses override RunProcess to redirect and parse output, which must happen before Start
 * closes the process.
 */
using System.Diagnostics;
using System.Threading;
using System.IO;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
    abstract class CygwinProcess
    {
        protected readonly AndesInstallLocation InstLoc;
        protected readonly string WorkDir;

        string _andesPath;
        string _cygwinPath;
        string _icePath;
        string _toolChainPath;

        protected CygwinProcess(string work_dir, AndesInstallLocation instLoc)
        {
            InstLoc = instLoc;
            WorkDir = work_dir;
        }

        protected abstract string ProcExeName();

        public int Start()
        {
            return Start(CancellationToken.None);
        }

        /// <summary>
        /// Returns -1 without starting anything when cancellation is already requested or the
        /// executable is not found. Otherwise it returns whatever RunProcess returns, by default
        /// the exit code. The token is checked only here and then passed on.
        /// </summary>
        public int Start(System.Threading.CancellationToken cancel)
        {
            if (cancel.IsCancellationRequested) return -1;

            // Paths are read from InstLoc on each call, so its Query must have succeeded first;
            // while they are null, Path.Combine throws ArgumentNullException.
            _andesPath = InstLoc.RootPath;
            _cygwinPath = InstLoc.CygwinPath;
            _toolChainPath = InstLoc.ToolChainPath;
            _icePath = InstLoc.IcePath;

            Process proc = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();

            // 如果 cygwin 跟 Andes tool 不同目錄
            if (File.Exists(Path.Combine(_cygwinPath, ProcExeName())))
            {
                startInfo.FileName = Path.Combine(_cygwinPath, ProcExeName());
            }
            else if (File.Exists(Path.Combine(_toolChainPath, ProcExeName()))) // 如果在 andes 的 Toolchains 目錄
            {
                startInfo.FileName = Path.Combine(_toolChainPath, ProcExeName());
            }
            else if (File.Exists(Path.Combine(_icePath, ProcExeName()))) // 如果是在 ICE 目錄下
            {
                startInfo.FileName = Path.Combine(_icePath, ProcExeName());
            }
            else
            {
                NotFoundExecutable();
                return -1;
            }
            startInfo.Arguments = GetArg();
            startInfo.WorkingDirectory = WorkDir;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            // Assigning PATH replaces the inherited value, so the child's PATH holds only the
            // Cygwin and toolchain directories.
            startInfo.EnvironmentVariables["PATH"] = Path.Combine(_andesPath, @"cygwin\bin") + ";" + _toolChainPath + ";" + _cygwinPath + ";";
            startInfo.EnvironmentVariables["CYGPATH"] = "cygpath";
            startInfo.EnvironmentVariables["SHELL"] = "/bin/bash";
            startInfo.EnvironmentVariables["CYGWIN"] = "nodosfilewarning";

            proc.StartInfo = startInfo;

            int result = RunProcess(proc, cancel);

            proc.Close();

            return result;
        }

        protected virtual string GetArg()
        {
            return "";
        }

        protected virtual void NotFoundExecutable()
        {
        }

        protected virtual int RunProcess(Process proc, System.Threading.CancellationToken cancel)
        {
            proc.Start();
            proc.WaitForExit();

            return proc.ExitCode;
        }
    }
}

namespace Miviria.ValneBex.BuildWorker {
	using System.Diagnostics;
	using System.IO;
	using Quaneno.Tools.DALSAFEN_NX1.Details;

	/// <summary>
	/// Runs one tool of the Andes tool chain (make, gcc, objcopy, size) in a working folder, found in
	/// the Cygwin, tool chain or ICE folder of the install and run with a Cygwin environment.
	/// </summary>
	internal abstract class CygwinProcess {
		private readonly string _workDir;

		protected CygwinProcess(string workDir) {
			this._workDir = workDir;
		}

		protected abstract string ProcExeName();

		protected virtual string GetArg() {
			return "";
		}

		protected virtual void NotFoundExecutable() {
		}

		/// <summary>
		/// Returns the tool's exit code, or -1 when the tool chain or the tool is not found.
		/// </summary>
		public int Start() {
			var instLoc = new AndesInstallLocation();
			string fileName = null;
			if (instLoc.Query()) {
				foreach (var dir in new[] { instLoc.CygwinPath, instLoc.ToolChainPath, instLoc.IcePath }) {
					if (File.Exists(Path.Combine(dir, ProcExeName()))) {
						fileName = Path.Combine(dir, ProcExeName());
						break;
					}
				}
			}
			if (fileName == null) {
				NotFoundExecutable();
				return -1;
			}

			var proc = new Process();
			var startInfo = proc.StartInfo;
			startInfo.FileName = fileName;
			startInfo.Arguments = GetArg();
			startInfo.WorkingDirectory = this._workDir;
			startInfo.UseShellExecute = false;
			startInfo.CreateNoWindow = true;
			// PATH is replaced, not extended, so the tool sees only the Andes and Cygwin folders.
			startInfo.EnvironmentVariables["PATH"] = Path.Combine(instLoc.RootPath, @"cygwin\bin") + ";" + instLoc.ToolChainPath + ";" + instLoc.CygwinPath + ";";
			startInfo.EnvironmentVariables["CYGPATH"] = "cygpath";
			startInfo.EnvironmentVariables["SHELL"] = "/bin/bash";
			startInfo.EnvironmentVariables["CYGWIN"] = "nodosfilewarning";

			int result = RunProcess(proc);
			proc.Close();
			return result;
		}

		protected virtual int RunProcess(Process proc) {
			proc.Start();
			proc.WaitForExit();
			return proc.ExitCode;
		}
	}
}

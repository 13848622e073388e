/*
 * Runs make with the clean target through the CygwinProcess base and forwards each non-null
 * standard output line to MessageDump, if one is set. Its result is the exit code of make.
 */
namespace Miviria.ValneBex.BuildWorker {
	using System;
	using System.Diagnostics;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using Quaneno.Core;

	internal sealed class CleanProcess : CygwinProcess {
		private readonly Regex _stepCfileEx = new Regex("^Clean");

		public CleanProcess(string path)
			: base(path) {
		}

		protected override string ProcExeName() {
			return "make.exe";
		}

		protected override string GetArg() {
			return "clean";
		}

		/// <summary>
		/// Redirection is set before Start, and the asynchronous reads begin before WaitForExit.
		/// Only standard output has a handler here, so error lines are read but not reported.
		/// </summary>
		protected override int RunProcess(Process proc) {
			ProcessStartInfo startInfo = proc.StartInfo;
			startInfo.RedirectStandardError = true;
			startInfo.RedirectStandardOutput = true;
			proc.Start();
			proc.OutputDataReceived += this.ProcOnOutputDataReceived;
			proc.BeginErrorReadLine();
			proc.BeginOutputReadLine();
			proc.WaitForExit();
			return proc.ExitCode;
		}

		public Action<string> MessageDump { get; set; }

		private void ProcOnOutputDataReceived(object sender, DataReceivedEventArgs e) {
			var data = e.Data;
			if (data == null) {
				return;
			}
			if (this.MessageDump != null) {
				this.MessageDump(data);
			}
		}
	}
}

/*
 * Runs make through the CygwinProcess base with both output streams read asynchronously, and turns
 * their lines into callbacks. Standard output lines that announce a file build go to MessageDump.
 * Standard error lines are matched against compiler, linker and overflow patterns and passed to
 * HandleError or HandleWarning. A missing toolchain is reported through HandleError as well.
 */
namespace Miviria.ValneBex.BuildWorker {
	using System;
	using System.Diagnostics;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using Quaneno.Core;

	/// <summary>
	/// 生成されたコードに対してmakeを使用してビルドを行う。
	/// </summary>
	internal sealed class MakeProcess : CygwinProcess {
		private readonly Regex _stepCfileEx = new Regex("^Building file \\.\\.\\.");
		private readonly Regex _errmsgRegex = new Regex(@"^(\w+\.\w+:\d+):\d+: error: (.+)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
		private readonly Regex _warningmsgRegex = new Regex(@"^(\w+\.\w+:\d+):\d+: warning: (.+)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
		/// <summary>
		/// A directory prefix ending in a slash is captured in its own optional group, so only
		/// file:line reaches the message.
		/// </summary>
		private readonly Regex _linkerMsgRegex = new Regex(@"^([^:]+/)?(\w+\.\w+:\d+): (.+)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
		private readonly Regex _linkerOverFlow = new Regex(@"ld: OVERFLOW$");

		public MakeProcess(string path)
			: base(path) {
		}

		protected override void NotFoundExecutable() {
			this.HandleError("not found andes toolchain");
		}

		protected override string ProcExeName() {
			return "make.exe";
		}

		public Action<string> HandleError { get; set; }

		public Action<string> HandleWarning { get; set; }

		public Action<string> MessageDump { get; set; }

		protected override int RunProcess(Process proc) {
			ProcessStartInfo startInfo = proc.StartInfo;
			startInfo.RedirectStandardError = true;
			startInfo.RedirectStandardOutput = true;
			proc.Start();
			proc.OutputDataReceived += this.ProcOnOutputDataReceived;
			proc.ErrorDataReceived += this.ProcOnErrorDataReceived;
			proc.BeginErrorReadLine();
			proc.BeginOutputReadLine();
			proc.WaitForExit();
			return proc.ExitCode;
		}

		/// <summary>
		/// make コンソールの標準出力でのみ使用可能
		/// </summary>
		private void ProcOnOutputDataReceived(object sender, DataReceivedEventArgs e) {
			var data = e.Data;
			if (data == null) {
				return;
			}
			if (!this._stepCfileEx.IsMatch(data)) {
				return;
			}
			if (this.MessageDump != null) {
				this.MessageDump(data);
			}
		}

		/// <summary>
		/// Each pattern is tried independently, so one line may raise more than one callback. For
		/// "main.c:12:5: error: bad", HandleError receives "main.c:12:bad", with the column
		/// dropped.
		/// </summary>
		private void ProcOnErrorDataReceived(object sender, DataReceivedEventArgs e) {
			var data = e.Data;
			if (data == null) {
				return;
			}
			var matcher = this._errmsgRegex.Match(data);
			if (matcher.Success) {
				var filename = matcher.Groups[1].Value + ":" + matcher.Groups[2].Value;
				if (this.HandleError != null) {
					this.HandleError(filename);
				}
			}
			matcher = this._warningmsgRegex.Match(data);
			if (matcher.Success) {
				var filename = matcher.Groups[1].Value + ":" + matcher.Groups[2].Value;
				if (this.HandleWarning != null) {
					this.HandleWarning(filename);
				}
			}
			//リンカーのエラー
			matcher = this._linkerMsgRegex.Match(data);
			if (matcher.Success) {
				var filename = "Linker: " + matcher.Groups[2].Value+":"+matcher.Groups[3].Value;
				if (this.HandleError != null) {
					this.HandleError(filename);
				}
			}
			// A line ending in "ld: OVERFLOW" is reported as "over rom size" instead of its own
			// text.
			if (this._linkerOverFlow.IsMatch(data)) {
				if (this.HandleError != null) {
					this.HandleError ("over rom size");
				}
			}
		}
	}
}

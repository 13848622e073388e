/*
 * Runs nds32le-elf-size on one quoted binary path and reads all of its standard output after the
 * base run returns. It then parses the text and data sizes into ProgramSize and DataSize.
 */
namespace Miviria.ValneBex.BuildWorker {
	using System;
	using System.Diagnostics;
	using System.Text.RegularExpressions;
	using Quaneno.Core;

	internal sealed class ElfSizeProcess : CygwinProcess {
		private readonly string _binfile;
		private readonly Regex _reg = new Regex(@"^\s*(\d+)\s+\(\s*(\d+)\s*\+\s*(\d+)\s*\)", RegexOptions.Multiline);

		public ElfSizeProcess(string path, string binfile)
			: base(path) {
			this._binfile = binfile;
		}

		protected override string ProcExeName() {
			return "nds32le-elf-size.exe";
		}

		protected override string GetArg() {
			return string.Format("\"{0}\"", this._binfile);
		}

		protected override int RunProcess(Process proc) {
			proc.StartInfo.RedirectStandardOutput = true;
			proc.StartInfo.UseShellExecute = false;
			var ret = base.RunProcess(proc);
			var output = proc.StandardOutput.ReadToEnd();
			this.ParseOutput(output);
			return ret;
		}

		/// <summary>
		/// Only the first matching line is used: for "  1234 ( 1000 + 234 )" ProgramSize is 1000
		/// and DataSize is 234, and the leading total is ignored. With no match both keep their
		/// current values, which start at zero, and a number beyond Int32 range makes Parse throw.
		/// </summary>
		private void ParseOutput(string str) {
			var result = this._reg.Match(str);
			if (!result.Success) {
				return;
			}
			this.ProgramSize = Int32.Parse(result.Groups[2].Value);
			this.DataSize = Int32.Parse(result.Groups[3].Value);
		}

		public int ProgramSize { get; private set; }

		public int DataSize { get; private set; }
	}
}

/*
 * Asks nds32le-elf-gcc for its version with -dumpversion and reads all standard output once the
 * base run returns. The leading dotted triple is split into Version1 to Version3, while Version4
 * is always 0.
 */
namespace Miviria.ValneBex.BuildWorker {
	using System;
	using System.Diagnostics;
	using System.Text.RegularExpressions;
	using Quaneno.Core;

	internal class GccVersion : CygwinProcess {
		private readonly Regex _reg = new Regex(@"^(\d+)\.(\d+)\.(\d+)");

		public GccVersion(string path)
			: base(path) {
			this.Version4 = 0;
		}

		public int Version1 { get; private set; }

		public int Version2 { get; private set; }

		public int Version3 { get; private set; }

		public int Version4 { get; private set; }

		protected override string ProcExeName() {
			return "nds32le-elf-gcc.exe";
		}

		protected override string GetArg() {
			return "-dumpversion";
		}

		protected override int RunProcess(Process proc) {
			proc.StartInfo.RedirectStandardOutput = true;
			var ret = base.RunProcess(proc);
			var output = proc.StandardOutput.ReadToEnd();
			this.ParseVersion(output);
			return ret;
		}

		/// <summary>
		/// The regex has no Multiline option, so the triple must start the text: "4.4.4" gives 4, 4
		/// and 4. Output that does not match leaves all three at zero.
		/// </summary>
		private void ParseVersion(string text) {
			var result = this._reg.Match(text);
			if (!result.Success) {
				return;
			}
			this.Version1 = Int32.Parse(result.Groups[1].Value);
			this.Version2 = Int32.Parse(result.Groups[2].Value);
			this.Version3 = Int32.Parse(result.Groups[3].Value);
		}
	}
}

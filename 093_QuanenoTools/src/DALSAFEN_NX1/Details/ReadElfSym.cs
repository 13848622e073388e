/*
 * Runs the nds32le nm tool on an ELF file through the CygwinProcess base and collects each
 * symbol's value by name. Standard output is read asynchronously, and each line is parsed into
 * SymbolMap as a hexadecimal value, so the map is complete once RunProcess returns.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quaneno.Tools.DALSAFEN_NX1.Details
{
	/// <summary>
	/// 讀入 elf 檔符號的 VALUE 值
	/// </summary>
	class ReadElfSym : CygwinProcess
	{
		private readonly string _elf_path;
		public readonly Dictionary<string, int> SymbolMap = new Dictionary<string, int>();
		/// <summary>
		/// Needs three word tokens at a line start. Lines that start with spaces, or have only type
		/// and name, are skipped.
		/// </summary>
		private readonly Regex _reg = new Regex(@"^(?<VAL>\w+)\s+(?<TYPE>\w+)\s+(?<NAME>\w+)", RegexOptions.Multiline);


		public ReadElfSym(string work_dir, AndesInstallLocation instLoc, string elf_path)
			: base(work_dir, instLoc)
		{
			_elf_path = elf_path;
		}

		protected override string GetArg()
		{
			return $"{_elf_path}";
		}

		protected override string ProcExeName()
		{
			return "nds32le-elf-nm.exe";
		}

		protected override int RunProcess(Process proc, CancellationToken cancel)
		{
			var si = proc.StartInfo;

			// Output redirection requires UseShellExecute to be false.
			si.RedirectStandardOutput = true;
			si.UseShellExecute = false;

			proc.OutputDataReceived += ProcOnOutputDataReceived;

			proc.Start();
			// Async reading starts only after Start. The parameterless WaitForExit also waits for
			// redirected output to drain.
			proc.BeginOutputReadLine();
			proc.WaitForExit();

			return proc.ExitCode;
		}

		private void ProcOnOutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			// A null Data marks the end of the output stream.
			if (e.Data == null) return;

			var ms = _reg.Matches(e.Data);
			foreach (Match m in ms)
			{
				var value_text = m.Groups["VAL"].Value;
				var name_text = m.Groups["NAME"].Value;
				// Eight-digit values from 80000000 up come out negative. A repeated name keeps its
				// last value.
				var val = int.Parse(value_text, NumberStyles.AllowHexSpecifier);
				SymbolMap[name_text] = val;
			}
		}
	}
}

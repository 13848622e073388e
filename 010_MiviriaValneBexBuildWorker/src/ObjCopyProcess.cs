/*
 * Runs nds32le-elf-objcopy with -O binary to write the input file as a raw binary output file.
 * Both paths are quoted so they may contain spaces.
 */
namespace Miviria.ValneBex.BuildWorker {
	using Quaneno.Core;

	internal class ObjCopyProcess : CygwinProcess {
		private readonly string _input;
		private readonly string _output;

		public ObjCopyProcess(string path, string input, string output)
			: base(path) {
			this._input = input;
			this._output = output;
		}

		protected override string ProcExeName() {
			return "nds32le-elf-objcopy.exe";
		}

		protected override string GetArg() {
			return string.Format("-O binary \"{0}\" \"{1}\"", this._input, this._output);
		}
	}
}

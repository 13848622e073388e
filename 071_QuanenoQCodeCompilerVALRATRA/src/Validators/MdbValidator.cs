/*
 * Checks the program's MDB file reference according to its kind. No reference passes silently, and
 * a NullMdbFile reports Err350. The type tests are independent ifs, so every one that matches runs
 * in order: a reference that is also a QCodeMdbFileBase gets the name and existence checks before
 * any format check.
 */
using System.IO;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators {
	class MdbValidator : INy7Validator {
		public void Validate(IErrorCollect ec, QCodeProgram prog) {
			if (prog.MdbFile == null)
				return;
			if (prog.MdbFile is NullMdbFile)
				ec.Add(prog.MdbFile.Location, QCodeErrorId.Err350);

			if (prog.MdbFile is QCodeMdbFileBase)
				ValidateMdbBase(ec, prog, (QCodeMdbFileBase) prog.MdbFile);

			if (prog.MdbFile is QCodeMd2File)
				ValidateMd2(ec, prog, (QCodeMd2File) prog.MdbFile);

			if (prog.MdbFile is QCodeMd3File)
				ValidateMd3(ec, prog, (QCodeMd3File) prog.MdbFile);
		}

		void ValidateMd2(IErrorCollect ec, QCodeProgram prog, QCodeMd2File mdb) {
			// An Md2 file is accepted only for the five listed chip series; any other series
			// reports Err227 with the bare file name.
			if (prog.Body.Series != Quaneno.Core.ChipSeries.NQ0010 &&
			    prog.Body.Series != Quaneno.Core.ChipSeries.NQ0020 &&
			    prog.Body.Series != Quaneno.Core.ChipSeries.NQ0030 &&
			    prog.Body.Series != Quaneno.Core.ChipSeries.NQ0501 &&
			    prog.Body.Series != Quaneno.Core.ChipSeries.NQ0701) {
				ec.Add(mdb.Location, QCodeErrorId.Err227, Path.GetFileName(mdb.FileName));
			}

			// The extension test runs on the path returned by FindUserFile and ignores case, so
			// "X.MD2" passes.
			if (!prog.Context.FindUserFile(mdb.FileName).EndsWith(".md2", true, null)) {
				ec.Add(mdb.Location, QCodeErrorId.Err192);
			}
		}

		void ValidateMd3(IErrorCollect ec, QCodeProgram prog, QCodeMd3File mdb) {
			// An Md3 file needs the NQ0500 family and a .md3 or .qmd extension. Both failures
			// report the same Err227, so one file can produce two identical errors.
			if (prog.Option.ChipFamily != Quaneno.Core.ChipFamily.NQ0500) {
				ec.Add(mdb.Location, QCodeErrorId.Err227, Path.GetFileName(mdb.FileName));
			}

			var fn = prog.Context.FindUserFile(mdb.FileName);
			if (!fn.EndsWith(".md3", System.StringComparison.OrdinalIgnoreCase) &&
			    !fn.EndsWith(".qmd", System.StringComparison.OrdinalIgnoreCase)) {
				ec.Add(mdb.Location, QCodeErrorId.Err227, Path.GetFileName(mdb.FileName));
			}
		}

		void ValidateMdbBase(IErrorCollect ec, QCodeProgram prog, QCodeMdbFileBase mdb) {
			// The empty-name check and the existence check both report Err543 and do not stop each
			// other, so one empty name can be reported twice.
			if (string.IsNullOrEmpty(mdb.FileName)) {
				ec.Add(mdb.Location, Quaneno.QCode.Compiler.QCodeErrorId.Err543, Path.GetFileName(mdb.FileName));
			}

			if (!File.Exists(prog.Context.FindUserFile(mdb.FileName))) {
				ec.Add(mdb.Location, Quaneno.QCode.Compiler.QCodeErrorId.Err543, Path.GetFileName(mdb.FileName));
			}
		}

	}
}

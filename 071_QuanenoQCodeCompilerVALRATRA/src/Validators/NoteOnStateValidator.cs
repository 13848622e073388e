/*
 * Applies the melody-mark checks to note-on states, except that it requires an MDB file instead of
 * the PLAYM config and allows at most 16 paths. Errors are independent and can accumulate on one
 * state.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators {
	class NoteOnStateValidator : INy7Validator {
		private readonly IServiceProvider provider;

		public NoteOnStateValidator(IServiceProvider provider)
		{
			this.provider = provider;
		}

		public void Validate(IErrorCollect ec, QCodeProgram prog) {
			foreach (var pair in prog.NoteOnStates) {
				ValidateState(ec, prog, pair.Value);
			}
		}

		private void ValidateState(IErrorCollect ec, QCodeProgram prog, QCodeMarkState state) {
			// Checked once per state, so three note-on states with no MDB file give three Err250
			// errors.
			if (prog.MdbFile == null)
				ec.Add(state.Location, QCodeErrorId.Err250);

			if (QCodeReservedNames.Exists(state.Name))
				ec.Add(state.Location, QCodeErrorId.Err210, state.Name);

			// 最大16
			if (state.Paths.Count > 16)
				ec.Add(state.Location, QCodeErrorId.Err249, 16);
			
			// A path name passes if either the foreground or the background set contains it;
			// entries flagged IsNoPath are skipped.
			var ps = provider.GetService<IPathService>();
			for (int i = 0; i < state.Paths.Count; i++) {
				var path = state.Paths[i];
				if (path.IsNoPath)
					continue;

				if (!ps.ContainsFgPath(path.Name) && !ps.ContainsBgPath(path.Name))
					ec.Add(path.Location, QCodeErrorId.Err546, path.Name);
			}


		}
	}
}

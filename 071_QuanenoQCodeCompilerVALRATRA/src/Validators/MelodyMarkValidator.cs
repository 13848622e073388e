/*
 * Checks each melody mark state for four things: the PLAYM config is set, the name is not
 * reserved, there are at most 255 paths, and every path not flagged IsNoPath names a foreground or
 * background path known to IPathService. The checks are independent, so one state can collect
 * several errors.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators {
	class MelodyMarkValidator : INy7Validator {
		private readonly IServiceProvider provider;

		public MelodyMarkValidator(IServiceProvider provider)
		{
			this.provider = provider;
		}

		public void Validate(IErrorCollect ec, QCodeProgram prog) {
			foreach (var pair in prog.MelodyMarkStates) {
				ValidateState(ec, prog, pair.Value);
			}
		}

		private void ValidateState(IErrorCollect ec, QCodeProgram prog, IQCodeMarkState state) {
			if (!prog.Config.IsAnySet(CompositeConfigId.PLAYM))
				ec.Add(state.Location, QCodeErrorId.Err503, "PlayM");

			if (QCodeReservedNames.Exists(state.Name))
				ec.Add(state.Location, QCodeErrorId.Err210, state.Name);

			// Exceeding the limit does not stop the per-path loop; for example, 300 paths with two
			// unknown names give one Err226 and two Err546.
			if (state.Paths.Count > 255)
				ec.Add(state.Location, QCodeErrorId.Err226, 255);
			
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

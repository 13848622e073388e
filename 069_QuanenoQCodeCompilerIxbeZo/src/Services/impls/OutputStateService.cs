using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up output states declared in the program.
	/// </summary>
	class OutputStateService : IOutputStateService
	{
		public OutputStateService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		public bool Exists(string name)
		{
			// Names are matched lowercased and trimmed; a null name throws.
			return prog.OutputStates.ContainsKey(name.ToLower().Trim());
		}

		public IQCodeOutputState Get(string name)
		{
			if (Exists(name))
				return prog.OutputStates[name.ToLower().Trim()];
			return null;
		}

		public IEnumerable<IQCodeOutputState> States
		{
			get
			{
				if (prog.OutputStates.Any())
					return prog.OutputStates.Select(o => o.Value);
				// Empty array when there are no states.
				return new IQCodeOutputState[0];
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up input states declared in the program.
	/// </summary>
	class InputStateService : IInputStateService
	{
		public InputStateService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		public bool Exists(string name)
		{
			// Names are matched lowercased and trimmed; a null name throws.
			return prog.InputStates.ContainsKey(name.ToLower().Trim());
		}

		public IQCodeInputState Get(string name)
		{
			if (Exists(name))
				return prog.InputStates[name.ToLower().Trim()];
			return null;
		}

		public IEnumerable<IQCodeInputState> States
		{
			get
			{
				if (prog.InputStates.Any())
					return prog.InputStates.Select(o => o.Value);
				// Empty array when there are no states.
				return new IQCodeInputState[0];
			}
		}
	}
}

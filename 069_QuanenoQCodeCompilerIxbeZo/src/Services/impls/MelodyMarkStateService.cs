using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up melody mark states declared in the program.
	/// </summary>
	class MelodyMarkStateService : IMelodyMarkStateService
	{
		public MelodyMarkStateService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		public bool Exists(string name)
		{
			// Names are matched lowercased and trimmed; a null name throws.
			return prog.MelodyMarkStates.ContainsKey(name.ToLower().Trim());
		}

		public IQCodeMarkState Get(string name)
		{
			if (Exists(name))
				return prog.MelodyMarkStates[name.ToLower().Trim()];
			return null;
		}

		public IEnumerable<IQCodeMarkState> States
		{
			get
			{
				if (prog.MelodyMarkStates.Any())
					return prog.MelodyMarkStates.Select(o => o.Value);
				// Empty array when there are no states.
				return new IQCodeMarkState[0];
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up note-on states declared in the program.
	/// </summary>
	class NoteOnStateService : INoteOnStateService
	{
		public NoteOnStateService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		public bool Exists(string name)
		{
			// Names are matched lowercased and trimmed; a null name throws.
			return prog.NoteOnStates.ContainsKey(name.ToLower().Trim());
		}

		public QCodeMarkState Get(string name)
		{
			if (Exists(name))
				return prog.NoteOnStates[name.ToLower().Trim()];
			return null;
		}

		public IEnumerable<QCodeMarkState> States
		{
			get
			{
				if (prog.NoteOnStates.Any())
					return prog.NoteOnStates.Select(o => o.Value);
				// Empty array when there are no states.
				return new QCodeMarkState[0];
			}
		}
	}
}

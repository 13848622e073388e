/*
 * Exposes the program's action-mark table by name and casts each stored entry to
 * QCodeActionMarkState.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	using Model.States;
	using Service;

	class ActionMarkService : IActionMarkService
	{
		readonly NY45.Model.QCodeProgramOld prog;
		public ActionMarkService(NY45.Model.QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		public bool Contains(string name)
		{
			return prog.ActionMarkStates.ContainsKey(name);
		}

		public QCodeActionMarkState GetState(string name)
		{
			// This indexes the table without a Contains check. A stored entry of another type
			// throws InvalidCastException.
			return (QCodeActionMarkState)prog.ActionMarkStates[name];
		}

		public IEnumerable<QCodeActionMarkState> States
		{
			get
			{
				// The query is lazy, so it reflects the table at enumeration time.
				return from o in prog.ActionMarkStates
					   select (QCodeActionMarkState)o.Value;
			}
		}
	}
}

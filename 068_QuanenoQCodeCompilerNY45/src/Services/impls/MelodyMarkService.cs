/*
 * Looks up melody mark states in the shared program by name. GetMelodyMark indexes the table
 * directly, so check Contains first; Items lazily yields every stored state.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	class MelodyMarkService : IMelodyMarkService
	{
		readonly QCodeProgramOld prog;

		public MelodyMarkService(QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		public bool Contains(string name)
		{
			return prog.MelodyMarkStates.ContainsKey(name);
		}

		public IQCodeMarkState GetMelodyMark(string name)
		{
			return prog.MelodyMarkStates[name];
		}

		public IEnumerable<IQCodeMarkState> Items { get { return prog.MelodyMarkStates.Select(o => o.Value); } }
	}
}

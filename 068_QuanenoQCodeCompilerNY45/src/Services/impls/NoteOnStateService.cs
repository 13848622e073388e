/*
 * Looks up note-on mark states by name in the shared program. GetNoteOnState indexes the table
 * directly, so check Contains before calling it.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	class NoteOnStateService : INoteOnStateService
	{
		readonly QCodeProgramOld prog;

		public NoteOnStateService(QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		public bool Contains(string name)
		{
			return prog.NoteOnStates.ContainsKey(name);
		}

		public QCodeMarkState GetNoteOnState(string name)
		{
			return prog.NoteOnStates[name];
		}
	}
}

/*
 * Looks up the numeric Id of a named state in the program's table for that kind of state.
 */
namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	using NY45.Model;
	using QCode.Compiler.Service;

	class ElementIdService : IElementIdService
	{
		readonly QCodeProgramOld prog;
		public ElementIdService(QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		public int GetActionMarkId(string name)
		{
			// Each getter indexes its table directly without a Contains check, so an unknown name
			// behaves as that table's indexer does.
			return this.prog.ActionMarkStates[name].Id;
		}

		public int GetInputStateId(string name)
		{
			return this.prog.InputStates[name].Id;
		}

		public int GetMelodyMarkId(string name)
		{
			return this.prog.MelodyMarkStates[name].Id;
		}

		public int GetNoteOnStateId(string name)
		{
			return this.prog.NoteOnStates[name].Id;
		}

		public int GetOutputStateId(string name)
		{
			return this.prog.OutputStates[name].Id;
		}

		public int GetWaveMarkId(string name)
		{
			return this.prog.WaveMarkStates[name].Id;
		}
	}
}

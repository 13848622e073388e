/*
 * Maps an expander id to the program's input state collection for that expander, for use by the
 * shared base class.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up the input states declared for the four IO expanders.
	/// </summary>
	class IoExpanderInputStateService : IoExpanderStateServiceBase<IQCodeInputState>, IIoExpanderInputStateService
	{
		public IoExpanderInputStateService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		protected override QCodeElementCollection<IQCodeInputState> statesOf(int expId)
		{
			switch (expId)
			{
				case 0: return prog.Exp0InputStates;
				case 1: return prog.Exp1InputStates;
				case 2: return prog.Exp2InputStates;
				case 3: return prog.Exp3InputStates;
				// Ids other than 0 to 3 get null, not an empty collection.
				default: return null;
			}
		}
	}
}

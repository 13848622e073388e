/*
 * Maps an expander id to the program's output state collection for that expander, for use by the
 * shared base class.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up the output states declared for the four IO expanders.
	/// </summary>
	class IoExpanderOutputStateService : IoExpanderStateServiceBase<IQCodeOutputState>, IIoExpanderOutputStateService
	{
		public IoExpanderOutputStateService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		protected override QCodeElementCollection<IQCodeOutputState> statesOf(int expId)
		{
			switch (expId)
			{
				case 0: return prog.Exp0OutputStates;
				case 1: return prog.Exp1OutputStates;
				case 2: return prog.Exp2OutputStates;
				case 3: return prog.Exp3OutputStates;
				// Ids other than 0 to 3 get null, not an empty collection.
				default: return null;
			}
		}
	}
}

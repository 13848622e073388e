/*
 * At an else that is being skipped, this only ends the false-skip mode, and only when the stack
 * cannot process statements. The state stack is left untouched.
 */
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	class StartElseSkipStatement : AbstractStatement
	{
		public StartElseSkipStatement(ISrcLoc location) : base(location)
		{
		}

		#region IStatement 
		public override bool ForceProcess
		{
			get { return true; }
		}

		public override void Process(StateStack stack, IAssemblingContext context)
		{
			if (!stack.CanProcessStatement) {
				context.EndIfFalse();
			}
		}
		#endregion
	}
}

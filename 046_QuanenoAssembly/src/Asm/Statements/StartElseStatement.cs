/*
 * Handles an else by swapping the current conditional state for an ElseState linked to it, which
 * decides whether the following lines run.
 */
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	abstract class StartElseStatement : AbstractStatement
	{
		bool _inMacro;
		
		protected abstract string GetCommandString();
		public StartElseStatement(ISrcLoc location)
			: base(location)
		{
		}

		#region IStatement

		public override bool ForceProcess
		{
			get { return true; }
		}

		public override void Process(StateStack stack, IAssemblingContext context)
		{
			if (stack.IsCurrentlyInMacroDefine) {
				PrintList(context);
				_inMacro = true;
				stack.CurrentMacroDefineState.Macro.AddStatement(this);
				return;
			}
			
			// An else with no open conditional is reported, and an ElseState with no previous
			// state is still pushed.
			if (!(stack.CurrentState is IConditionalState)) {
				PrintList(context);
				context.AddMessage(this.Location, MessageCode.E00072, new string[2] {
					"elseif", "if"
				});

				stack.PushState(new ElseState(stack.CurrentState, null, this.Location));
				return;
			}

			var previousState = (IConditionalState)stack.PopState();

			stack.PushState(new ElseState(stack.CurrentState, previousState, this.Location));

			// The line is listed only when the branch runs or full listing is on. A skipped branch
			// that is not from a macro starts false-skip mode.
			if (stack.CanProcessStatement || context.Config.FullList) {
				PrintList(context);
			}

			if (!stack.CanProcessStatement && !_inMacro) {
				context.StartIfFalse();
			}
		}

		void PrintList(IAssemblingContext context)
		{
			context.ListingWriter.Write(this.Location);
		}
		#endregion

	}
}

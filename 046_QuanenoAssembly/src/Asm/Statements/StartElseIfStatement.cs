/*
 * Handles an elseif by replacing the current conditional state with an else-if state. That state
 * decides whether the following lines are processed, and this code keeps the skip mode reported to
 * the context in step with it.
 */
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	class StartElseIfStatement : AbstractStatement
	{
		const string TrueString = " [true]";
		const string FalseString = " [false]";
		const string EvaluateFailString = " [eval fail as false]";
		const string InmacroString = "";
		const string CommandString = ".elseif ";

		readonly IExpression _expression;
		bool _inMacro;

		public StartElseIfStatement(ISrcLoc location, IExpression ex) : base(location)
		{
			this._expression = ex;
		}

		#region IStatement

		/// <summary>
		/// Always true, so the statement runs even inside a skipped branch, where it must still
		/// update the conditional state.
		/// </summary>
		public override bool ForceProcess
		{
			get { return true; }
		}

		public override void Process(StateStack stack, IAssemblingContext context)
		{
			context.ListingWriter.Write(this.Location);

			if (stack.IsCurrentlyInMacroDefine) {
				// _inMacro stays set on this instance, so when the same instance is processed
				// again later it does not call StartIfFalse.
				_inMacro = true;
				stack.CurrentMacroDefineState.Macro.AddStatement(this);
				return;
			}

			if (!(stack.CurrentState is IConditionalState)) {
				context.AddMessage(this.Location, MessageCode.E00072, new string[2] {
					"elseif", "if"
				});
				// Without a matching if, the error is reported and an else-if state with no
				// previous branch is still pushed.
				stack.PushState(new ElseIfFalseState(stack.CurrentState, null, this.Location));
				return;
			}

			var previousState = (IConditionalState)stack.PopState();
			// Once the earlier state is popped, a false enclosing block means the condition is not
			// evaluated and the branch is skipped.
			if (!stack.CanProcessStatement) {
				if (context.Config.FullList)
					context.ListingWriter.Write(this.Location);
				stack.PushState(new IfFalseState(stack.CurrentState, this.Location));
				if (!_inMacro)
					context.StartIfFalse();
				return;
			}

			var result = _expression.EvalAsBool(context);
			// A failed evaluation is reported and treated as false.
			if (result.EvalOk == false)
				context.AddMessage(this.Location, result.Message.Code, result.Message.Args);
			if (result.EvalOk && result.ResultAsBool) {
				stack.PushState(new ElseIfTrueState(stack.CurrentState, previousState, this.Location));
			} else {
				stack.PushState(new ElseIfFalseState(stack.CurrentState, previousState, this.Location));
			}

			context.EndIfFalse();

			if (!stack.CanProcessStatement && !_inMacro)
				context.StartIfFalse();
		}
		#endregion
	}
}

/*
 * Handles an if. Inside a macro definition the statement is stored; otherwise it evaluates the
 * condition and pushes a true or false state.
 */
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	abstract class StartIfStatement : AbstractStatement
	{
		readonly IExpression _expression;
		bool _inMacro;

		protected abstract string GetCommandString();

		protected StartIfStatement(ISrcLoc location, IExpression ex) : base(location)
		{
			this._expression = ex;
		}
		#region IStatement

		public override bool ForceProcess
		{
			get { return true; }
		}

		public override void Process(StateStack stack, IAssemblingContext context)
		{
			if (stack.IsCurrentlyInMacroDefine) {
				context.ListingWriter.Write(this.Location);
				// _inMacro stays set on this instance, so later processing of it skips
				// StartIfFalse.
				_inMacro = true;
				stack.CurrentMacroDefineState.Macro.AddStatement(this);
				return;
			}

			// When the enclosing block is already skipped, the condition is not evaluated, but a
			// false state is still pushed so that each nested if gets its own state.
			if (!stack.CanProcessStatement) {
				if (context.Config.FullList)
					context.ListingWriter.Write(this.Location);
				stack.PushState(new IfFalseState(stack.CurrentState, this.Location));
				if (!_inMacro)
					context.StartIfFalse();
				return;
			}

			var result = _expression.EvalAsBool(context);
			// Only a successful, true result runs the block. A false result and a failed
			// evaluation both push IfFalseState.
			if (result.EvalOk == true) {
				if (result.ResultAsBool) {
					context.ListingWriter.Write(this.Location);
					stack.PushState(new IfTrueState(stack.CurrentState, this.Location));
				} else {
					context.ListingWriter.Write(this.Location);
					stack.PushState(new IfFalseState(stack.CurrentState, this.Location));
					if (!_inMacro)
						context.StartIfFalse();
				}
			} else {
				context.AddMessage(this.Location, result.Message.Code, result.Message.Args);

				// 式として不正な時でも解析を続ける。
				context.ListingWriter.Write(this.Location);
				stack.PushState(new IfFalseState(stack.CurrentState, this.Location));
				if (!_inMacro)
					context.StartIfFalse();
			}
		}
		#endregion
	}
}

/*
 * Reports user error E00047, whose argument is the evaluated string, or an empty string when no
 * expression was given. Inside a macro definition the statement is stored instead.
 */
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	abstract class UserErrorStatement : AbstractStatement
	{
		readonly IExpression _stringExpression;
		protected abstract string GetCommandString();

		protected UserErrorStatement(ISrcLoc location,
		                             IExpression stringExpression)
			: base(location)
		{
			this._stringExpression = stringExpression;
		}

		#region IStatement

		public override void Process(StateStack stack, IAssemblingContext context)
		{
			// Both branches write the same listing line, so the listing does not depend on whether
			// an expression exists.
			if (_stringExpression == null) {
				context.ListingWriter.Write(this.Location);
			} else {
				context.ListingWriter.Write(this.Location);
			}

			if (stack.IsCurrentlyInMacroDefine) {
				stack.CurrentMacroDefineState.Macro.AddStatement(this);
			} else {
				string str = "";

				if (_stringExpression != null) {
					var result = _stringExpression.EvalAsString(context);
					str = result.ResultAsString;
				}
				context.AddMessage(this.Location, MessageCode.E00047, new string[] { str });
			}
		}
		#endregion
	}


}

/*
 * Carries a parser error so that it is reported, with its code and arguments, when the statement
 * is processed.
 */
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	class ParsingErrorStatement : AbstractStatement
	{
		readonly MessageCode _errorCode;
		readonly string[] _objs;
        
		public ParsingErrorStatement(ParsingLocation location,
		                             MessageCode errorCode,
		                             string[] objs)
			: base(location)
		{
			this._errorCode = errorCode;
			this._objs = objs;
		}

		#region IStatement implementation

		public override void Process(StateStack stack, IAssemblingContext context)
		{
			// Inside a macro definition the error is not reported now; it is stored in the macro
			// body instead.
			if (stack.IsCurrentlyInMacroDefine) {
				stack.CurrentMacroDefineState.Macro.AddStatement(this);
			} else {
				context.AddMessage(this.Location, _errorCode, _objs);
			}
		}
		#endregion
	}
}

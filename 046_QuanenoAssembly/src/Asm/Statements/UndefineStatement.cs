/*
 * Removes a named symbol from the context. Inside a macro definition it instead warns with W20011
 * and stores itself in the macro. The listing line is written in both cases.
 */
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	abstract class UnDefineStatement : AbstractStatement
	{
		readonly string _symbolName;
		
		protected abstract string GetCommandString();

		protected UnDefineStatement(ISrcLoc location, string symbolName)
			: base(location)
		{
			this._symbolName = symbolName;
		}

		#region IStatement

		public override void Process(StateStack stack, IAssemblingContext context)
		{
			context.ListingWriter.Write(this.Location);

			if (stack.IsCurrentlyInMacroDefine) {
				context.AddMessage(this.Location, MessageCode.W20011);

				stack.CurrentMacroDefineState.Macro.AddStatement(this);
			} else {
				context.RemoveSymbol(this.Location, _symbolName);
			}
		}
		#endregion

	}
}

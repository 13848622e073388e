/*
 * Stands for a line the parser could not recognize. It reports error E11009, naming the token that
 * followed, unless it is being recorded into a macro definition.
 */
using System.Collections.Generic;
using System.Text;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
	class ParsingUnknownStatement : AbstractStatement
	{
		readonly string _nextToken;
		readonly IList<string> _tokenArray;

		public ParsingUnknownStatement(ISrcLoc location, IList<string> tokenArray, string nextToken)
			: base(location)
		{
			this._tokenArray = tokenArray;
			this._nextToken = nextToken;
		}

		#region IStatement implementation

		public override void Process(StateStack stack, IAssemblingContext context)
		{
			var sb = new StringBuilder();
			foreach (string s in _tokenArray) {
				sb.Append(s);
			}

			// Both branches write the listing line. Inside a macro definition no error is raised,
			// and the statement is stored in the macro body.
			if (stack.IsCurrentlyInMacroDefine) {
				context.ListingWriter.Write(this.Location);
				stack.CurrentMacroDefineState.Macro.AddStatement(this);
			} else {
				context.AddMessage(this.Location, MessageCode.E11009, new string[]{ _nextToken });
				
				context.ListingWriter.Write(this.Location);
			}
		}
		#endregion
	}
}

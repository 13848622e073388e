/*
 * Writes a user-supplied message into the assembly listing. The expression is evaluated as a
 * string and written after the statement's listing line. In a macro definition only the listing
 * line is written, and the statement is stored in the macro for later evaluation.
 */
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    internal class UserMessageStatement : AbstractStatement
    {
        private const string Commandstring = "message ";

        private readonly IExpression _stringExpression;

        public UserMessageStatement(ISrcLoc location, IExpression stringExpression) : base(location)
        {
            _stringExpression = stringExpression;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                context.ListingWriter.Write(Location);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);

                return;
            }

            // Evaluated only outside a macro definition. The string result is taken without
            // checking EvalOk.
            var evalResult = _stringExpression.EvalAsString(context);
            string userMessage = evalResult.ResultAsString;
            context.ListingWriter.Write(Location);
            // Written after the location line for the message statement.
            context.ListingWriter.WriteMessage(userMessage);
        }
    }
}

/*
 * Handles continue inside an assembler-time loop. While a macro body is being recorded, it is
 * stored for later. Otherwise it throws ContinueException when there is no condition or the
 * condition evaluates true, and AbstractLoopState.Expand catches that to end the current pass and
 * start the next one.
 */
using Quaneno.Assembly.Asm.NY45.Exceptions;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class ContinueStatement : AbstractStatement
    {
        private const string CommandString = "continue ";
        private readonly IExpression _expr;

        public ContinueStatement(ISrcLoc location, IExpression expr) : base(location)
        {
            _expr = expr;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }
            if (_expr == null) throw new ContinueException(Location);
            var result = _expr.EvalAsBool(context);
            if (result.EvalOk == false)
            {
                context.AddMessage(Location, result.Message.Code, result.Message.Args);
                // An evaluation error is reported and the body carries on as if the condition were
                // false.
                return;
            }
            if (result.ResultAsBool)
            {
                context.ListingWriter.Write(Location);
                throw new ContinueException(Location);
            }
            context.ListingWriter.Write(Location);
        }
    }
}

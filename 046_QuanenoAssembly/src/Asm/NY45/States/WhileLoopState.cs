/*
 * While loop. The condition is evaluated before each pass, so a condition that is false at the
 * start expands nothing. Each pass expands the recorded body as a macro with no arguments.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.NY45.Statements;
using Quaneno.Assembly.Asm.NY45.Symbols;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.States
{
    class WhileLoopState : AbstractLoopState
    {
        private readonly IExpression _expr;

        public WhileLoopState(IState parent, IExpression expr, ISrcLoc srcLoc) : base(parent, srcLoc)
        {
            Macro = new NY45Macro(srcLoc, "while");
            _expr = expr;
        }

        /// <summary>
        /// This form reuses the parent's macro and leaves the condition unset.
        /// </summary>
        public WhileLoopState(MacroDefineState parent, ISrcLoc srcLoc) : base(parent, srcLoc)
        {
        }

        protected override void ExpandMacro(IAssemblingContext context)
        {
            context.DoStatement(new NY45ExpandMacroStatement(StartLocation, Macro));

        }

        protected override bool ExpandCondtion(IAssemblingContext context)
        {
            // An evaluation error is reported at the loop's start location and stops the loop.
            var result = _expr.EvalAsBool(context);
            if (result.EvalOk == false)
            {
                context.AddMessage(StartLocation, result.Message.Code, result.Message.Args);
                return false;
            }

            return result.ResultAsBool;
        }
    }
}

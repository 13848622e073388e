/*
 * Repeat...until loop. The body runs once unconditionally, then runs again each time EndExpr, set
 * by the until statement, evaluates false. An evaluation error is reported at the loop start and
 * ends the loop.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.NY45.Statements;
using Quaneno.Assembly.Asm.NY45.Symbols;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.States
{
    class RepeatLoopState : AbstractLoopState
    {
        public RepeatLoopState(IState parent, ISrcLoc srcLoc) : base(parent, srcLoc)
        {
            Macro = new NY45Macro(srcLoc, "Repeat Loop");
        }

        public RepeatLoopState(MacroDefineState repeatState, ISrcLoc srcLoc) : base(repeatState, srcLoc)
        {
        }

        /// <summary>
        /// Makes the first pass skip the condition, so the body always runs once.
        /// </summary>
        private bool _firstTime = true;

        public IExpression EndExpr { get; set; }

        protected override void ExpandMacro(IAssemblingContext context)
        {
            context.DoStatement(new NY45ExpandMacroStatement(StartLocation, Macro));
        }

        protected override bool ExpandCondtion(IAssemblingContext context)
        {
            if (_firstTime)
            {
                _firstTime = false;
                return true;
            }
            var result = EndExpr.EvalAsBool(context);
            if (result.EvalOk == false)
            {
                context.AddMessage(StartLocation, result.Message.Code, result.Message.Args);
                return false;
            }
            // Unlike while, the loop goes on while the condition is false.
            return result.ResultAsBool == false;
        }
    }
}

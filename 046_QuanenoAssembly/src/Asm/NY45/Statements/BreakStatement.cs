/*
 * Handles the .break directive inside assembler-time loops and switches. When the innermost state
 * is a switch, it marks where the selected case ends, or is stored in an enclosing macro body.
 * Otherwise, while a macro body is being recorded, it is stored for later. When executed, it
 * throws BreakException, and AbstractLoopState.Expand catches that to stop expanding.
 */
using Quaneno.Assembly.Asm.NY45.Exceptions;
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class BreakStatement : AbstractStatement
    {
        private const string CommandString = ".break ";
        private readonly IExpression _expr;

        public BreakStatement(ISrcLoc location, IExpression expr = null) : base(location)
        {
            _expr = expr;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);
            if (stack.CurrentState is SwitchState switchState)
            {
                BreakInSwitch(stack, switchState);
                return;
            }
            NormalBreak(stack, context);
        }


        void BreakInSwitch(StateStack stack, SwitchState switchState)
        {
            // The switch state is popped only to check whether the state beneath it is a macro
            // definition, then pushed back so the stack is left unchanged.
            var state = stack.PopState();
            var inMacro = stack.IsCurrentlyInMacroDefine;
            stack.PushState(state);
            if (inMacro)
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
            else
                switchState.AddBreak();
        }

        void NormalBreak(StateStack stateStack, IAssemblingContext context)
        {
            if (stateStack.IsCurrentlyInMacroDefine)
            {
                stateStack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }
            // A bare break with no condition always exits.
            if (_expr == null) throw new BreakException(Location);
            var result = _expr.EvalAsBool(context);
            // If the condition cannot be evaluated, the error is reported and no break happens.
            if (result.EvalOk == false)
            {
                context.AddMessage(Location, result.Message.Code, result.Message.Args);
                return;
            }
            if (result.ResultAsBool)
                throw new BreakException(Location);
        }
    }
}

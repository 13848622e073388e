/*
 * For loop recorded as a one-parameter macro. Each pass expands the body with the loop variable
 * bound to the current value and then steps that value. This repeats until the value passes EndVal
 * in the direction of Step.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.NY45.Statements;
using Quaneno.Assembly.Asm.NY45.Symbols;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.States
{
    class ForLoopState : AbstractLoopState
    {
        public ForLoopState(ISrcLoc srcLoc, IState currentState, string varName, int start, int end, int step) : base(currentState, srcLoc)
        {
            Macro = new NY45Macro(srcLoc, "for loop");
            Macro.AddParameters(varName);
            InitVal = start;
            EndVal = end;
            Step = step;
            NeedExpand = true;
        }

        public ForLoopState(MacroDefineState macroState, ISrcLoc srcLoc) : base(macroState, srcLoc)
        {
        }

        /// <summary>
        /// This form never expands, because NeedExpand is false.
        /// </summary>
        public ForLoopState(IState state, ISrcLoc srcLoc) : base(state, srcLoc)
        {
            Macro = new NY45Macro(srcLoc, "for loop");
            NeedExpand = false;
        }

        public int InitVal { get; set; }

        public int EndVal { get; set; }

        public int Step { get; set; }

        public bool NeedExpand { get; private set; }


        protected override void ExpandMacro(IAssemblingContext context)
        {
            // InitVal is advanced before expansion and InitVal - Step is passed, so the body sees
            // the value before the step; start 0, end 4, step 2 expands with 0, 2 and 4.
            InitVal += Step;
            context.DoStatement(new NY45ExpandMacroStatement(StartLocation, Macro,
                new NumberExpression(StartLocation, InitVal - Step)));
        }

        protected override bool ExpandCondtion(IAssemblingContext context)
        {
            if (NeedExpand == false) return false;
            return Step > 0 ? InitVal <= EndVal : InitVal >= EndVal;
        }
    }
}

/*
 * Starts an IFDEF block. It pushes IfTrueState when a listed expression evaluates to true, and
 * IfFalseState when none does or the list is empty. Inside a macro definition the statement is
 * listed and stored in the macro; in a skipped region it is handed to Ny45StartIfSkipStatement.
 * ForceProcess is true, so Process runs in both situations.
 */
using Quaneno.Assembly.Asm.Expressions;
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;

    internal class NY45StartIfdefStatement : AbstractStatement
    {
        #region Members
        private const string CommandString = "IFDEF";
        private readonly IExpression[] _defs;
        /// <summary>
        /// Becomes true once the statement is stored in a macro and stays true. From then on,
        /// NotFound and the empty-list case skip context.StartIfFalse.
        /// </summary>
        private bool _inMacro = false;
        #endregion Members

        #region Constructors
        public NY45StartIfdefStatement(ISrcLoc location, IExpression[] defs)
            : base(location)
        {
            _defs = defs;
        }
        #endregion Constructors

        #region Methods
        public override bool ForceProcess => true;

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            if (stack.IsCurrentlyInMacroDefine)
            {
                ProcessInMacro(stack, context);
                return;
            }

            ProcessNormal(stack, context);
        }

        private void Found(StateStack stateStack, IAssemblingContext context, IExpression definedExpression)
        {
            stateStack.PushState(new IfTrueState(stateStack.CurrentState, Location));
        }

        private void NotFound(StateStack stateStack, IAssemblingContext context)
        {
            stateStack.PushState(new IfFalseState(stateStack.CurrentState, Location));

            if (!_inMacro)
            {
                context.StartIfFalse();
            }
        }

        private void OutputListing(IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);
        }

        private void ProcessInMacro(StateStack stack, IAssemblingContext context)
        {
            OutputListing(context);
            _inMacro = true;
            stack.CurrentMacroDefineState.Macro.AddStatement(this);
        }

        private void ProcessNormal(StateStack stack, IAssemblingContext context)
        {
            // The skip statement receives _inMacro so the macro flag carries over to the skipped
            // conditional.
            if (!stack.CanProcessStatement)
            {
                new Ny45StartIfSkipStatement(Location, _inMacro).Process(stack, context);
                return;
            }

            OutputListing(context);

            // IFDEF with no operands is treated as false.
            if (_defs.Length == 0)
            {
                stack.PushState(new IfFalseState(stack.CurrentState, Location));

                if (!_inMacro)
                {
                    context.StartIfFalse();
                }

                return;
            }

            // Evaluation stops at the first expression that evaluates to true, and failed
            // evaluations are passed over. For IFDEF A,B with A failing and B true, IfTrueState is
            // pushed.
            foreach (IExpression ex in _defs)
            {
                EvalResult r = ex.EvalAsBool(context);

                if (r.EvalOk && r.ResultAsBool)
                {
                    Found(stack, context, ex);
                    return;
                }
            }

            NotFound(stack, context);
        }
        #endregion Methods
    }
}

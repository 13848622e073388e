/*
 * Starts an IFNDEF block by pushing a conditional state. It pushes IfTrueState when none of the
 * listed expressions evaluate to true, and IfFalseState when any one does or the list is empty.
 * ForceProcess makes it run in skipped regions, where it hands off to Ny45StartIfSkipStatement,
 * and inside a macro definition it only records itself.
 */
using Quaneno.Assembly.Asm.Expressions;
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;

    internal class NY45StartIfNotDefStatement : AbstractStatement
    {
        #region Members
        private const string CommandString = "IFNDEF";
        private readonly IExpression[] _defs;
        /// <summary>
        /// Set once this instance is stored in a macro and never reset. While it is true, pushing
        /// IfFalseState does not call context.StartIfFalse.
        /// </summary>
        private bool _inMacro = false;
        #endregion Members
        #region Constructors
        public NY45StartIfNotDefStatement(ISrcLoc location, IExpression[] defs)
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
                context.ListingWriter.Write(Location);
                _inMacro = true;
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            // In a region that cannot process statements, the nested conditional is handled by the
            // skip statement and not evaluated.
            if (!stack.CanProcessStatement)
            {
                new Ny45StartIfSkipStatement(Location, _inMacro).Process(stack, context);
                return;
            }

            context.ListingWriter.Write(Location);

            if (_defs.Length == 0)
            {
                stack.PushState(new IfFalseState(stack.CurrentState, Location));

                if (!_inMacro)
                {
                    context.StartIfFalse();
                }

                return;
            }

            foreach (IExpression ex in _defs)
            {
                // An expression that fails to evaluate counts as not true. For IFNDEF A,B with A
                // false and B true, B is found and IfFalseState is pushed.
                EvalResult r = ex.EvalAsBool(context);

                if (r.EvalOk && r.ResultAsBool)
                {
                    Found(stack, context, ex);
                    return;
                }
            }

            NotFound(stack, context);
        }

        /// <summary>
        /// Any true expression means the IFNDEF condition fails, so the body is entered as false.
        /// </summary>
        private void Found(StateStack stateStack, IAssemblingContext context, IExpression definedExpression)
        {
            stateStack.PushState(new IfFalseState(stateStack.CurrentState, Location));

            if (!_inMacro)
            {
                context.StartIfFalse();
            }
        }

        private void NotFound(StateStack stateStack, IAssemblingContext context)
        {
            stateStack.PushState(new IfTrueState(stateStack.CurrentState, Location));
        }
        #endregion PublicMethods
    }
}

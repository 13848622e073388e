/*
 * Macro expansion for this dialect, differing from the base only in the expansion state object it
 * creates.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.NY45.States;
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;
    using Quaneno.Assembly.Asm.Symbols;

    internal class NY45ExpandMacroStatement : ExpandMacroStatement
    {
        #region Constructors

        public NY45ExpandMacroStatement(ISrcLoc location, Macro macro, params IExpression[] parameters)
            : base(location, macro, parameters)
        {
        }

        #endregion

        #region ProtectedMethods
        /// <summary>
        /// Builds an NY45MacroExpansionState from the call location, the macro and the state that
        /// is current when the expansion starts.
        /// </summary>
        protected override MacroExpansionState GetMacroExpansionState(ISrcLoc srcLoc, Macro macro, StateStack stack)
        {
            MacroExpansionState state = new NY45MacroExpansionState(srcLoc, macro, stack.CurrentState);
            return state;
        }
        #endregion
    }
}

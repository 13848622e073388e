/*
 * Ends a macro definition using EndMacroStatement unchanged, except for the command keyword, which
 * this dialect spells ENDM.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;

    internal class Ny45EndMacroStatement : EndMacroStatement
    {
        #region Constructors

        public Ny45EndMacroStatement(ISrcLoc location)
            : base(location)
        {
        }

        #endregion Constructors

        #region PrivateMethods

        protected override string GetCommandString()
        {
            return "ENDM";
        }

        #endregion
    }
}

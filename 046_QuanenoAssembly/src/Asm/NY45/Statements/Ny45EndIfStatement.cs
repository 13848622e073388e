/*
 * Ends a conditional block using EndIfStatement unchanged, except that this dialect supplies ENDIF
 * as the command keyword.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;

    internal class Ny45EndIfStatement : EndIfStatement
    {
        #region Constructors

        public Ny45EndIfStatement(ISrcLoc location)
            : base(location)
        {
        }

        #endregion Constructors

        #region ProtectedMethods

        protected override string GetCommandString()
        {
            return "ENDIF";
        }

        #endregion
    }
}

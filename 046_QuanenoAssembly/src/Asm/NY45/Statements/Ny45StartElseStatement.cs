/*
 * Starts the else branch of a conditional with StartElseStatement unchanged; this dialect supplies
 * ELSE as the command keyword.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;

    internal class Ny45StartElseStatement : StartElseStatement
    {
        #region Constructors

        public Ny45StartElseStatement(ISrcLoc location)
            : base(location)
        {
        }

        #endregion Constructors

        #region ProtectedMethods

        protected override string GetCommandString()
        {
            return "ELSE";
        }

        #endregion
    }
}

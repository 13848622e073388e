/*
 * Removes a symbol definition through UnDefineStatement unchanged; this dialect only supplies
 * #undefine as the command keyword.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;

    internal class Ny45UnDefineStatement : UnDefineStatement
    {
        #region Constructors

        public Ny45UnDefineStatement(ISrcLoc location, string symbolName)
            : base(location, symbolName)
        {
        }

        #endregion Constructors

        #region ProtectedMethods

        protected override string GetCommandString()
        {
            return "#undefine";
        }


        #endregion
    }
}

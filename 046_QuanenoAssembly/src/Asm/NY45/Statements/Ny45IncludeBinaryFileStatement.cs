/*
 * Includes a binary data file using IncludeBinaryFileStatement unchanged; this dialect only
 * supplies #includata as the command string.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;

    internal class Ny45IncludeBinaryFileStatement : IncludeBinaryFileStatement
    {
        #region Constructors

        public Ny45IncludeBinaryFileStatement(ISrcLoc location, IExpression expr)
            : base(location, expr)
        {
        }

        #endregion Constructors

        #region ProtectedMethods

        protected override string GetCommandString()
        {
            return "#includata";
        }

        #endregion
    }
}

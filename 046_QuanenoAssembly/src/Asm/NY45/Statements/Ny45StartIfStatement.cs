/*
 * Opens an IF block using StartIfStatement with one condition expression; this dialect only
 * supplies IF as the command keyword.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;

    internal class Ny45StartIfStatement : StartIfStatement
    {
        #region Constructors

        public Ny45StartIfStatement(ISrcLoc location, IExpression ex)
            : base(location, ex)
        {
        }

        #endregion Constructors

        #region ProtectedMethods

        protected override string GetCommandString()
        {
            return "IF";
        }

        #endregion
    }
}

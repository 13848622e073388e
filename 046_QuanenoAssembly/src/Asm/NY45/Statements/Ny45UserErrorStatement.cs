/*
 * Raises a user error through UserErrorStatement under the keyword error. The message expression
 * is optional and stays null when omitted.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;

    internal class Ny45UserErrorStatement : UserErrorStatement
    {
        #region Constructors

        public Ny45UserErrorStatement(ISrcLoc location, IExpression message = null)
            : base(location, message)
        {
        }

        #endregion Constructors

        #region ProtectedMethods

        protected override string GetCommandString()
        {
            return "error";
        }

        #endregion
    }
}

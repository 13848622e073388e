/*
 * Leaves a macro expansion with the base ExitmStatement behavior; this dialect only provides ExitM
 * as the command keyword.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;

    internal class Ny45ExitMStatement : ExitmStatement
    {
        #region Constructors

        public Ny45ExitMStatement(ISrcLoc location)
            : base(location)
        {
        }

        #endregion Constructors

        #region ProtectedMethods

        protected override string GetCommandString()
        {
            return "ExitM";
        }

        #endregion
    }
}

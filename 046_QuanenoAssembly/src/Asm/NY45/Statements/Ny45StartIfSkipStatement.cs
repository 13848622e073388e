/*
 * Represents a conditional opened inside a region being skipped. It keeps the StartIfSkipStatement
 * behavior and reports IF as its command keyword.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;

    internal class Ny45StartIfSkipStatement : StartIfSkipStatement
    {
        #region Constructors

        public Ny45StartIfSkipStatement(ISrcLoc location)
            : base(location)
        {
        }

        /// <summary>
        /// The IFDEF and IFNDEF statements use this overload to forward their _inMacro flag.
        /// </summary>
        public Ny45StartIfSkipStatement(ISrcLoc location, bool inMacro)
            : base(location, inMacro)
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

/*
 * Declares local names through LocalStatement, adding only the LOCAL command string.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using System.Collections.Generic;
    using Quaneno.Assembly.Asm.Parser;
    using Quaneno.Assembly.Asm.Statements;

    internal class Ny45LocalStatement : LocalStatement
    {
        #region Constructors

        public Ny45LocalStatement(ISrcLoc location, IList<string> locals)
            : base(location, locals)
        {
        }

        /// <summary>
        /// This overload takes the parser's IdListNode directly, where the other takes a plain list
        /// of names.
        /// </summary>
        public Ny45LocalStatement(ISrcLoc srcLoc, IdListNode locals)
            : base(srcLoc, locals)
        {
        }

        #endregion Constructors

        #region ProtectedMethods

        protected override string GetCommandString()
        {
            return "LOCAL";
        }

        #endregion
    }
}

/*
 * Dialect wrapper for GeneralStatement that adds no behavior. Its two constructors forward a
 * command name with or without a list of parameter expressions.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using System.Collections.Generic;
    using Quaneno.Assembly.Asm.Statements;

    internal class Ny45GeneralStatement : GeneralStatement
    {
        #region Constructors

        public Ny45GeneralStatement(ISrcLoc location, string command) : base(location, command)
        {
        }

        public Ny45GeneralStatement(ISrcLoc location, string command, IList<IExpression> parameters) : base(location, command, parameters)
        {
        }

        #endregion Constructors
    }
}

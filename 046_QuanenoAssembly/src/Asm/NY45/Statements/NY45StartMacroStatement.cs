/*
 * Begins a macro definition for this dialect. The base runs the definition and uses these
 * overrides to create an NY45Macro and to write the listing line at the directive's location.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using System.Collections.Generic;
    using Quaneno.Assembly.Asm.NY45.Symbols;
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;
    using Quaneno.Assembly.Asm.Symbols;

    internal class NY45StartMacroStatement : StartMacroStatement
    {
        #region Constructors

        /// <summary>
        /// parameters defaults to null when the directive lists none.
        /// </summary>
        public NY45StartMacroStatement(ISrcLoc location, string name, IList<string> parameters = null)
            : base(location, name, parameters)
        {
        }

        #endregion Constructors

        #region ProtectedMethods

        protected override Macro CreateMacro(string name)
        {
            return new NY45Macro(Location, name);
        }

        protected override void OutputListing(IAssemblingContext context)
        {
            context.ListingWriter.Write(Location);
        }

        #endregion
    }
}

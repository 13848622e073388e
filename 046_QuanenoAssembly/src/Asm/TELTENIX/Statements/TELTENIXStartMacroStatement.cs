/*
 * Keeps the base macro definition start and changes only the listing, which writes just the source
 * line for this location.
 */
using Quaneno.Util;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXStartMacroStatement : StartMacroStatement
    {
        public TELTENIXStartMacroStatement(ISrcLoc srcLoc, IToken name, IdListNode parameters) : base (srcLoc, name, parameters)
        {

        }
        override protected void OutputListing(IAssemblingContext context)
        { context.ListingWriter.Write(Location); }
    }
}

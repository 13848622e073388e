/*
 * Keeps the base symbol definition and replaces only its listing output. The line is written from
 * the source location alone, and the name and expression passed in are ignored.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Listings;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixDefineSymbolStatement : DefineSymbolStatement
    {
        public TelteNixDefineSymbolStatement(ISrcLoc srcLoc, IToken name, IExpression expr) : base (srcLoc, name, expr)
        { }

        override protected void PrintList(IListingWriter w, string name, IExpression expr)
        {
            w.Write(Location);
            return;
        }
    }
}

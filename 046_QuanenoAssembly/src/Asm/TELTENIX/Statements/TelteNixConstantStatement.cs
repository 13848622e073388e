/*
 * Defines a named constant through the shared constant statement, taking the name from the token.
 * Its listing shows only the source location and ignores the name and expression passed in.
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixConstantStatement : ConstantStatement
    {
        public TelteNixConstantStatement(ISrcLoc location, IToken name, IExpression expr) : base(location, name.Text, expr)
        {
        }

        protected override void OutputListing(IAssemblingContext context, string name, IExpression expr)
        {
            context.ListingWriter.Write(Location);
        }
    }
}

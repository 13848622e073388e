/*
 * Constant definition that keeps ConstantStatement's behaviour but lists only the source location,
 * not the name and value.
 */
using Quaneno.Assembly.Asm.Statements;

namespace Quaneno.Assembly.Asm.NY45.Statements
{
    class NY45ConstantStatement : ConstantStatement
    {
        public NY45ConstantStatement(ISrcLoc location, string name, IExpression expr)
            : base(location, name, expr)
        {
        }

        protected override void OutputListing(IAssemblingContext context, string name, IExpression expr)
        {
            context.ListingWriter.Write(Location);
        }
    }
}

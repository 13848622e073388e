/*
 * Definition symbol for constants. It adds only the public IsSystemInternal flag and takes value,
 * label and expression handling from DefinitionSymbol.
 */
using Quaneno.Assembly.Asm.Expressions;
namespace Quaneno.Assembly.Asm.Symbols
{
    internal class ConstantSymbol : DefinitionSymbol
    {
        public bool IsSystemInternal;

        public ConstantSymbol(ISrcLoc srcLoc, string name, AsmNumber value, Label label,
            IExpression expr) : base(srcLoc, name, value, label, expr)
        {
        }
    }
}

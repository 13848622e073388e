/*
 * Supplies compound-assignment step creation when the right-hand side is a number token, for
 * left-hand sides that are identifiers, ports or reserved words. Each of the three overrides
 * returns null, so none of these cases yields a step here.
 */
using Quaneno.QCode.Compiler.Builders.StepCreators;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    /// <summary>
    /// 複合代入文(左辺が数値トークン)
    /// </summary>
    internal class CompoundNumber : CompoundNumberBase
    {
        protected override IQCodeStep CreateByIdentifier(IdentifierToken lhs, Operator op, INumberToken rhs)
        {
            return null;
        }

        protected override IQCodeStep CreateByPort(PortToken lhs, Operator op, INumberToken rhs)
        {
            return null ;
        }

        protected override IQCodeStep CreateByReserved(ReservedWordToken lhs, Operator op, INumberToken rhs)
        {
            return null;
        }
    }
}

/*
 * Supplies the NY45 overrides for compound assignments that have a numeric right-hand side. There
 * is one override for each left-hand side kind: identifier, port and reserved word. Each of the
 * three returns null, so none of them creates a step.
 */
using Quaneno.QCode.Compiler.Builders.StepCreators;
using Quaneno.QCode.Syntax;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// 複合代入文のステップクリエイター
    /// </summary>
    internal sealed class CompoundNumber : CompoundNumberBase
    {
        protected override IQCodeStep CreateByIdentifier(IdentifierToken lhs, Operator op, INumberToken rhs)
        {
            return null;
        }

        protected override IQCodeStep CreateByPort(PortToken lhs, Operator op, INumberToken rhs)
        {
            return null;
        }

        protected override IQCodeStep CreateByReserved(ReservedWordToken lhs, Operator op, INumberToken rhs)
        {
            return null;
        }
    }
}

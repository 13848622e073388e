/*
 * Turns a port write into a StepPortOutput that holds the visitor's collected output values, with
 * the left-hand port and its location wrapped as an EnumModel<MicronPort>.
 */
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    class PortWriteCreator : PortWriteCreatorBase
    {
        protected override IQCodeStep Create(PortToken lhs, IExpression rhs, PortOutputValueVisitor visitor)
        {
            return new StepPortOutput(visitor.OutputValues) { Port = new EnumModel<MicronPort>(lhs.Port, lhs.Location) };
        }
    }
}

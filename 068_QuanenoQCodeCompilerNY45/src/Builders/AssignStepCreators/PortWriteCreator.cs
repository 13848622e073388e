using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// An output state written to a port, as in PB = (H, L, F, Z).
    /// </summary>
    class PortWriteCreator : PortWriteCreatorBase
    {
        protected override IQCodeStep Create(PortToken lhs, IExpression rhs, PortOutputValueVisitor visitor)
        {
            var step = new StepPortOutput { Port = new EnumModel<MicronPort>(lhs.Port, lhs.Location) };
            step.Paths.AddRange(visitor.OutputValues);
            return step;
        }
    }
}

/*
 * Builds a port-output step from the values a visitor collected on the right side of a port write.
 * The values are placed into up to four numbered paths of a StepPortOutput, which is tagged with
 * the left-hand port and its source location.
 */
using Quaneno.QCode.Syntax;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.AssignStepCreators
{
    class PortWriteCreator : PortWriteCreatorBase
    {
        protected override IQCodeStep Create(PortToken lhs, IExpression rhs, PortOutputValueVisitor visitor)
        {
            if (visitor.OutputValues.Count > 4)
            {
                return null; // 最大路数を超過
            }

            StepPortOutput output = new StepPortOutput();

            output.Port = new EnumModel<MicronPort>(lhs.Port, lhs.Location);

            // Values fill the paths in order and unused paths stay unset; three values, for
            // example, set Path0 to Path2 and leave Path3 untouched.
            if (visitor.OutputValues.Count > 0)
            {
                output.Path0 = visitor.OutputValues[0];
            }
            if (visitor.OutputValues.Count > 1)
            {
                output.Path1 = visitor.OutputValues[1];
            }
            if (visitor.OutputValues.Count > 2)
            {
                output.Path2 = visitor.OutputValues[2];
            }
            if (visitor.OutputValues.Count > 3)
            {
                output.Path3 = visitor.OutputValues[3];
            }

            return output;
        }
    }

}

/*
 * Builds a rolling-code read step. A primitive operand visitor collects operands from the
 * parameter, and they are assigned by position to the five slots Op1 through Op5.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class ReadRollingCodeCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var visitor = new PrimitiveOperandVisitor();
            node.Parameter.Accept(visitor);
            var step = new StepSystemFunctionReadRollingCode();
            // The operands keep the order in which the visitor collected them.
            List<Operand> operandsNotAlias = visitor.Operands;
            // Each check fills one more slot. Three operands set Op1 to Op3 and leave Op4 and Op5
            // unset, and a sixth or later operand is dropped without any error.
            if (operandsNotAlias.Count >= 1)
            {
                step.Op1 = operandsNotAlias[0];
            }
            if(operandsNotAlias.Count >= 2)
            {
                step.Op2 = operandsNotAlias[1];                    
            }
            if(operandsNotAlias.Count >= 3)
            {
                step.Op3 = operandsNotAlias[2];
            }
            if(operandsNotAlias.Count >= 4)
            {
                step.Op4 = operandsNotAlias[3];
            }
            if(operandsNotAlias.Count >= 5)
            {
                step.Op5 = operandsNotAlias[4];
            }
            return step;
        }
    }
}

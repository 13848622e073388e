/*
 * Supplies the 1 kHz creation hook for MethodInvokeAssignBase: the left side of the assignment
 * becomes the Target operand of a StepSystemFunction1KHz, and timeInMs becomes its TimeInMs.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    class MethodInvokeAssign : MethodInvokeAssignBase
    {
        protected override IQCodeStep Create1Khz(PrimitiveExpression lhs, MethodInvokeExpression rhs, IElement argElement, Operand timeInMs)
        {
            return new StepSystemFunction1KHz
            {
                Target = StepCreatorUtil.CreateOperand(lhs),
                TimeInMs = timeInMs,
            };
        }

    }
}

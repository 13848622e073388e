/*
 * Builds the NY6 1 kHz system-function step for a method-invoke assignment, taking the target
 * operand from the left-hand expression and the time from the given millisecond operand.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.AssignStepCreators
{
  internal class MethodInvokeAssign : MethodInvokeAssignBase
  {

    protected override IQCodeStep Create1Khz( PrimitiveExpression lhs, MethodInvokeExpression rhs, IElement argElement, Operand timeInMs )
    {
      var step = new StepSystemFunction1KHz();
      step.Target = StepCreatorUtil.CreateOperand( lhs );
      step.TimeInMs = timeInMs;
      return step;
    }

  }
}

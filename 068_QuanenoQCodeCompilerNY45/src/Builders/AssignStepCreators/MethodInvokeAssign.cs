/*
 * Builds the NY45 step for assigning a 1 kHz method call. The left-hand expression is converted
 * into the step's Target operand, and the time in milliseconds, already given as an Operand, is
 * passed through unchanged.
 */
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Builders;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators
{
    /// <summary>
    /// メソッド呼び出しを右辺値にとり、
    /// それを代入するステップを作成するステップクリエイター 
    /// </summary>
    internal sealed class MethodInvokeAssign : MethodInvokeAssignBase
    {
        protected override IQCodeStep Create1Khz(PrimitiveExpression lhs, MethodInvokeExpression rhs
            , IElement argElement, Operand timeInMs)
        {

            return new StepSystemFunction1KHz()
            {
                Target = StepCreatorUtil.CreateOperand(lhs),
                TimeInMs = timeInMs,
            };
        }
    }
}

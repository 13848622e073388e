/*
 * Turns a unary operator on a register or system variable into a NOT, increment or decrement step.
 * The operand is built by StepCreatorUtil and converted for NY9T, and the step takes the
 * operator's location. The base handler calls one of two hooks. The system-variable hook simply
 * reuses the register path.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class StepUnaryOperatorHandler : StepUnaryOperatorHandlerBase
    {
        protected override IQCodeStep CreateRegUnary(UnaryOperatorExpression unary, 
            PrimitiveExpression innerPrimitive)
        {
            // Only NOT, INCREMENT and DECREMENT are handled. Any other operator falls through and
            // returns null, meaning no step.
            if (unary.Id == OperatorId.NOT)
                return new StepVarOpNot(unary.Location, NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(innerPrimitive)));
            if (unary.Id == OperatorId.INCREMENT)
                return new StepVarOpInc(unary.Location, NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(innerPrimitive)));
            if (unary.Id == OperatorId.DECREMENT)
                return new StepVarOpDec(unary.Location, NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(innerPrimitive)));
            return null;
        }

        protected override IQCodeStep CreateSysVarUnary(ReservedWordId keyword, UnaryOperatorExpression unary)
        {
            // The inner expression is cast with "as", so a non-primitive operand reaches
            // CreateRegUnary as null.
            return CreateRegUnary(unary, unary.Expression as PrimitiveExpression);
        }
    }
}

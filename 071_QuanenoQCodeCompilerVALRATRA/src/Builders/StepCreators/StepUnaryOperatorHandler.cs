/*
 * Turns unary operator expressions into steps by overriding two hooks of
 * StepUnaryOperatorHandlerBase. For a register operand, NOT, ++ and -- become the not, increment
 * and decrement variable steps. On the SYSMETRO system variable, ++ and -- instead become tempo
 * increase and decrease steps.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class StepUnaryOperatorHandler : StepUnaryOperatorHandlerBase
    {
        protected override IQCodeStep CreateRegUnary(UnaryOperatorExpression unary, PrimitiveExpression innerPrimitive)
        {
            if (unary.Id == OperatorId.NOT) { return new StepVarOpNot(unary.Location, StepCreatorUtil.CreateOperand(innerPrimitive)); }
            if (unary.Id == OperatorId.PLUSPLUS) { return new StepVarOpInc(unary.Location, StepCreatorUtil.CreateOperand(innerPrimitive)); }
            if (unary.Id == OperatorId.MINUSMINUS) { return new StepVarOpDec(unary.Location, StepCreatorUtil.CreateOperand(innerPrimitive)); }
            // Any other operator id yields null, meaning no step is produced.
            return null;
        }

        protected override IQCodeStep CreateSysVarUnary(ReservedWordId keyword, UnaryOperatorExpression unary)
        {
            // Only SYSMETRO has special handling, and only for ++ and --.
            if (keyword == ReservedWordId.SYSMETRO)
            {
                if (unary.Id == OperatorId.PLUSPLUS) { return new StepSystemFunctionTempoInc(); }
                if (unary.Id == OperatorId.MINUSMINUS) { return new StepSystemFunctionTempoDec(); }
            }
            // Other system variables, and SYSMETRO with any other operator, fall back to register
            // handling. If the inner expression is not primitive, the as-cast passes null as
            // innerPrimitive.
            return CreateRegUnary(unary, unary.Expression as PrimitiveExpression);
        }
    }
}

/*
 * Compiles unary operator expressions into steps. Not, Inc and Dec on a register become variable
 * operation steps. Inc and Dec on the Tempo reserved word become dedicated tempo system-function
 * steps.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators {
    internal class StepUnaryOperatorHandler : StepUnaryOperatorHandlerBase {
        /// <summary>
        /// Each step keeps the unary expression's location. Any operator other than Not, Inc or Dec
        /// returns null.
        /// </summary>
        protected override IQCodeStep CreateRegUnary(UnaryOperatorExpression unary,PrimitiveExpression innerPrimitive) {
            if(unary.Id == OperatorId.Not){
               return new StepVarOpNot(unary.Location,StepCreatorUtil.CreateOperand(innerPrimitive));
            }
            if(unary.Id == OperatorId.Inc){
               return new StepVarOpInc(unary.Location,StepCreatorUtil.CreateOperand(innerPrimitive));
            }
            if(unary.Id == OperatorId.Dec){
               return new StepVarOpDec(unary.Location,StepCreatorUtil.CreateOperand(innerPrimitive));
            }
            return null;
        }

        /// <summary>
        /// Only Tempo with Inc or Dec is special-cased, and those steps are created without a
        /// location.
        /// </summary>
        protected override IQCodeStep CreateSysVarUnary(ReservedWordId keyword, UnaryOperatorExpression unary) {
            if(keyword == ReservedWordId.Tempo) {
                if(unary.Id == OperatorId.Inc) {
                    return new StepSystemFunctionTempoInc();
                } else if(unary.Id == OperatorId.Dec) {
                    return new StepSystemFunctionTempoDec();
                }
            }
            // Every other case falls back to register handling. The inner expression is cast with
            // "as", which yields null for a non-primitive operand.
            return CreateRegUnary(unary, unary.Expression as PrimitiveExpression);
        }
    }
}

/*
 * Turns a compound assignment with a number on the right into a step. It handles one case: the
 * reserved word Tempo on the left with a multiply or divide operator. Multiplying builds a
 * tempo-up step and dividing builds a tempo-down step, each carrying the number's value and its
 * source location. Identifier and port targets, and every other keyword or operator, produce null.
 */
using Quaneno.QCode.Compiler.Builders.StepCreators;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.AssignStepCreators
{
    internal class CompoundNumber : CompoundNumberBase
    {
        protected override IQCodeStep CreateByIdentifier(IdentifierToken lhs, Operator op, INumberToken rhs)
        {
            return null;
        }

        protected override IQCodeStep CreateByPort(PortToken lhs, Operator op, INumberToken rhs)
        {
            return null;
        }

        protected override IQCodeStep CreateByReserved(ReservedWordToken lhs, Operator op, INumberToken rhs)
        {
            // Mul and MulMul share one branch, as do Div and DivDiv, so the single and doubled
            // forms of each operator build the same step.
            if (op.OperatorType == OperatorId.Mul || op.OperatorType == OperatorId.MulMul)
            {
                if (lhs.Id == ReservedWordId.Tempo)
                {
                    return new StepSystemFunctionTempoUpData
                    {
                        Data = new Operand(rhs.Value) { Location = rhs.Location }
                    };
                }
            }
            else if (op.OperatorType == OperatorId.Div || op.OperatorType == OperatorId.DivDiv)
            {
                if (lhs.Id == ReservedWordId.Tempo)
                {
                    return new StepSystemFunctionTempoDownData
                    {
                        Data = new Operand(rhs.Value) { Location = rhs.Location }
                    };
                }
            }

            return null;
        }
    }
}

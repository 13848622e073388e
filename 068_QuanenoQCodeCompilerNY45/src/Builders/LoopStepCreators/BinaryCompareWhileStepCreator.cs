/*
 * Builds a StepWhileVarCompare from a while loop whose condition is a binary comparison between
 * exactly two primitive operands. Conditions of any other form produce null. Once the operator is
 * mapped, each body statement is passed to the shared IPathStepBuilder and collected into a
 * StepCollection that becomes the loop's Step.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators {
    internal class BinaryCompareWhileStepCreator : WhileStepCreatorBase {
        private readonly IPathStepBuilder _stepBuilder;

        public BinaryCompareWhileStepCreator(IPathStepBuilder stepBuilder) {
            _stepBuilder = stepBuilder;
        }

        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition) {
            // Returning null signals that this condition is not handled here, so non-binary
            // expressions are rejected at once.
            if(!(condition is BinaryOperatorExpression)) {
                return null;
            }

            // Non-primitive children are filtered out by OfType. A comparison with a nested
            // operand therefore leaves fewer than two primitives and is rejected.
            var ops = (condition as BinaryOperatorExpression).Expressions.OfType<PrimitiveExpression>();
            if(ops.Count() != 2) {
                return null;
            }
            OperatorId act = ((BinaryOperatorExpression)condition).Id;

            // Operand order follows the source: the first primitive is Lhs, the last is Rhs.
            PrimitiveExpression lhs = ops.First();
            PrimitiveExpression rhs = ops.Last();
            StepWhileVarCompare stepCompare = new StepWhileVarCompare { Lhs = StepCreatorUtil.CreateOperand(lhs), Rhs = StepCreatorUtil.CreateOperand(rhs) };
            // EQUAL, NOT_EQUAL, MORE, MORE_EQUAL, LESS and LESS_EQUAL map one-to-one onto
            // ConditionalOpType. Anything else returns null after the operands were already built.
            switch(act) {
                case OperatorId.EQUAL:
                    stepCompare.Op = ConditionalOpType.EQUAL;
                    break;
                case OperatorId.NOT_EQUAL:
                    stepCompare.Op = ConditionalOpType.NotEquals;
                    break;
                case OperatorId.MORE:
                    stepCompare.Op = ConditionalOpType.Greater;
                    break;
                case OperatorId.MORE_EQUAL:
                    stepCompare.Op = ConditionalOpType.GreaterOrEqual;
                    break;
                case OperatorId.LESS:
                    stepCompare.Op = ConditionalOpType.Less;
                    break;
                case OperatorId.LESS_EQUAL:
                    stepCompare.Op = ConditionalOpType.LessOrEqual;
                    break;
                default:
                    return null;
            }

            // The builder is called once per statement in order. A loop without statements gets an
            // empty collection.
            StepCollection collection = new StepCollection();
            foreach(var step in steps) {
                collection.Steps.Add(_stepBuilder.BuildStep(step));
            }
            stepCompare.Step = collection;
            return stepCompare;
        }
    }
}

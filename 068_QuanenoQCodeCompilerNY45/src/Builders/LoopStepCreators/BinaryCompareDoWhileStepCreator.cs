/*
 * Turns a do-while loop whose condition compares exactly two primitive operands with one of six
 * comparison operators into a StepDoWhileVarCompare. Any other condition shape returns null. The
 * loop body is compiled statement by statement through the injected IPathStepBuilder into a
 * StepCollection attached to the step.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators {
    internal class BinaryCompareDoWhileStepCreator : DoWhileStepCreatorBase {
        private readonly IPathStepBuilder _stepBuilder;
        public BinaryCompareDoWhileStepCreator(IPathStepBuilder stepBuilder) {
            _stepBuilder = stepBuilder;
        }
        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps,IExpression condition) {
            // A null result means this creator does not take the condition, so a non-binary
            // condition is turned away before anything is built.
            if(!(condition is BinaryOperatorExpression)) {
                return null;
            }

            // OfType keeps only primitive children. A non-primitive operand, such as a nested
            // expression, is dropped, the count falls below two, and null is returned.
            var ops = (condition as BinaryOperatorExpression).Expressions.OfType<PrimitiveExpression>();
            if(ops.Count() != 2) {
                return null;
            }
            OperatorId act =((BinaryOperatorExpression)condition).Id;

            // First and Last keep source order, so in "a < b" the operand a becomes Lhs and b
            // becomes Rhs.
            PrimitiveExpression lhs = ops.First();
            PrimitiveExpression rhs =  ops.Last();
            StepDoWhileVarCompare stepCompare = new StepDoWhileVarCompare() { Lhs = StepCreatorUtil.CreateOperand(lhs), Rhs = StepCreatorUtil.CreateOperand(rhs) };
            // Only the six comparison operators map onto ConditionalOpType. Any other operator
            // returns null, and the operands already created above are simply discarded.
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

            // Body statements are built in their given order. An empty body still yields an empty,
            // non-null collection.
            StepCollection collection = new StepCollection();
            foreach(var step in steps) {
                collection.Steps.Add(_stepBuilder.BuildStep(step));
            }
            stepCompare.Step = collection;
            return stepCompare;
        }
    }
}

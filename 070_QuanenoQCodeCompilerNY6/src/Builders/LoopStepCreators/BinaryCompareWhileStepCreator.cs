/*
 * Builds a StepWhileVarCompare for a while loop whose condition is one binary comparison between
 * two primitive operands. The operand shape and the operator are validated before the body is
 * touched, so a rejected condition returns null without building any step. Accepted loops get
 * their body built step by step through the shared path step builder.
 */
using Quaneno.QCode.Compiler.Builders;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Model.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators
{
    internal class BinaryCompareWhileStepCreator : WhileStepCreatorBase
    {
        IPathStepBuilder _stepBuilder;
        public BinaryCompareWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }
        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            var compare = condition as BinaryOperatorExpression;
            if (compare == null) return null;
            // Only primitive operands survive this filter; a side that is itself an expression is
            // not counted, so the exact-two check fails and null is returned.
            var exprs = compare.Expressions.OfType<PrimitiveExpression>();
            if (exprs.Count() != 2) return null;
            var opId = compare.Id;
            var lhs = exprs.First();
            var rhs = exprs.Last();
            var whileSteps = new StepWhileVarCompare()
            {
                Lhs = StepCreatorUtil.CreateOperand(lhs),
                Rhs = StepCreatorUtil.CreateOperand(rhs),
            };
            // Six comparison operators map to a ConditionalOpType; arithmetic or logical operators
            // fall to default and return null.
            switch (opId)
            {
                case OperatorId.GreaterEqual:
                    whileSteps.Op = ConditionalOpType.Greater_Equal;
                    break;
                case OperatorId.LessEqual:
                    whileSteps.Op = ConditionalOpType.Less_Equal;
                    break;
                case OperatorId.Equal:
                    whileSteps.Op = ConditionalOpType.Equal;
                    break;
                case OperatorId.NotEqual:
                    whileSteps.Op = ConditionalOpType.NotEqual;
                    break;
                case OperatorId.Greater:
                    whileSteps.Op = ConditionalOpType.Greater_Than;
                    break;
                case OperatorId.Less:
                    whileSteps.Op = ConditionalOpType.LessThan;
                    break;
                default:
                    return null;
            }
            // Each source step is built separately and added in order to the loop's
            // StepCollection.
            var stepCollection = new StepCollection();
            foreach(var s in steps){
                stepCollection.Steps.Add(_stepBuilder.BuildStep(s));
            }
            whileSteps.Step = stepCollection;
            return whileSteps;
        }
    }
}

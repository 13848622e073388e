/*
 * Turns a do-while loop whose condition compares exactly two primitive operands into a
 * StepDoWhileVarCompare. The condition is checked first, then its operator is mapped to a
 * ConditionalOpType, and only then is each body step built through the injected path step builder.
 * Any condition that fails these checks gives null and builds nothing.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Collections.Generic;
using System.Linq;


namespace Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators
{
    internal class BinaryCompareDoWhileStepCreator : DoWhileStepCreatorBase
    {
        IPathStepBuilder _stepBuilder;
        public BinaryCompareDoWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }
        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            var compare = condition as BinaryOperatorExpression;
            if (compare == null) return null;
            // OfType drops every operand that is not primitive, so a condition such as one side
            // being a nested operator expression leaves a single primitive and the count check
            // below returns null.
            var exprs = compare.Expressions.OfType<PrimitiveExpression>();
            if (exprs.Count() != 2) return null;
            var opId = compare.Id;
            var lhs = exprs.First();
            var rhs = exprs.Last();
            var stepCompare = new StepDoWhileVarCompare()
            {
                Lhs = StepCreatorUtil.CreateOperand(lhs),
                Rhs = StepCreatorUtil.CreateOperand(rhs),
            };
            // Only these six comparison operators are mapped; any other operator returns null
            // here, before any body step is built.
            switch (opId)
            {
                case OperatorId.GreaterEqual:
                    stepCompare.Op = ConditionalOpType.Greater_Equal;
                    break;
                case OperatorId.LessEqual:
                    stepCompare.Op = ConditionalOpType.Less_Equal;
                    break;
                case OperatorId.Equal:
                    stepCompare.Op = ConditionalOpType.Equal;
                    break;
                case OperatorId.NotEqual:
                    stepCompare.Op = ConditionalOpType.NotEqual;
                    break;
                case OperatorId.Greater:
                    stepCompare.Op = ConditionalOpType.Greater_Than;
                    break;
                case OperatorId.Less:
                    stepCompare.Op = ConditionalOpType.LessThan;
                    break;
                default:
                    return null;
            }
            // Body steps are built in the order given, so the compiled body keeps the source
            // order.
            var stepCollection = new StepCollection();
            foreach(var s in steps){
                stepCollection.Steps.Add(_stepBuilder.BuildStep(s));
            }
            stepCompare.Step = stepCollection;
            return stepCompare;
        }
    }
}

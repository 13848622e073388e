/*
 * Builds a StepWhileVarCompare for a while loop whose condition compares two primitive operands.
 * The condition must be a binary expression with exactly two primitive operands and one of the six
 * comparison operators; otherwise CreateStep returns null before any body step is built. Once the
 * condition is accepted, each body statement is passed in order to the step builder, and the
 * results are collected into one StepCollection that becomes the loop body.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    /// <summary>
    /// 変数を条件とする「while」。
    /// </summary>
    class BinaryCompareWhileStepCreator : WhileStepCreatorBase
    {
        IPathStepBuilder _stepBuilder;

        public BinaryCompareWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            this._stepBuilder = stepBuilder;
        }

        protected override IWhileStep CreateStep(IEnumerable<Quaneno.QCode.Syntax.IStep> steps, Quaneno.QCode.Syntax.IExpression condition)
        {
            var binary = condition as Quaneno.QCode.Syntax.BinaryOperatorExpression;
            if (null == binary)
            {
                return null;
            }

            var primitives = binary.Expressions.OfType<Quaneno.QCode.Syntax.PrimitiveExpression>();
            if (primitives.Count() != 2)
            {
                return null;
            }

            var id = binary.Id;
            var lhsPrim = primitives.First();
            var rhsPrim = primitives.Last();
            var step = new StepWhileVarCompare() { Lhs = StepCreatorUtil.CreateOperand(lhsPrim), Rhs = StepCreatorUtil.CreateOperand(rhsPrim) };
            // Only the six equality and ordering operators map onto ConditionalOpType. Any other
            // OperatorId hits default and the whole step is dropped, even though both operand
            // objects have already been created.
            switch (id)
            {
                case Quaneno.QCode.Syntax.OperatorId.Equal: step.Op = ConditionalOpType.Equal; break;
                case Quaneno.QCode.Syntax.OperatorId.NotEqual: step.Op = ConditionalOpType.NotEqual; break;
                case Quaneno.QCode.Syntax.OperatorId.GreaterEqual: step.Op = ConditionalOpType.GreaterEqual; break;
                case Quaneno.QCode.Syntax.OperatorId.Greater: step.Op = ConditionalOpType.Greater; break;
                case Quaneno.QCode.Syntax.OperatorId.Less: step.Op = ConditionalOpType.Less; break;
                case Quaneno.QCode.Syntax.OperatorId.LessEqual: step.Op = ConditionalOpType.LessEqual; break;
                default:
                    return null;
            }

            var substep = new StepCollection();
            foreach (var s in steps)
                substep.Steps.Add(_stepBuilder.BuildStep(s));

            step.Step = substep;

            return step;
        }
    }
}

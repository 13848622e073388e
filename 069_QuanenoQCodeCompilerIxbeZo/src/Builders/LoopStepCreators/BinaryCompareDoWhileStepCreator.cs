/*
 * Turns a do-while whose condition compares two primitive operands, such as a variable against a
 * number, into a StepDoWhileVarCompare step. CreateStep checks the condition's shape, converts
 * both operands through StepCreatorUtil, and maps the syntax operator onto ConditionalOpType. Only
 * after that does it build the loop body with the injected step builder. Any other shape or
 * operator yields null, and no body step is built.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    /// <summary>
    /// 変数同士の比較を条件とする「do while」。
    /// </summary>
    class BinaryCompareDoWhileStepCreator : DoWhileStepCreatorBase
    {
        private IPathStepBuilder _stepBuilder;

        public BinaryCompareDoWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            this._stepBuilder = stepBuilder;
        }

        protected override IDoWhileStep CreateStep(IEnumerable<Quaneno.QCode.Syntax.IStep> steps, Quaneno.QCode.Syntax.IExpression condition)
        {
            var binary = condition as Quaneno.QCode.Syntax.BinaryOperatorExpression;
            if(null==binary)
            {
                return null;
            }

            // OfType keeps only the primitive children, so requiring exactly two makes First and
            // Last distinct operands: in a < 10 they are a and 10. A nested expression on either
            // side leaves fewer than two primitives, and the method returns null.
            var primitives = binary.Expressions.OfType<Quaneno.QCode.Syntax.PrimitiveExpression>();
            if(primitives.Count()!=2)
            {
                return null;
            }

            var id = binary.Id;
            var lhsPrim = primitives.First();
            var rhsPrim = primitives.Last();
            var step = new StepDoWhileVarCompare() { Lhs = StepCreatorUtil.CreateOperand(lhsPrim), Rhs = StepCreatorUtil.CreateOperand(rhsPrim) };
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

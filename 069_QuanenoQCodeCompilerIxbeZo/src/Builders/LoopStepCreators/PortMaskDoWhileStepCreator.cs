/*
 * Builds a do-while step whose condition tests a register against a per-bit pattern, either
 * directly or under one not operator. Each pattern element becomes a StepPortMask: a literal 0 or
 * 1 becomes L0 or L1, the READ word becomes Read, and anything else is a wildcard. The register
 * operand and the mask list are set on the step before the body statements are compiled through
 * the path step builder and attached.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    class PortMaskDoWhileStepCreator : DoWhileStepCreatorBase
    {
        IPathStepBuilder _stepBuilder;

        public PortMaskDoWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }

        /// <summary>
        /// Returns null for any condition other than a register-bit expression or a single not
        /// around one.
        /// </summary>
        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            if (condition is RegBitValueExpression)
            {
                return createBareStep(steps, condition as RegBitValueExpression);
            }
            else
            {
                if (!(condition is UnaryOperatorExpression))
                {
                    return null;
                }
                UnaryOperatorExpression expr = condition as UnaryOperatorExpression;
                if (expr.Id != OperatorId.Not)
                {
                    return null;
                }
                if (!(expr.Expression is RegBitValueExpression))
                {
                    return null;
                }
                var step = createBareStep(steps, expr.Expression as RegBitValueExpression);
                // The negation is kept as a flag on the same step rather than as a separate
                // expression.
                step.IsInvert = true;
                return step;
            }
        }

        private StepDoWhileBase createBareStep(IEnumerable<IStep> steps, RegBitValueExpression condition)
        {
            // Masks follow the order of the pattern elements and are passed to the step in one
            // SetPortMasks call.
            List<StepPortMask> values = new List<StepPortMask>();
            foreach (IExpression expr in condition.ValueExpr.Expressions)
            {
                values.Add(ConvertToMaskValue(expr));
            }
            var w_step = new StepDoWhilePortMaskValue()
            {
                Op = StepCreatorUtil.CreateOperand(condition.RegExpr),
            };
            w_step.SetPortMasks(values);

            var substeps = new StepCollection();
            foreach (var step in steps)
            {
                substeps.Steps.Add(_stepBuilder.BuildStep(step));
            }
            w_step.Step = substeps;
            return w_step;
        }
        /// <summary>
        /// For example, an element 1 gives L1 at that number's location. An element 2 is neither 0
        /// nor 1, fails the READ test and becomes WildCard. A non-primitive element is a wildcard
        /// at once.
        /// </summary>
        static StepPortMask ConvertToMaskValue(IExpression expr)
        {
            PrimitiveExpression prim_expr = expr as PrimitiveExpression;
            if (prim_expr == null)
            {
                return new StepPortMask(PortMaskValueType.WildCard, expr.Location);
            }
            var num_token = prim_expr.InnerToken as INumberToken;
            if (num_token != null)
            {
                if (num_token.Value == 0)
                {
                    return new StepPortMask(PortMaskValueType.L0, num_token.Location);
                }
                else if (num_token.Value == 1)
                {
                    return new StepPortMask(PortMaskValueType.L1, num_token.Location);
                }
            }
            var token = prim_expr.InnerToken as ReservedWordToken;
            if (token != null && token.Id == ReservedWordId.READ)
            {
                return new StepPortMask(PortMaskValueType.Read, token.Location);
            }
            return new StepPortMask(PortMaskValueType.WildCard, prim_expr.Location);
        }
    }
}

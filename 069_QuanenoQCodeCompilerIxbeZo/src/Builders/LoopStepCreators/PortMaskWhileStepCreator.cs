/*
 * Translates a register-bit condition, optionally under one not, into a StepWhilePortMaskValue.
 * This is the while-loop form of the do-while port-mask creator. The masks come from the pattern
 * elements and the body from the path step builder. Pattern elements map 0 to L0, 1 to L1, READ to
 * Read, and everything else to WildCard.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    class PortMaskWhileStepCreator : WhileStepCreatorBase
    {
        IPathStepBuilder _stepBuilder;

        public PortMaskWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }

        /// <summary>
        /// Only the register-bit shape and the not register-bit shape are accepted; double negation
        /// and any other operator give null.
        /// </summary>
        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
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
                // The not is recorded as IsInvert on the step instead of being compiled as its own
                // expression.
                step.IsInvert = true;
                return step;
            }
        }

        private StepWhileBase createBareStep(IEnumerable<IStep> steps, RegBitValueExpression expr)
        {
            List<StepPortMask> values = new List<StepPortMask>();
            // One mask is made per pattern element, in source order.
            foreach (IExpression val_expr in expr.ValueExpr.Expressions)
            {
                values.Add(ConvertToMaskValue(val_expr));
            }
            var w_step = new StepWhilePortMaskValue()
            {
                Op = StepCreatorUtil.CreateOperand(expr.RegExpr),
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
        /// A number token is tested before a reserved word. A number other than 0 or 1, such as 5,
        /// goes on to the READ test, fails it and becomes WildCard.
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
            return new StepPortMask(PortMaskValueType.WildCard, expr.Location);
        }
    }
}

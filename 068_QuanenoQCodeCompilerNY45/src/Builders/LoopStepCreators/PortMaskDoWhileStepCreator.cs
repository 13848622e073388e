/*
 * Converts a do-while loop whose condition tests register bits against a value pattern, optionally
 * negated with Not, into a StepDoWhilePortMaskValue. The value pattern is converted entry by entry
 * into port masks of zero, one, Half or error, which fill the four pin slots from pin 3 down. The
 * register expression becomes the step's operand, and the body steps are built through the
 * injected path step builder.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators
{
    internal class PortMaskDoWhileStepCreator : DoWhileStepCreatorBase
    {
        private IPathStepBuilder _stepBuilder;
        public PortMaskDoWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }
        /// <summary>
        /// Accepts a bare register-bit condition or Not around one; any other condition gives null.
        /// </summary>
        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            if(condition is RegBitValueExpression)
            {
                return createBareDoWhileStep(steps, condition as RegBitValueExpression);
            }
            if(condition is UnaryOperatorExpression)
            {
                UnaryOperatorExpression ue = condition as UnaryOperatorExpression;
                if(ue.Id != OperatorId.Not)
                {
                    return null;
                }

                if(!(ue.Expression is RegBitValueExpression))
                {
                    return null;
                }

                // Inversion is applied after the bare step is built, so both forms share one
                // construction path.
                var doWhileStep = createBareDoWhileStep(steps, ue.Expression as RegBitValueExpression);
                doWhileStep.IsInvert = true;
                return doWhileStep;
            }
            return null;
        }

        /// <summary>
        /// Masks are stored in reverse pin order: values (1, 0, Half) set Pin3 to One, Pin2 to Zero
        /// and Pin1 to Half, and leave Pin0 unset. Entries beyond the fourth are converted but not
        /// stored.
        /// </summary>
        private StepDoWhileBase createBareDoWhileStep(IEnumerable<IStep> steps, RegBitValueExpression condition)
        {
            var masks = new List<StepPortMask>();
            foreach(var valueExpr in condition.ValueExpr.Expressions)
            {
                masks.Add(ConvertToMaskValue(valueExpr));
            }

            var doWhileRegBitStep = new StepDoWhilePortMaskValue {
                Op = StepCreatorUtil.CreateOperand(condition.RegExpr)
            };
            if(masks.Count > 0)
            {
                doWhileRegBitStep.Pin3Mask = masks[0];
            }
            if(masks.Count > 1)
            {
                doWhileRegBitStep.Pin2Mask = masks[1];
            }
            if(masks.Count > 2)
            {
                doWhileRegBitStep.Pin1Mask = masks[2];
            }
            if(masks.Count > 3)
            {
                doWhileRegBitStep.Pin0Mask = masks[3];
            }

            // The body is built after the masks, and only once the condition has been accepted.
            StepCollection bodyStep = new StepCollection();
            foreach(IStep step in steps)
            {
                bodyStep.Steps.Add(_stepBuilder.BuildStep(step));
            }

            doWhileRegBitStep.Step = bodyStep;
            return doWhileRegBitStep;
        }

        /// <summary>
        /// Never returns null: anything other than the literals 0 and 1 or the Half word becomes an
        /// Error mask, keeping its location for later reporting.
        /// </summary>
        private static StepPortMask ConvertToMaskValue(IExpression expr)
        {
            var expr_primitive = expr as PrimitiveExpression;
            if(expr_primitive == null)
            {
                return new StepPortMask(PortMaskValueType.Error, expr.Location);
            }

            // A number other than 0 or 1, such as 2, falls through to the Error result.
            INumberToken intToken = expr_primitive.InnerToken as INumberToken;
            if(intToken != null)
            {
                if(intToken.Value == 0)
                {
                    return new StepPortMask(PortMaskValueType.Zero, intToken.Location);
                }

                if(intToken.Value == 1)
                {
                    return new StepPortMask(PortMaskValueType.One, intToken.Location);
                }
            }
            var halfReservedWord = expr_primitive.InnerToken as ReservedWordToken;
            if(halfReservedWord != null && halfReservedWord.Id == ReservedWordId.Half)
            {
                return new StepPortMask(PortMaskValueType.Half, (halfReservedWord).Location);
            }

            return new StepPortMask(PortMaskValueType.Error, expr.Location);
        }
    }
}

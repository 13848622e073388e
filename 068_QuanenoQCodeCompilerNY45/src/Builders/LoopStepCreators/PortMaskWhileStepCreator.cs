/*
 * Converts a while loop whose condition compares register bits with a value pattern, possibly
 * negated with Not, into a StepWhilePortMaskValue. It follows the do-while port mask creator with
 * While step types. Each pattern entry becomes a port mask of zero, one, Half or error, placed
 * into the pin slots starting at pin 3. The register expression becomes the step's operand, and
 * the body is assembled through the injected path step builder.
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
    class PortMaskWhileStepCreator : WhileStepCreatorBase
    {
        private IPathStepBuilder _stepBuilder;
        public PortMaskWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }
        /// <summary>
        /// Only a register-bit expression, or Not applied to one, produces a step; other conditions
        /// return null.
        /// </summary>
        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            if(condition is RegBitValueExpression)
            {
                return createBareWhileStep(steps, condition as RegBitValueExpression);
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

                // The bare builder is reused, and negation simply sets IsInvert on its result.
                var whileStep = createBareWhileStep(steps, ue.Expression as RegBitValueExpression);
                whileStep.IsInvert = true;
                return whileStep;
            }
            return null;
        }

        /// <summary>
        /// The first pattern value goes to Pin3 and the fourth to Pin0. For example (0, 1) fills
        /// Pin3 with Zero and Pin2 with One, and Pin1 and Pin0 stay unset. A fifth or later value
        /// is not stored.
        /// </summary>
        private StepWhileBase createBareWhileStep(IEnumerable<IStep> steps, RegBitValueExpression expr)
        {
            var masks = new List<StepPortMask>();
            foreach(var valueExpr in expr.ValueExpr.Expressions)
            {
                masks.Add(ConvertToMaskValue(valueExpr));
            }

            var regBitStep = new StepWhilePortMaskValue {
                Op = StepCreatorUtil.CreateOperand(expr.RegExpr)
            };
            if(masks.Count > 0)
            {
                regBitStep.Pin3Mask = masks[0];
            }
            if(masks.Count > 1)
            {
                regBitStep.Pin2Mask = masks[1];
            }
            if(masks.Count > 2)
            {
                regBitStep.Pin1Mask = masks[2];
            }
            if(masks.Count > 3)
            {
                regBitStep.Pin0Mask = masks[3];
            }

            // Body conversion follows mask setup and happens only for accepted conditions.
            StepCollection bodyStep = new StepCollection();
            foreach(IStep step in steps)
            {
                bodyStep.Steps.Add(_stepBuilder.BuildStep(step));
            }

            regBitStep.Step = bodyStep;
            return regBitStep;
        }

        /// <summary>
        /// Always returns a mask: non-primitive expressions, numbers other than 0 or 1, and
        /// reserved words other than Half all map to Error with a source location.
        /// </summary>
        private static StepPortMask ConvertToMaskValue(IExpression expr)
        {
            var expr_primitive = expr as PrimitiveExpression;
            if(expr_primitive == null)
            {
                return new StepPortMask(PortMaskValueType.Error, expr.Location);
            }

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
            // A reserved word is accepted only when it is Half; other reserved words end as Error.
            if(halfReservedWord != null && halfReservedWord.Id == ReservedWordId.Half)
            {
                return new StepPortMask(PortMaskValueType.Half, (halfReservedWord).Location);
            }

            return new StepPortMask(PortMaskValueType.Error, expr.Location);
        }
    }
}

/*
 * Builds while-loop steps whose condition checks a register operand against a list of per-pin mask
 * values, optionally negated with Not. The flow matches the do-while port-mask creator, but it
 * produces StepWhilePortMask. CreateStep unwraps the condition. createBareStep converts the mask
 * entries, assigns them to pins and wraps the body in a StepSetMacro built with the shared
 * PathStepBuilder. Unsupported shapes return null.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.NY9T.Builders.LoopStepCreators
{    
    internal class PortMaskWhileStepCreator : WhileStepCreatorBase
    {
        /// <summary>
        /// Builder for the loop body steps, supplied at construction.
        /// </summary>
        PathStepBuilder _stepBuilder;
        public PortMaskWhileStepCreator(PathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }

        /// <summary>
        /// Bare register-bit conditions build a normal step; Not over one builds the same step with
        /// IsInvert set; anything else returns null.
        /// </summary>
        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            if (condition is RegBitValueExpression)
            {
                return createBareStep(steps, condition as RegBitValueExpression);
            }
            else if (condition is UnaryOperatorExpression)
            {
                UnaryOperatorExpression expr = condition as UnaryOperatorExpression;
                if (expr.Id != OperatorId.Not)
                    return null;
                if (!(expr.Expression is RegBitValueExpression))
                    return null;

                StepWhileBase ret = createBareStep(steps, (expr.Expression as RegBitValueExpression));
                // createBareStep here never returns null, so the flag can be set directly.
                ret.IsInvert = true;
                return ret;
            }
            return null;
        }

        private StepWhileBase createBareStep(IEnumerable<IStep> steps, RegBitValueExpression condition)
        {
            List<StepPortMask> values = new List<StepPortMask>();

            // Mask entries are converted one by one and kept in source order for the pin
            // assignment below.
            foreach (var step in condition.ValueExpr.Expressions)
            {
                values.Add(ConvertToMaskValue(step));
            }

            StepWhilePortMask ret = new StepWhilePortMask()
            {
                Op = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(condition.RegExpr))
            };

            // The first entry goes to Pin3 and the fourth to Pin0; for example 0, 1 sets Pin3
            // Value0 and Pin2 Value1 and leaves Pin1 and Pin0 unset. Any fifth or later entry is
            // dropped.
            if (values.Count > 0)
                ret.Pin3Mask = values[0];
            if (values.Count > 1)
                ret.Pin2Mask = values[1];
            if (values.Count > 2)
                ret.Pin1Mask = values[2];
            if (values.Count > 3)
                ret.Pin0Mask = values[3];

            var macro = new StepSetMacro();
            foreach (IStep step in steps)
            {
                macro.Steps.Add(_stepBuilder.BuildStep(step));
            }

            ret.Step = macro;
            return ret;
        }

        /// <summary>
        /// Any value that is not a 0 or 1 literal or the X word falls back to Invalid, keeping its
        /// source location.
        /// </summary>
        private static StepPortMask ConvertToMaskValue(IExpression expr)
        {
            var prmExpr = expr as PrimitiveExpression;
            if (prmExpr == null)
            {
                return new StepPortMask(PortMaskValueType.Invalid, ((IElement)expr).Location);
            }
            // Only the numeric values 0 and 1 are recognized; other numbers drop through to the
            // checks below.
            var numToken = prmExpr.InnerToken as INumberToken;
            if (numToken != null)
            {
                if (numToken.Value == 0)
                {
                    return new StepPortMask(PortMaskValueType.Value0, ((IElement)numToken).Location);
                }
                else if (numToken.Value == 1)
                {
                    return new StepPortMask(PortMaskValueType.Value1, ((IElement)numToken).Location);
                }
            }

            // Of the reserved words, only Any_X is accepted as a mask value.
            var charToken = prmExpr.InnerToken as ReservedWordToken;
            if (charToken != null)
            {
                if (charToken.Id == ReservedWordId.Any_X)
                {
                    return new StepPortMask(PortMaskValueType.X, charToken.Location);
                }
            }
            return new StepPortMask(PortMaskValueType.Invalid, ((IElement)expr).Location);
        }
    }
}

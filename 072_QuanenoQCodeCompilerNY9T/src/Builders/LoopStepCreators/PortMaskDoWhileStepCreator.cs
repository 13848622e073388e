/*
 * Builds do-while steps whose condition checks a register operand against a list of per-pin mask
 * values, optionally negated with Not. CreateStep unwraps the condition. createBareStep converts
 * each mask entry, assigns the entries to pins, and wraps the body steps in a StepSetMacro built
 * with the shared PathStepBuilder. Unsupported condition shapes return null.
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
    internal class PortMaskDoWhileStepCreator : DoWhileStepCreatorBase
    {
        PathStepBuilder _stepBuilder;
        public PortMaskDoWhileStepCreator(PathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }

        /// <summary>
        /// Only a register-bit value expression, bare or under Not, is accepted; other conditions
        /// return null.
        /// </summary>
        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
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

                StepDoWhileBase ret = createBareStep(steps, (expr.Expression as RegBitValueExpression));
                // createBareStep in this class returns a new step on every path, so IsInvert is
                // set without a null check.
                ret.IsInvert = true;
                return ret;
            }
            return null;
        }

        private StepDoWhileBase createBareStep(IEnumerable<IStep> steps, RegBitValueExpression condition)
        {
            List<StepPortMask> values = new List<StepPortMask>();

            // Each entry of the value list becomes one StepPortMask, in source order.
            foreach (var step in condition.ValueExpr.Expressions)
            {
                values.Add(ConvertToMaskValue(step));
            }

            StepDoWhilePortMask ret = new StepDoWhilePortMask()
            {
                Op = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(condition.RegExpr))
            };

            // Entries fill the pins from 3 down to 0: values 1, X, 0 give Pin3 Value1, Pin2 X and
            // Pin1 Value0, and leave Pin0 unset. Entries past the fourth are ignored.
            if (values.Count > 0)
                ret.Pin3Mask = values[0];
            if (values.Count > 1)
                ret.Pin2Mask = values[1];
            if (values.Count > 2)
                ret.Pin1Mask = values[2];
            if (values.Count > 3)
                ret.Pin0Mask = values[3];

            // The body is built after the condition, so any exception from the operand converter
            // comes before any body step is built.
            var macro = new StepSetMacro();
            foreach (IStep step in steps)
            {
                macro.Steps.Add(_stepBuilder.BuildStep(step));
            }

            ret.Step = macro;
            return ret;
        }

        /// <summary>
        /// Maps a mask entry to Value0, Value1 or X. Anything else, such as the number 2 or an
        /// identifier, becomes Invalid with the entry's location instead of throwing.
        /// </summary>
        private static StepPortMask ConvertToMaskValue(IExpression expr)
        {
            var prmExpr = expr as PrimitiveExpression;
            if (prmExpr == null)
            {
                return new StepPortMask(PortMaskValueType.Invalid, ((IElement)expr).Location);
            }
            var numToken = prmExpr.InnerToken as INumberToken;
            if (numToken != null)
            {
                // A number other than 0 or 1 falls through to the reserved-word check, fails it,
                // and ends as Invalid.
                if (numToken.Value == 0)
                {
                    return new StepPortMask(PortMaskValueType.Value0, ((IElement)numToken).Location);
                }
                else if (numToken.Value == 1)
                {
                    return new StepPortMask(PortMaskValueType.Value1, ((IElement)numToken).Location);
                }
            }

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

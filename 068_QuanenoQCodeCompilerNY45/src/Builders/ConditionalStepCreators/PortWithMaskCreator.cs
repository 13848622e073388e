/*
 * Builds StepConditionalPortWithMask steps for conditions that test a register against a list of
 * per-pin mask values, used either directly or negated with Neg. createBareStep turns each listed
 * value into a StepPortMask, assigns them to pins from Pin3 downward and then attaches the node's
 * branches. The negated form swaps the resulting true and false branches.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.NY45.Builders.ConditionalStepCreators
{
    internal class PortWithMaskCreator : ConditionalStepCreatorBase
    {
        public PortWithMaskCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder)
        {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = default(IQCodeStep);

            var token = node.Expression;
            if (token is RegBitValueExpression)
            {
                step = createBareStep((RegBitValueExpression)token, node);

                // createBareStep has no failure path, so a register-bit expression is always
                // accepted here.
                return true;
            }
            if (token is UnaryOperatorExpression)
            {
                var unary = token as UnaryOperatorExpression;
                if (unary.Id != OperatorId.Neg)
                    return false;
                if (!(unary.Expression is RegBitValueExpression))
                    return false;

                var maskStep = createBareStep(unary.Expression as RegBitValueExpression, node);
                if (maskStep == null)
                    return false;

                // Invert the true/false path
                var tmpPath = maskStep.TruePath;
                var tmpPathModel = maskStep.FalsePath;
                maskStep.TruePath = tmpPathModel;
                maskStep.FalsePath = tmpPath;

                var tmpSteps = maskStep.TrueSteps;
                var tmpFalseSteps = maskStep.FalseSteps;
                maskStep.TrueSteps = tmpFalseSteps;
                maskStep.FalseSteps = tmpSteps;

                // When the original step had no false branch, the swap empties the true side. A
                // StepSetMacro is added to keep that branch non-empty.
                if (maskStep.TruePath == null && maskStep.TrueSteps == null)
                {
                    maskStep.AddTruePathStep(new StepSetMacro());
                }

                step = maskStep;
                return true;
            }

            return false;
        }

        private StepConditionalBase createBareStep(RegBitValueExpression expr, IConditionalStep node)
        {
            var list = new List<StepPortMask>();
            // Values map in list order to Pin3, Pin2, Pin1 and Pin0. Three values set Pin3 through
            // Pin1 and leave Pin0 unset, while a fifth or later value is converted but never
            // assigned.
            foreach (var maskExpr in expr.ValueExpr.Expressions)
            {
                list.Add(ConvertToMaskValue(maskExpr));
            }
            var step = new StepConditionalPortWithMask
            {
                Op = StepCreatorUtil.CreateOperand(expr.RegExpr),
            };
            if (list.Count > 0) step.Pin3Mask = list[0];
            if (list.Count > 1) step.Pin2Mask = list[1];
            if (list.Count > 2) step.Pin1Mask = list[2];
            if (list.Count > 3) step.Pin0Mask = list[3];

            BuildSubStep(node, step);

            return step;
        }

        /// <summary>
        /// Only the literals 0 and 1 become BitZero and BitOne, and the star reserved word becomes
        /// Toggle. Anything else, including a number such as 2 or a non-primitive expression, falls
        /// through to DontCare.
        /// </summary>
        private static StepPortMask ConvertToMaskValue(IExpression expr)
        {
            var priExpr = expr as PrimitiveExpression;
            if (priExpr == null)
                return new StepPortMask(PortMaskValueType.DontCare, expr.Location);

            var numToken = priExpr.InnerToken as INumberToken;
            if (numToken != null)
            {
                if (numToken.Value == 0)
                    return new StepPortMask(PortMaskValueType.BitZero, numToken.Location);
                if (numToken.Value == 1)
                    return new StepPortMask(PortMaskValueType.BitOne, numToken.Location);
            }

            var reservedToken = priExpr.InnerToken as ReservedWordToken;
            if (reservedToken != null && reservedToken.Id == ReservedWordId.StarSymbol)
            {
                return new StepPortMask(PortMaskValueType.Toggle, reservedToken.Location);
            }

            // This fallback uses the whole expression's location, while the matched cases above
            // use the token's own location.
            return new StepPortMask(PortMaskValueType.DontCare, expr.Location);
        }
    }
}

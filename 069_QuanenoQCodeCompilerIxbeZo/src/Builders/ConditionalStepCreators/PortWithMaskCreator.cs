/*
 * Builds a StepConditionalPortWithMask from a register-bit-value condition, or from a `not`
 * applied to one, in which case the built step's true and false branches are swapped. The register
 * expression becomes the step's operand. Each element of the value list becomes a StepPortMask, in
 * list order, before the step is passed to the base class's BuildSubStep.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.ConditionalStepCreators
{
    internal class PortWithMaskCreator : ConditionalStepCreatorBase
    {
        #region - Constructor -

        public PortWithMaskCreator(PathStepBuilder builder)
            : base(builder)
        {
        }

        #endregion

        #region - Override Methods -

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            IExpression expr = node.Expression;
            if (expr is RegBitValueExpression)
            {
                step = createBareStep(expr as RegBitValueExpression, node);
                return step != null;
            }
            else if (expr is UnaryOperatorExpression)
            {
                step = null;
                var uoe = expr as UnaryOperatorExpression;

                if (uoe.Id != OperatorId.not)
                    return false;

                if (uoe.Expression is RegBitValueExpression == false)
                    return false;

                // createBareStep has no path that returns null, so its result is used without a
                // check. The swap follows the BuildSubStep call made inside it.
                var stpStep = createBareStep(uoe.Expression as RegBitValueExpression, node);

                var truePath = stpStep.TruePath;
                stpStep.TruePath = stpStep.FalsePath;
                stpStep.FalsePath = truePath;

                var trueSteps = stpStep.TrueSteps;
                stpStep.TrueSteps = stpStep.FalseSteps;
                stpStep.FalseSteps = trueSteps;

                // If the swap leaves no true branch, an empty StepCollection is added as one.
                if (stpStep.TruePath == null && stpStep.TrueSteps == null)
                {
                    stpStep.AddTruePathStep(new StepCollection());
                }

                step = stpStep;
                return true;
            }

            step = null;
            return false;
        }

        #endregion

        #region - Method -

        private StepConditionalBase createBareStep(RegBitValueExpression expr, IConditionalStep node)
        {
            var elementMask = new List<StepPortMask>();
            // One mask per value element, in source order; for example `1, 0, toggle, 2` gives On,
            // Off, Toggle, Underbar.
            foreach (var mask in expr.ValueExpr.Expressions)
            {
                elementMask.Add(ConvertToMaskValue(mask));
            }

            var step = new StepConditionalPortWithMask
                       {
                           Op = StepCreatorUtil.CreateOperand(expr.RegExpr)
                       };
            step.SetPortMasks(elementMask);
            BuildSubStep(node, step);
            return step;
        }

        /// <summary>
        /// Anything other than 0, 1 or the toggle keyword maps to Underbar, including non-primitive
        /// expressions and other numbers.
        /// </summary>
        private static StepPortMask ConvertToMaskValue(IExpression expr)
        {
            var prim = expr as PrimitiveExpression;
            if (prim == null)
                return new StepPortMask(PortMaskValueType.Underbar, expr.Location);
            
            var numToken = prim.InnerToken as INumberToken;
            if (numToken != null)
            {
                // Numbers other than 0 and 1 skip both branches and go on to the reserved-word
                // check, which they fail.
                if (numToken.Value == 0)
                    return new StepPortMask(PortMaskValueType.Off, numToken.Location);
                else if (numToken.Value == 1)
                    return new StepPortMask(PortMaskValueType.On, numToken.Location);
            }

            var resToken = prim.InnerToken as ReservedWordToken;
            if(resToken != null && resToken.Id == ReservedWordId.toggle)
                return new StepPortMask(PortMaskValueType.Toggle, resToken.Location);
            
            return new StepPortMask(PortMaskValueType.Underbar, prim.Location);
        }

        #endregion
    }
}

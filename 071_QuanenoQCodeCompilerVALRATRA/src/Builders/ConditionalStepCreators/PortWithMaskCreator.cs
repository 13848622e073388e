/*
 * Builds the VALRATRA conditional step for a port compared with a pin mask list. TryCreate reads
 * the condition through TryGetPortMask, which strips at most one "!", takes the port as an operand
 * and converts each list item into a mask. The step then gets its sub-steps and, if the condition
 * was negated, is inverted. The loop condition reader calls TryGetPortMask directly.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.ConditionalStepCreators
{
    /// <summary>
    /// A port compared with a pin mask list, "if (pa == [1, 0, x, 1])", optionally negated with
    /// "!". The masks are written pin 3 first.
    /// </summary>
    internal class PortWithMaskCreator : ConditionalStepCreatorBase
    {
        public PortWithMaskCreator(PathStepBuilder builder)
            : base(builder)
        {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            // The out step is cleared first so it is null on every false return.
            step = null;
            Operand port;
            List<StepPortMask> masks;
            bool invert;
            if (!TryGetPortMask(node.Expression, out port, out masks, out invert))
                return false;

            var conditional = new StepConditionalPortWithMask { Op = port };
            conditional.SetPortMasks(masks);
            BuildSubStep(node, conditional);
            // Inversion is applied to the finished step, after its sub-steps are attached.
            if (invert)
                Invert(conditional);
            step = conditional;
            return true;
        }

        /// <summary>
        /// Reads "port == [..]" or "!(port == [..])". Each mask is 0 (OFF), 1 (ON) or x (X, not
        /// compared); anything else becomes UNKNOWN at its location, which the step reports.
        /// </summary>
        internal static bool TryGetPortMask(IExpression condition, out Operand port, out List<StepPortMask> masks, out bool invert)
        {
            port = null;
            masks = null;
            invert = false;

            var unary = condition as UnaryOperatorExpression;
            if (unary != null)
            {
                // A unary operator other than "!" is not this form, and the wrapped expression is
                // not examined.
                if (unary.Id != OperatorId.NOT)
                    return false;
                invert = true;
                condition = unary.Expression;
            }
            var expr = condition as RegBitValueExpression;
            if (expr == null)
                return false;

            port = StepCreatorUtil.CreateOperand(expr.RegExpr);
            // A register expression that gives no operand declines the whole condition.
            if (port == null)
                return false;
            // The masks keep list order, so "[1, 0, x, 1]" gives ON, OFF, X, ON; an empty list
            // gives no masks but still succeeds.
            masks = expr.ValueExpr.Expressions.Select(ConvertToMaskValue).ToList();
            return true;
        }

        private static StepPortMask ConvertToMaskValue(IExpression expr)
        {
            var primitive = expr as PrimitiveExpression;
            // A non-primitive item, such as a nested expression, has no token and falls through to
            // UNKNOWN.
            var token = primitive == null ? null : primitive.InnerToken;
            var number = token as INumberToken;
            var keyword = token as ReservedWordToken;
            if ((number != null && number.Value == 0) || (keyword != null && keyword.Id == ReservedWordId.ZERO))
                return new StepPortMask(PortMaskValueType.OFF, token.Location);
            if ((number != null && number.Value == 1) || (keyword != null && keyword.Id == ReservedWordId.ONE))
                return new StepPortMask(PortMaskValueType.ON, token.Location);
            if (keyword != null && keyword.Id == ReservedWordId.SWITCH_MASK_X)
                return new StepPortMask(PortMaskValueType.X, token.Location);
            // Unknown items use the expression's location because the token may be null; an item
            // "2" becomes UNKNOWN here.
            return new StepPortMask(PortMaskValueType.UNKNOWN, expr.Location);
        }
    }
}

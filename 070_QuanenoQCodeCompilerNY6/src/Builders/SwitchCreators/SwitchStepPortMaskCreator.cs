/*
 * Handles a switch on a register-bit-value expression. It builds a StepSwitchPortWithMask from the
 * register operand and up to four pin masks taken from the value list. Once the expression has the
 * right type the method returns true, even when some masks are errors.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Model;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.NY6.Builders.SwitchCreators
{
    class SwitchStepPortMaskCreator : ISwitchStepCreator {
        public bool TryCreate(QCode.Syntax.Steps.SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var expr = node.Expression as QCode.Syntax.RegBitValueExpression;
            if (expr == null) return false;
            Operand op = StepCreatorUtil.CreateOperand(expr.RegExpr);
            var masks = this.ConvertToMask(expr.ValueExpr.Expressions);
            StepSwitchPortWithMask ss = new StepSwitchPortWithMask() { Op = op };
            // Masks are assigned from the highest pin down, so the first value goes to Pin3. For
            // example, "(1,0)" gives Pin3 High and Pin2 Low, while Pin1 and Pin0 stay unset.
            // Values after the fourth are ignored.
            if (masks.Count > 0) ss.Pin3Mask = masks[0];
            if (masks.Count > 1) ss.Pin2Mask = masks[1];
            if (masks.Count > 2) ss.Pin1Mask = masks[2];
            if (masks.Count > 3) ss.Pin0Mask = masks[3];
            step = ss;
            return true;
        }

        /// <summary>
        /// Converts each value to one mask in order: ZERO gives Low and ONE gives High. Anything
        /// else, including a non-primitive expression or another token, gives an Error mask at that
        /// item's location and does not throw.
        /// </summary>
        private List<StepPortMask> ConvertToMask(IEnumerable<IExpression> exprs)
        {
            var ret = new List<StepPortMask>();
            foreach (var e in exprs)
            {
                var expr = e as QCode.Syntax.PrimitiveExpression;
                if (expr == null) {
                    ret.Add(new StepPortMask(PortMaskValueType.Error, e.Location));
                    continue;
                }
                var token = expr.InnerToken as ReservedWordToken;
                if (token == null)
                { ret.Add(new StepPortMask(PortMaskValueType.Error, expr.Location)); continue; }
                if (token.Id == ReservedWordId.ZERO) ret.Add(new StepPortMask(PortMaskValueType.Low, token.Location));
                else if (token.Id == ReservedWordId.ONE) ret.Add(new StepPortMask(PortMaskValueType.High, token.Location));
                else ret.Add(new StepPortMask(PortMaskValueType.Error, token.Location));
            }
            return ret;
        }
    }
}

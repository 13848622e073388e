using System.Collections.Generic;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.SwitchCreators
{
    /// <summary>
    /// A switch on a port with a pin mask, written pin 3 first. Each entry is D, a pin whose data
    /// selects the path (COMPARE, counted in the switch mask), or X, a pin left out (ON, as the
    /// step accepts only ON and COMPARE). Pins not written stay INVALID, which the step skips.
    /// </summary>
    class SwitchStepPortMaskCreator : ISwitchStepCreator
    {
        public bool TryCreate(SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var expr = node.Expression as RegBitValueExpression;
            if (expr == null)
                return false;

            var masks = convertToMask(expr.ValueExpr.Expressions);
            var ss = new StepSwitchPortWithMask()
            {
                Op = StepCreatorUtil.CreateOperand(expr.RegExpr),
                Pin0Mask = new StepPortMask(PortMaskValueType.INVALID, expr.Location),
                Pin1Mask = new StepPortMask(PortMaskValueType.INVALID, expr.Location),
                Pin2Mask = new StepPortMask(PortMaskValueType.INVALID, expr.Location),
                Pin3Mask = new StepPortMask(PortMaskValueType.INVALID, expr.Location)
            };
            if (masks.Count > 0) ss.Pin3Mask = masks[0];
            if (masks.Count > 1) ss.Pin2Mask = masks[1];
            if (masks.Count > 2) ss.Pin1Mask = masks[2];
            if (masks.Count > 3) ss.Pin0Mask = masks[3];
            step = ss;
            return true;
        }

        /// <summary>
        /// Anything but D or X becomes an error entry at its location, which the step reports.
        /// </summary>
        private List<StepPortMask> convertToMask(IEnumerable<IExpression> exprs)
        {
            var ret = new List<StepPortMask>();
            foreach (var e in exprs)
            {
                var token = (e as PrimitiveExpression)?.InnerToken as ReservedWordToken;
                if (token == null)
                    ret.Add(new StepPortMask(PortMaskValueType.Error, e.Location));
                else if (token.Id == ReservedWordId.SWITCH_MASK_D)
                    ret.Add(new StepPortMask(PortMaskValueType.COMPARE, token.Location));
                else if (token.Id == ReservedWordId.SWITCH_MASK_X)
                    ret.Add(new StepPortMask(PortMaskValueType.ON, token.Location));
                else
                    ret.Add(new StepPortMask(PortMaskValueType.Error, token.Location));
            }
            return ret;
        }
    }
}

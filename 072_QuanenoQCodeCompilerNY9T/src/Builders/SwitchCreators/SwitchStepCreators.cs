using System.Collections.Generic;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;
using ISwitchStepCreator = Quaneno.QCode.Compiler.Builders.ISwitchStepCreator;

namespace Quaneno.QCode.Compiler.NY9T.Builders.SwitchCreators
{
    /// <summary>
    /// Handles a switch on a plain identifier operand; anything else returns false so the next
    /// creator can try.
    /// </summary>
    class SwitchStepOpCreator : ISwitchStepCreator
    {
        public bool TryCreate(Syntax.Steps.SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var id = (node.Expression as PrimitiveExpression)?.InnerToken as IdentifierToken;
            if (id == null) return false;
            step = new StepSwitchOp() { Operand = NY9TOperandConverter.Convert(new Operand(id.Name) { Location = id.Location }) };
            return true;
        }
    }

    /// <summary>
    /// A port switch is built as the same operand switch as an identifier, keyed by the port name.
    /// </summary>
    class SwitchStepPortCreator : ISwitchStepCreator
    {
        public bool TryCreate(Syntax.Steps.SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var port = (node.Expression as PrimitiveExpression)?.InnerToken as PortToken;
            if (port == null) return false;
            step = new StepSwitchOp() { Operand = NY9TOperandConverter.Convert(new Operand(port.Name) { Location = port.Location }) };
            return true;
        }
    }

    /// <summary>
    /// A switch on the random value.
    /// </summary>
    class SwitchStepRandomCreator : ISwitchStepCreator
    {
        public bool TryCreate(Syntax.Steps.SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var word = (node.Expression as PrimitiveExpression)?.InnerToken as ReservedWordToken;
            if (word == null) return false;
            if (word.Id != ReservedWordId.SYSVAR_RANDOM && word.Id != ReservedWordId.RND) return false;
            step = new StepSwitchRandom();
            return true;
        }
    }

    /// <summary>
    /// Handles a switch on a port with a mask list; the first value in the list maps to pin 3 and
    /// the fourth to pin 0.
    /// </summary>
    class SwitchStepPortMaskCreator : ISwitchStepCreator
    {
        public bool TryCreate(Syntax.Steps.SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var expr = node.Expression as RegBitValueExpression;
            if (expr == null) return false;
            var masks = ConvertToMask(expr.ValueExpr.Expressions);
            var ss = new StepSwitchPortWithMask() { Op = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(expr.RegExpr)) };
            if (masks.Count > 0) ss.Pin3Mask = masks[0];
            if (masks.Count > 1) ss.Pin2Mask = masks[1];
            if (masks.Count > 2) ss.Pin1Mask = masks[2];
            if (masks.Count > 3) ss.Pin0Mask = masks[3];
            step = ss;
            return true;
        }

        /// <summary>
        /// D marks a data pin and X a don't-care pin; any other entry gives an Invalid mask with
        /// its own location, so positions stay aligned with pins.
        /// </summary>
        private static List<StepPortMask> ConvertToMask(IEnumerable<IExpression> exprs)
        {
            var ret = new List<StepPortMask>();
            foreach (var e in exprs)
            {
                var token = (e as PrimitiveExpression)?.InnerToken as ReservedWordToken;
                if (token != null && token.Id == ReservedWordId.SWITCH_MASK_D)
                    ret.Add(new StepPortMask(PortMaskValueType.D, token.Location));
                else if (token != null && token.Id == ReservedWordId.SWITCH_MASK_X)
                    ret.Add(new StepPortMask(PortMaskValueType.X, token.Location));
                else
                    ret.Add(new StepPortMask(PortMaskValueType.Invalid, ((IElement)e).Location));
            }
            return ret;
        }
    }
}

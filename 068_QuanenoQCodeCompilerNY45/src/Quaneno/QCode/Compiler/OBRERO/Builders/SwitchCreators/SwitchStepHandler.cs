/*
 * Builds switch steps from a switch's expression. The handler gives its base four creators, and
 * each creator checks one expression shape. It returns false with a null step when the shape does
 * not match, and returns true with a built step when it does. Identifiers and ports both become a
 * StepSwitchOp, register bit patterns become a masked port switch, and three random reserved words
 * each map to their own random switch step.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.NY45.Builders.SwitchCreators
{
    class SwitchStepHandler : Quaneno.QCode.Compiler.Builders.SwitchStepHandlerBase
    {
        /// <summary>
        /// The array lists the creators in a fixed order: operand, port, random, port mask.
        /// </summary>
        protected override ISwitchStepCreator[] GetCreators()
        {
            return new ISwitchStepCreator[]
            {
                new SwitchStepOpCreator(),
                new SwitchStepPortCreator(),
                new SwitchStepRandomCreator(),
                new SwitchStepPortMaskCreator()
            };
        }
    }

    /// <summary>
    /// Matches a switch on a bare identifier and turns it into an operand switch named after it.
    /// </summary>
    class SwitchStepOpCreator : ISwitchStepCreator
    {
        public bool TryCreate(SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var expr = node.Expression as PrimitiveExpression;
            // A non-primitive expression, or a primitive one that does not hold an identifier, is
            // left to the other creators.
            if (expr == null)
            {
                return false;
            }
            var iden = expr.InnerToken as IdentifierToken;
            if (iden == null)
            {
                return false;
            }
            var st = new StepSwitchOp();
            st.Operand = new Operand(iden.Name) { Location = iden.Location };
            step = st;
            return true;
        }
    }

    /// <summary>
    /// Matches a switch on a port token. It builds the same StepSwitchOp as the identifier creator,
    /// but the operand takes the port's name.
    /// </summary>
    class SwitchStepPortCreator : ISwitchStepCreator
    {
        public bool TryCreate(SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var expr = node.Expression as PrimitiveExpression;
            // The null-conditional makes a non-primitive expression fail the port check instead of
            // throwing.
            var port = expr?.InnerToken as PortToken;
            if (port == null)
            {
                return false;
            }

            var st = new StepSwitchOp();
            st.Operand = new Operand(port.Name) { Location = port.Location };
            step = st;

            return true;
        }
    }

    /// <summary>
    /// Matches a register bit-value expression and builds a port switch with a mask for each pin.
    /// </summary>
    class SwitchStepPortMaskCreator : ISwitchStepCreator
    {
        public bool TryCreate(SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var expResAndVal = node.Expression as Quaneno.QCode.Syntax.RegBitValueExpression;
            if (expResAndVal == null)
            {
                return false;
            }

            // The register part becomes the switch operand, and the value list becomes one mask
            // entry per listed item.
            var reg = StepCreatorUtil.CreateOperand(expResAndVal.RegExpr);
            var mask = ConvertToMask(expResAndVal.ValueExpr.Expressions);

            var st = new StepSwitchPortWithMask()
            {
                Op = reg,
            };

            // Masks are assigned from the highest pin down: the first value goes to Pin3, the
            // fourth to Pin0. For example, "on, off" sets Pin3 to ON and Pin2 to OFF and leaves
            // Pin1 and Pin0 unset. Items past the fourth are ignored.
            if (mask.Count > 0)
            {
                st.Pin3Mask = mask[0];
            }
            if (mask.Count > 1)
            {
                st.Pin2Mask = mask[1];
            }
            if (mask.Count > 2)
            {
                st.Pin1Mask = mask[2];
            }
            if (mask.Count > 3)
            {
                st.Pin0Mask = mask[3];
            }

            step = st;

            return true;
        }

        /// <summary>
        /// Each expression adds exactly one entry, so list positions always match pin positions,
        /// even for bad items.
        /// </summary>
        private List<StepPortMask> ConvertToMask(IEnumerable<IExpression> exprs)
        {
            List<StepPortMask> list = new List<StepPortMask>();
            foreach (var expr in exprs)
            {
                var p = expr as Quaneno.QCode.Syntax.PrimitiveExpression;
                if (p == null)
                {
                    // Anything other than the reserved words on or off is recorded as Invalid, at
                    // the location of the deepest node examined, and is not dropped.
                    list.Add(new StepPortMask(PortMaskValueType.Invalid, expr.Location));
                    continue;
                }
                var rw = p.InnerToken as Quaneno.QCode.Syntax.ReservedWordToken;
                if (rw == null)
                {
                    list.Add(new StepPortMask(PortMaskValueType.Invalid, p.Location));
                    continue;
                }

                if (rw.Id == ReservedWordId.REG_on)
                {
                    list.Add(new StepPortMask(PortMaskValueType.ON, rw.Location));
                }
                else if (rw.Id == ReservedWordId.REG_off)
                {
                    list.Add(new StepPortMask(PortMaskValueType.OFF, rw.Location));
                }
                else
                {
                    list.Add(new StepPortMask(PortMaskValueType.Invalid, rw.Location));
                }
            }

            return list;
        }
    }

    /// <summary>
    /// Matches a switch on one of the random reserved words, each of which gets its own step type.
    /// </summary>
    class SwitchStepRandomCreator : ISwitchStepCreator
    {
        public bool TryCreate(SwitchStep node, out IStepSwitch step)
        {
            step = null;
            var exp = node.Expression as PrimitiveExpression;
            var rw = exp?.InnerToken as ReservedWordToken;
            if (rw == null)
            {
                return false;
            }

            // A reserved word other than the three random forms returns false and leaves step
            // null.
            switch (rw.Id)
            {
                case ReservedWordId.REG_random:
                    step = new StepSwitchRandom();
                    return true;
                case ReservedWordId.REG_random_h:
                    step = new StepSwitchRandomH();
                    return true;
                case ReservedWordId.REG_random_l:
                    step = new StepSwitchRandomL();
                    return true;
                default:
                    return false;
            }
        }
    }
}

/*
 * Range-checks the first parameter when the first operand is 4 bits wide, then masks that
 * parameter before the wrapped instruction validates it.
 */
using Quaneno.Assembly.Asm;
using Quaneno.Core;
using System;

namespace Quaneno.Assembly.Chips
{
    /// <summary>
    /// Checks the first operand of this instruction on IxbeZo chips, then strips the bits the
    /// wrapped instruction does not validate.
    /// </summary>
    class IxbeZo_AMPG_Fix : AbstractRiscInstructionFix
    {
        private const int bankMask = 0b111000000;
        /// <summary>
        /// Taken once from the wrapped instruction, so that instruction needs at least one operand.
        /// </summary>
        private Operand operand1;

        public IxbeZo_AMPG_Fix(IRiscInstImpl inst) : base(inst)
        {
            var operands = Target.GetOperands();
            operand1 = operands[0];
        }

        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if (parameters.Length >= 1)
            {
                if (!hasRelocation)
                {
                    // With a 4-bit operand, bits 4 and 5 must both be set. For example, 0x35
                    // passes and 0x25 reports E13022, and validation still continues after the
                    // message.
                    if (operand1.Width == 4 && (parameters[0] & 0b110000) != 0b110000)
                    {
                        ec.AddMessage(loc, MessageCode.E13022, Array.Empty<string>());
                    }
                }

                // Bits 6 to 8 are always cleared, and for a 4-bit operand bits 4 and 5 as well, so
                // 0x1F5 becomes 0x35 and then 0x05.
                var pmh = parameters[0] & ~bankMask;
                if (operand1.Width == 4)
                {
                    pmh = pmh & ~0b110000;
                }

                // The clone keeps the caller's array unchanged.
                int[] np = (int[])parameters.Clone();
                np[0] = pmh;

                return base.Validate(ec, loc, np, hasRelocation);
            }
            return base.Validate(ec, loc, parameters, hasRelocation);
        }
    }
}

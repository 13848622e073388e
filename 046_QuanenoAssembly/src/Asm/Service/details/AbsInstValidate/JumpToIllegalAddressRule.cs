/*
 * Reports E00204 when a jmp or call with exactly one resolved argument targets an ISR address of
 * the mask ROM. It also reports E00204 for a reserved address, unless the configuration unlocks
 * reserved memory. The two checks run independently, so an address matching both yields two
 * messages. Messages are added without a source location.
 */
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Asm.Service.details.AbsInstValidate
{
    ///<summary>
    ///直接jump||call 到非法位址(irq || reservedSpace)
    ///</summary>
    internal class JumpToIllegalAddressRule : IAbsInstValidateRule
    {
        IAssemblingContext context;

        public JumpToIllegalAddressRule(IAssemblingContext context)
        {
            this.context = context;
        }

        public void Finish()
        {
        }

        public void Validate(ISrcLoc srcLoc, IRiscInstruction inst, int[] args, IExpression[] expressions)
        {
            if (IsJump(inst) && args.Length == 1)
            {
                var destAddr = args[0];
                // Mnemonic matching is case-insensitive, so "JMP" and "Call" are checked as well.
                if (RomAddressDefinition.IsISR_Address(context.MaskRom, destAddr))
                    context.AddMessage(MessageCode.E00204);
                if (!context.Config.UnlockRsvMem && RomAddressDefinition.IsReservedAddress(context.MaskRom, destAddr))
                    context.AddMessage(MessageCode.E00204);
            }

        }

        bool IsJump(IRiscInstruction inst)
        {
            return (
                inst.Mnemonic.Equals("jmp", System.StringComparison.OrdinalIgnoreCase) ||
                inst.Mnemonic.Equals("call", System.StringComparison.OrdinalIgnoreCase));
        }

    }
}

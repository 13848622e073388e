/*
 * Wraps another instruction and adds one check after the wrapped validation. For the opcodes
 * listed in the constructor, a first operand of 15 raises an OperandWarning that names the
 * upper-cased mnemonic. The opcode list is checked once at construction, so the readonly flag
 * stays fixed for the wrapper's lifetime.
 */
using Quaneno.Assembly.Chips.Micron.Instructions.Exceptions;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class Ny8IntfFix : AbstractInstructionFix
    {
        private readonly bool _check_intf_reg;
        public Ny8IntfFix(IRiscInstImpl inst) : base(inst)
        {
            long opcode = Opcode;
            switch(opcode)
            {
                case 0x0100:
                case 0x0280:
                case 0x0300:
                case 0x0400:
                case 0x0500:
                case 0x0600:
                case 0x0700:
                case 0x1000:
                case 0x1200:
                case 0x1100:
                case 0x1400:
                case 0x1300:
                case 0x1600:
                case 0x1500:
                case 0x1700:
                case 0x3400:
                case 0x3500:
                    _check_intf_reg = true;
                    break;
            }
        }
        
        public override bool Validate(params int[] parameters)
        {
            // A false base result is passed straight back. The operand-15 warning therefore runs
            // only for parameters that the wrapped validation accepted.
            if(!base.Validate(parameters))
            {
                return false;
            }
            if(_check_intf_reg && parameters[0] == 15)
            {
                throw new OperandWarning(string.Format("'{0}' instruction is not recommended use in an interrupt register", Mnemonic.ToUpper()));
            }
            return true;
        }
    }
}

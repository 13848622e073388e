/*
 * Reports error E00204 when a relocated call or jmp resolves to an interrupt service routine
 * address. The constructor scans the chip's RISC instruction set to find the call and jmp opcodes,
 * and takes the opcode mask and address width from jmp. ExecuteRule is given each relocated code
 * word. It rebuilds the full ROM target from the instruction's address field and the page of the
 * instruction's own location, then tests that target.
 */
using System;
using System.Linq;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Linker.Core.Relocs.Validator
{
    internal class JumpToIllegalAddressRule : ValidateRule
    {
        private readonly int opCall;
        private readonly int opJmp;
        private readonly int opMask;

        private readonly int addressMask;
        private readonly int romPageMask;
        private readonly bool hasInit;

        public JumpToIllegalAddressRule(LinkContext context)
            : base(context)
        {
            var chipDefinition = MicronChipManager.GetChip(context.IcBody.Id);
            foreach (var instruction in chipDefinition.InstructionSet.GetAll())
            {
                var riscInstruction = instruction as IRiscInstruction;
                if (riscInstruction == null)
                {
                    continue;
                }
                if (riscInstruction.Mnemonic.Equals("call", StringComparison.OrdinalIgnoreCase))
                {
                    opCall = (int) riscInstruction.Opcode;
                    continue;
                }
                if (riscInstruction.Mnemonic.Equals("jmp", StringComparison.OrdinalIgnoreCase))
                {
                    opJmp = (int) riscInstruction.Opcode;
                    // The mask and address width come only from jmp, and call is matched through
                    // that same mask.
                    opMask = (int) riscInstruction.GetOpcodeMask();
                    var operand = riscInstruction.GetOperands().FirstOrDefault();
                    // With an operand width of 11, addressMask is 0x7FF and romPageMask keeps
                    // every bit above it.
                    addressMask = (1 << operand.Width) - 1;
                    romPageMask = ~addressMask;
                    hasInit = true;
                }
            }
        }

        protected override void ExecuteRule(int sectionOffset, byte[] data, int offset, int code, string relocSymbolName)
        {
            // Without a jmp instruction the masks are never set, so the rule does nothing.
            if (!hasInit)
            {
                return;
            }
            var opcode = code & opMask;
            if (opcode == opCall || opcode == opJmp)
            {
                var newRomAddress = (code & addressMask);
                // The page bits come from the instruction's absolute address. With 11-bit fields,
                // an instruction at 0x0812 holding field 0x005 targets 0x0805.
                newRomAddress = newRomAddress + ((sectionOffset + offset) & romPageMask);
                if (RomAddressDefinition.IsISR_Address(context.IcBody, newRomAddress))
                {
                    RelocError(sectionOffset + offset, MessageCode.E00204);
                }
            }
        }
    }
}

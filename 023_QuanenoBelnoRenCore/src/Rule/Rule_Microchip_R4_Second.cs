/*
 * Rewrites one source instruction into target IR, using the first case that matches: MOVAR, CLRR,
 * a bit instruction on bit 5, 6 or 7, another bit instruction whose bit passes IsNotMask, and then
 * a general sequence for register and accumulator loads. The MOVAR, CLRR and general cases expand
 * into many instructions built around dynamic registers from the base ReadNewDynamicRegisters.
 * When Config.OneToOneConvert is set, these cases collapse to a single NOP instead. Any exception
 * returns false and leaves the instructions already added in place.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Passes the register status map and the config to the base class; Config.OneToOneConvert is
    /// the only config value read here.
    /// </summary>
    internal class Rule_Microchip_R4_Second : Abstract_ConvertRule
    {
        public Rule_Microchip_R4_Second(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        /// <summary>
        /// The order of the checks matters: MOVAR and CLRR are matched before the bit checks, and a
        /// bit instruction on bit 5, 6 or 7 returns from the switch before the IsNotMask test is
        /// reached.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    if (Config.OneToOneConvert)
                    {
                        // One-to-one mode keeps one output instruction per input, so the whole
                        // expansion is replaced by a NOP with both flags set.
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }
                    else
                    {
                        // The same regs dictionary goes to every ReadNewDynamicRegisters call in
                        // this case, and only its final values decide the return value.
                        var regs = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, regs), null, null, false, false);
                        // This MOVR 3 / MOVAR dynamic-2 pair and the MOVR dynamic-2 / MOVAR 3 pair
                        // near the end bracket the sequence, so register 3 gets back the value
                        // saved here.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, regs), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, regs), null, 0, false, false);
                        // ANDIA 31 keeps bits 0 to 4 of the value, so 0x3F becomes 0x1F. The two
                        // BTRSC tests then gate IORIA 64 and IORIA 128 on bits 5 and 6, which is
                        // the same 5-to-6 and 6-to-7 renumbering the bit cases below apply.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 31, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, regs), null, 5, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 64, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, regs), null, 6, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 128, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, regs), null, null, false, false);
                        // ANDIA 32 keeps only bit 5 of register 4. That bit is ORed into dynamic
                        // register 1, and the result is written back to register 4 by the one
                        // MOVAR in this case whose first flag is true.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 4, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 32, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, regs), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 4, null, null, true, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, regs), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        // Both swaps act on dynamic register 0, first with bit 1 and then with bit
                        // 0; the CLRR and general cases end with the same pair.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regs), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regs), null, 0, false, false);
                        // An empty dictionary also counts as success, because All is true when
                        // there are no elements.
                        return regs.Values.All(value => value.HasValue);
                    }
                }
                // CLRR is bracketed the same way as MOVAR, but instead of repacking a value it
                // combines register 4 with the constant 32 through the accumulator.
                if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }
                    else
                    {
                        var regs = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, regs), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, regs), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 32, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, 4, null, 1, true, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, regs), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regs), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regs), null, 0, false, false);
                        return regs.Values.All(value => value.HasValue);
                    }
                }
                if (instruction.Bit.HasValue && IsBitInstruction(instruction))
                {
                    switch (instruction.Bit.Value)
                    {
                        // Bits 5 and 6 each move up one position and keep their register, so a
                        // test of bit 5 becomes a test of bit 6. NewIrType still applies, but
                        // NewBit is ignored.
                        case 5:
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 6, true, false);
                            return true;
                        case 6:
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 7, true, false);
                            return true;
                        case 7:
                            // Bit 7 has no target counterpart: a set or clear is dropped, a BTRSC
                            // never skips, and other tests always skip via a jump past the next
                            // instruction.
                            if (IsBSCRInstruction(instruction) || instruction.IsInstruction(IrType.BTRSC))
                            {
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                            }
                            else
                            {
                                // For an instruction at Index 10 the jump targets 12; the sum is
                                // cast to ushort to fit the constant slot.
                                instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                            }
                            return true;
                    }
                }
                // Any other bit number falls through from the switch, and a bit that passes
                // IsNotMask with mask 31 is re-emitted with the overrides applied.
                if (instruction.Bit.HasValue && IsBitInstruction(instruction) && IsNotMask(instruction.NewBit ?? instruction.Bit, 31, false))
                {
                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                    return true;
                }
                // Everything that is left needs the general expansion, or a single NOP in
                // one-to-one mode.
                if (Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    return true;
                }
                else
                {
                    var regs = new Dictionary<int, byte?>();
                    // Only register loads and accumulator loads save into dynamic register 0
                    // first; other instructions start by saving register 3.
                    if (Abstract_ConvertRule.IsLoadRRegister(instruction) || Abstract_ConvertRule.IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, regs), null, null, false, false);
                    }
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, regs), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 4, null, 0, false, false);
                    // ANDIA 192 keeps bits 6 and 7 of register 4, so 0xE5 becomes 0xC0; the result
                    // is stored in dynamic register 1 and passed through RRR.
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 192, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, regs), null, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, regs), null, 1, false, false);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 4, null, 0, false, false);
                    // Register 4 is read a second time: ANDIA 31 and IORIA 128 turn 0xE5 into 0x05
                    // and then 0x85, and IORAR merges that into dynamic register 1.
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 31, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 128, null, false, false);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, regs), null, 1, false, false);
                    // Status loads restore register 3 from dynamic register 2 before the rewritten
                    // instruction runs.
                    if (Abstract_ConvertRule.IsLoadStatusRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, regs), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                    }
                    // For accumulator loads, the swap pair on dynamic register 0 comes before the
                    // instruction, so the tail below adds only the bit-0 swap.
                    if (Abstract_ConvertRule.IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regs), null, 1, false, false);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regs), null, 0, false, false);
                    }
                    // The rewritten instruction now addresses dynamic register 1. INCRSZ and
                    // DECRSZ on register loads keep their own type and ignore NewIrType, while
                    // every other instruction takes NewIrType when it is set.
                    if (Abstract_ConvertRule.IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                    {
                        instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCRSZ : IrType.DECRSZ, ReadNewDynamicRegisters(1, instruction, regs), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, regs), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                    }
                    // Register loads need their result written back, so this tail reverses the
                    // packing done above.
                    if (Abstract_ConvertRule.IsLoadRRegister(instruction))
                    {
                        // When the instruction changes status, register 3 is saved again into
                        // dynamic register 2. The later restore then puts back the value register
                        // 3 has after the instruction, not the one saved at the start.
                        if (Abstract_ConvertRule.IsChangeStatus(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0, false, false);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, regs), null, null, false, false);
                        }
                        // As in the MOVAR case, bits 0 to 4 of dynamic register 1 are kept and
                        // bits 5 and 6 gate IORIA 64 and IORIA 128. Bit 5 of register 4 is then
                        // merged in and the result stored in register 4.
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 31, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, ReadNewDynamicRegisters(1, instruction, regs), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, regs), null, 5, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 64, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, regs), null, 6, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 128, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, regs), null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 4, null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 32, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, regs), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 4, null, null, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, regs), null, 0, false, false);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3, null, null, false, false);
                        if (!Abstract_ConvertRule.IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regs), null, 1, false, false);
                        }
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, regs), null, 0, false, false);
                        // INCRSZ and DECRSZ end with a BTRSS on bit 2 of dynamic register 2, which
                        // holds the saved register 3 value.
                        if (IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(2, instruction, regs), null, 2, false, false);
                        }
                    }
                    // This uses the same success test as the MOVAR case.
                    return regs.Values.All(value => value.HasValue);
                }
            }
            catch
            {
                // An exception in any branch returns false without removing the instructions
                // already added.
                return false;
            }
        }
    }
}

/*
 * Expands one source instruction into a replacement sequence of IR instructions appended to its
 * QuanenoInstructions list. MOVAR and CLRR get their own sequences, bit instructions are handled
 * by bit number, and every other instruction gets a sequence shaped by the base-class predicates
 * IsLoadRRegister, IsLoadACCRegister, IsLoadStatusRegister, IsChangeStatus and
 * IsDECINCRSZInstruction. The longer sequences park values in dynamic register slots 0 to 3
 * obtained through ReadNewDynamicRegisters, work on those copies, then put the saved values back.
 * When Config.OneToOneConvert is set, those longer paths emit one NOP instead.
 */
using Quaneno.Tools;
using System.Linq;
using System.Collections.Generic;
using static Quaneno.BelnoRen.Core.Rule.Abstract_ConvertRule;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 转换规则：Sinomcu-->Rule_Sixth
    /// </summary>
    class Rule_Sinomcu_R8_Sixth : Abstract_ConvertRule
    {
        /// <summary>
        /// Adds no state of its own; the register status table and config are passed straight to
        /// Abstract_ConvertRule, which this rule reads through Config and the helper predicates.
        /// </summary>
        public Rule_Sinomcu_R8_Sixth(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        /// <summary>
        /// Rewrites one source instruction into a sequence in QuanenoInstructions. It returns
        /// false if any dynamic register slot requested through keyValues stays unresolved, or if
        /// an exception is thrown. SetComment in the finally block runs on every path, including
        /// the catch.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // The MOVAR check comes first, so a MOVAR never reaches the bit or generic
                // branches below.
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // With OneToOneConvert the whole expansion collapses to one NOP, so the
                    // returned count of emitted instructions matches the source count.
                    if (Config.OneToOneConvert)
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    else
                    {
                        // Collects the results of the ReadNewDynamicRegisters calls for this one
                        // expansion; the slot number passed, not the call count, is what repeats,
                        // so slot 0 here always names the same dynamic register.
                        Dictionary<int, byte?> keyValues = new Dictionary<int, byte?>();

                        // Stores the accumulator into slot 0 before anything else overwrites it,
                        // so the SWAPR pair at the end can restore it.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, keyValues), null, null);
                        // Register 0x3 is copied into the accumulator and then parked in slot 2,
                        // so its original value can be written back near the end of the sequence.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);

                        // Slot 1 is cleared here and then built up bit by bit through the IORAR
                        // steps that follow, with masks 0x80, 0x5F, 0x2E and 0xA3.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, keyValues), null, null);
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, keyValues), null, null);

                        // Bit 0 of the saved accumulator in slot 0 is tested; only when it is set
                        // does the following BSR run and set bit 5 of slot 1.
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, keyValues), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 5);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 0);
                        // Keeps only bit 7 of the saved accumulator and ORs it into slot 1,
                        // leaving slot 1's other bits untouched.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x80, null);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 1);

                        // Register 0x8 is read, masked with 0x5F, ORed with slot 1 into the
                        // accumulator and written back to 0x8, so 0x8 keeps its bits outside 0x5F
                        // only as far as slot 1 supplies them.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x8, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x5F, null);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x8, null, null);

                        // Bits selected by 0x2E from the saved accumulator go into slot 1, then
                        // RLR shifts slot 1 left in place, so for example 0x02 becomes 0x04 before
                        // being merged into the IOSTR result.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x2E, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, keyValues), null, null);
                        instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 1);
                        // IOSTR reads 0xF into the accumulator; the 0xA3 mask keeps its bits
                        // outside the rewritten positions before slot 1 is ORed in.
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 0xF, null, null);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xA3, null);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 0);

                        // Writes the merged value back with IOST to 0xF, then restores register
                        // 0x3 from slot 2.
                        instruction.QuanenoInstructions.Add(IrType.IOST, 0xF, null, null, true);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, keyValues), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);
                        // Restores the accumulator from slot 0 by swapping nibbles twice: if slot
                        // 0 held 0x3C, the first SWAPR stores 0xC3 back, and the second puts 0x3C
                        // into the accumulator.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 0);

                        // Success means every slot looked up during this expansion resolved to a
                        // value; a null from any slot fails the conversion even though the
                        // instructions were already appended.
                        return keyValues.Values.All(value => value != null);
                    }
                    // Reached only on the OneToOneConvert path, where no dynamic slots are used.
                    return true;
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    // The CLRR expansion follows the same save, modify and restore frame as MOVAR,
                    // with slot 0 holding the accumulator and slot 1 holding register 0x3.
                    if (Config.OneToOneConvert)
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    else
                    {
                        Dictionary<int, byte?> keyValues = new Dictionary<int, byte?>();

                        // Register 0x3 is copied through the accumulator into slot 1, after the
                        // accumulator itself has been saved into slot 0.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, keyValues), null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, keyValues), null, null);

                        // ANDAR with 0x5F clears register 0x8's bits outside that mask in place,
                        // because the destination flag is 1.
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x5F, null);
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, 0x8, null, 1);
                        // The value read by IOSTR from 0xF keeps the bits selected by 0xA3, gains
                        // bit 6 (0x40) and is written back to 0xF.
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 0xF, null, null);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xA3, null);

                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x40, null);
                        instruction.QuanenoInstructions.Add(IrType.IOST, 0xF, null, null, true);

                        // Restores register 0x3 from slot 1, then restores the accumulator from
                        // slot 0 with the double SWAPR.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 0);

                        return keyValues.Values.All(value => value != null);
                    }
                    return true;
                }
                else if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    // For BSC and BSR forms, the bit number chooses between one rewritten
                    // instruction and a read, modify and write of 0xF through IOSTR and IOST.
                    if (IsBSCRInstruction(instruction)) //R8对于BSC，BSR指令会根据Bit自动转换对应的指令
                    {

                        // Bits 0, 1, 2, 3, 5 and 7 have their own cases; bit 4, bit 6 and any
                        // other value fall to the default and become a NOP.
                        switch (instruction.Bit)
                        {
                            // Bit 0 is re-emitted as the same operation on the same register, with
                            // bit 5 as the target.
                            case 0:
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 0x5, true);
                                return true;
                            case 1:
                            case 2:
                            case 3:
                                // For bits 1 to 3, the target bit in the value read from 0xF is
                                // the source bit plus one.
                                if (Config.OneToOneConvert)
                                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                else
                                {
                                    Dictionary<int, byte?> keyValues = new Dictionary<int, byte?>();

                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, keyValues), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, keyValues), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 0xF, null, null);
                                    // Builds the mask from Bit + 1: for Bit = 2, a set uses IORIA
                                    // 0x08 and a clear uses ANDIA ~0x08, which is 0xF7.
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, (byte)(1 << (instruction.Bit + 1)), null);
                                    else
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, (byte)~(1 << (instruction.Bit + 1)), null);
                                    instruction.QuanenoInstructions.Add(IrType.IOST, 0xF, null, null, true);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 0);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 1);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 0);

                                    return keyValues.Values.All(value => value != null);
                                }
                                return true;
                            // For bit 5, the value read from 0xF is changed at bit 6 only: 0xBF is
                            // the complement of 0x40.
                            case 5:
                                if (Config.OneToOneConvert)
                                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                else
                                {
                                    Dictionary<int, byte?> keyValues = new Dictionary<int, byte?>();

                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, keyValues), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, keyValues), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 0xF, null, null);
                                    // BCR takes the IORIA 0x40 path and every other BSC/BSR form
                                    // takes ANDIA 0xBF, so the set and clear directions are
                                    // opposite to the bits 1 to 3 case.
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BCR)
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x40, null);
                                    else
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xBF, null);
                                    instruction.QuanenoInstructions.Add(IrType.IOST, 0xF, null, null, true);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 0);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 1);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 0);
                                    return keyValues.Values.All(value => value != null);
                                }
                                return true;
                            // Bit 7 passes through unchanged, with its original register, constant
                            // and bit.
                            case 7:
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true);
                                return true;
                            // Here the NOP is emitted without the extra flag that the
                            // OneToOneConvert NOPs carry.
                            default:
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
                                return true;
                        }
                    }
                    // Reached by bit instructions that are not BSC or BSR, such as the bit tests;
                    // the bit mapping matches the set and clear cases above.
                    switch (instruction.Bit)
                    {
                        // Bit 0 is re-emitted directly against bit 5, as in the BSC/BSR switch.
                        case 0:
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 0x5, true);
                            return true;
                        // Bits 1 to 3 are tested on a copy: the value read from 0xF is parked in
                        // slot 1, and the rewritten instruction tests bit Bit + 1 of slot 1.
                        case 1:
                        case 2:
                        case 3:
                            if (Config.OneToOneConvert)
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                            else
                            {
                                Dictionary<int, byte?> keyValues = new Dictionary<int, byte?>();

                                // The accumulator is saved to slot 0 first, because IOSTR
                                // overwrites it.
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, keyValues), null, null);
                                instruction.QuanenoInstructions.Add(IrType.IOSTR, 0xF, null, null);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, keyValues), null, null);

                                // The accumulator is restored before the rewritten instruction, so
                                // it is the last one emitted and whatever it does to the next
                                // instruction stays in place.
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 1);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 0);
                                // For Bit = 3, this tests bit 4 of the slot 1 copy of 0xF.
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, keyValues), instruction.Constant, (byte)(instruction.Bit + 1), true);

                                return keyValues.Values.All(value => value != null);
                            }
                            return true;
                        // Bit 5 is tested as bit 6 of the copy, after COMR inverts slot 1 in
                        // place, so the test reads the opposite level of that bit.
                        case 5:
                            if (Config.OneToOneConvert)
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                            else
                            {
                                Dictionary<int, byte?> keyValues = new Dictionary<int, byte?>();

                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, keyValues), null, null);
                                instruction.QuanenoInstructions.Add(IrType.IOSTR, 0xF, null, null);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, keyValues), null, null);

                                // COMR with destination 1 stores the complement back into slot 1;
                                // a copy of 0xBF becomes 0x40, so bit 6 flips from 0 to 1.
                                instruction.QuanenoInstructions.Add(IrType.COMR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 1);
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 1);

                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 0);
                                // As with bits 1 to 3, the rewritten instruction comes last and
                                // acts on slot 1 rather than on 0xF itself.
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, keyValues), instruction.Constant, 0x6, true);

                                return keyValues.Values.All(value => value != null);
                            }
                            return true;
                        // Bit 7 is emitted as in the original, with no change.
                        case 7:
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true);
                            return true;
                        // A BTRSC with an unmapped bit becomes a GOTO to Index + 2; other bit
                        // instructions with unmapped bits become a NOP.
                        default:
                            if (instruction.IsInstruction(IrType.BTRSC))
                                instruction.QuanenoInstructions.Add(IrType.GOTO, null, (ushort)(instruction.Index + 2), null, true);
                            else
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
                            return true;
                    }
                }
                else
                {
                    // The generic path wraps the original operation: it rebuilds a working copy in
                    // slot 1, runs the operation on slot 1, and for register loads writes the
                    // result back.
                    if (Config.OneToOneConvert)
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    else
                    {
                        // Slot 3 keeps register 0x3 for the whole sequence, while slot 2 serves as
                        // scratch space that is reused after the operation.
                        Dictionary<int, byte?> keyValues = new Dictionary<int, byte?>();
                        // The accumulator is saved to slot 0 only when the instruction loads into
                        // a register or the accumulator; the restore steps below are guarded by
                        // the same predicates.
                        if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, keyValues), null, null);


                        // Register 0x3 is saved into slot 3 before slot 1 is cleared and built up.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, keyValues), null, null);
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, keyValues), null, null);

                        // Bit 0 of slot 1 is set only when bit 5 of register 0x8 is set.
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, 8, null, 5);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 0);

                        // Bit 7 of 0x8 is copied into slot 1; then the value read from 0xF, masked
                        // with 0x5C, is shifted right once in slot 2 and ORed in. For example,
                        // 0x04 becomes 0x02.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x8, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x80, null);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 0xF, null, null);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x5C, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, keyValues), null, null);
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, keyValues), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 1);

                        // For status-register loads, register 0x3 is written back from slot 3
                        // before the operation runs.
                        if (IsLoadStatusRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, keyValues), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);
                        }

                        // For accumulator loads, the accumulator is restored from slot 0 before
                        // the operation, so the operation sees its original value.
                        if (IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 0);
                        }

                        // INCRSZ and DECRSZ loading a register are replaced by plain INCR or DECR
                        // on slot 1; their skip is recreated by the BTRSS at the end.
                        if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                            instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, keyValues), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
                        else
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, keyValues), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
                        // After a register load, the result in slot 1 is spread back out to 0xF
                        // and 0x8, which reverses the gathering done above.
                        if (IsLoadRRegister(instruction))
                        {


                            // When the operation changes register 0x3, the new value is saved into
                            // slot 3, so the later restore writes back the updated value instead
                            // of the old one.
                            if (IsChangeStatus(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, keyValues), null, null);
                            }

                            // The bits of the result selected by 0x2E are shifted left in slot 2
                            // and merged into 0xF's bits kept by 0xA3, reversing the earlier right
                            // shift.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x2E, null);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, keyValues), null, null);
                            instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(2, instruction, keyValues), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.IOSTR, 0xF, null, null);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xA3, null);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, keyValues), null, 0);

                            // Slot 2 is rebuilt from zero: bit 5 comes from bit 0 of the result,
                            // and bit 7 comes from bit 7 of the result.
                            instruction.QuanenoInstructions.Add(IrType.IOST, 0xF, null, null);
                            instruction.QuanenoInstructions.Add(IrType.CLRA, null, null, null);

                            // The IORIA 0x20 runs only when bit 0 of slot 1 is set, so a result of
                            // 0x81 gives 0xA0 before the 0x5F-masked bits of 0x8 are ORed in.
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, keyValues), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x20, null);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, keyValues), null, null);

                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, keyValues), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x80, null);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, keyValues), null, 1);

                            // Register 0x8 keeps its bits selected by 0x5F and takes bits 5 and 7
                            // from slot 2.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 0x8, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x5F, null);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, keyValues), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x8, null, null);

                            // Register 0x3 is restored from slot 3, which holds either its saved
                            // value or the value captured after the operation.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, keyValues), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3, null, null);
                            // With an accumulator load, slot 0 was already swapped once, so a
                            // single SWAPR to the accumulator gives back the original value;
                            // otherwise both swaps are needed.
                            if (!IsLoadACCRegister(instruction))
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, keyValues), null, 0);
                            // Recreates the INCRSZ/DECRSZ skip by testing bit 2 of the slot 3 copy
                            // of register 0x3, taken after the operation, as the last emitted
                            // instruction.
                            if (IsDECINCRSZInstruction(instruction))
                                instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, keyValues), null, 2);
                        }
                        // Every instruction has been appended before this check, so a failure
                        // leaves a partly usable sequence in QuanenoInstructions.
                        return keyValues.Values.All(value => value != null);
                    }
                    return true;
                }
            }
            catch
            {
                // Any exception thrown while building the sequence makes the conversion fail, and
                // instructions appended before the exception stay in the list.
                return false;
            }
            finally
            {
                // Runs after every return and after the catch, so the comment is set on every
                // instruction this rule handles, whether or not the conversion succeeded.
                SetComment(224, false, instruction);
            }
        }
    }
}

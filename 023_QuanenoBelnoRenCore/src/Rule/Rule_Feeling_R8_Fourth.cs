/*
 * Rewrites instructions that touch register 0x08, either by passing them to WriteMaskRRegister
 * when Config.OneToOneConvert is set or by appending replacement sequences to
 * instruction.QuanenoInstructions. Values written to register 0x08 are remapped so that bit 7
 * passes through and bit 5 lands on bit 3, while values read from it get the reverse mapping, with
 * bit 3 returned to bit 5. The longer sequences park the accumulator and register 0x03 in dynamic
 * slots taken from ReadNewDynamicRegisters and restore them afterwards. Search_MOVIA_R8 looks one
 * instruction back and may patch that instruction's converted MOVIA, so the previous instruction
 * has to be converted first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Feeling_R8_Fourth : Abstract_ConvertRule
    {
        public Rule_Feeling_R8_Fourth(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config)
        {
        }

        /// <summary>
        /// Picks a rewrite by kind of instruction, tested in this order: MOVAR, CLRR, bit
        /// instructions, then everything else. Any exception makes the rule return false, but
        /// instructions already appended stay in QuanenoInstructions.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // Runs before anything is emitted because it may patch the preceding MOVIA;
                    // outside one-to-one mode a true result means that constant was already
                    // remapped, so the plain WriteMaskRRegister path is enough.
                    bool hasKeep = this.Search_MOVIA_R8(instruction);

                    if (this.Config.OneToOneConvert || hasKeep)
                    {
                        // The last argument is true only when no preceding MOVIA was found.
                        return this.WriteMaskRRegister(instruction, 0x08, 0b11111111, false, !hasKeep);
                    }

                    Dictionary<int, byte?> newDynamicRegisters = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters));

                    // The value of register 0x03 is parked in slot 3, then the accumulator is
                    // reloaded from slot 0, where it was saved first.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0);

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, newDynamicRegisters));

                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 0);

                    // Remap for register 0x08: keep bit 7 and set bit 3 only if bit 5 of the saved
                    // value is set. Example: 0xA1 gives 0x80 and then 0x88 because bit 5 is set,
                    // while 0x20 gives 0x08.
                    instruction.QuanenoInstructions.Add(IrType.ANDLW, null, 0b10000000);

                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 5);
                    instruction.QuanenoInstructions.Add(IrType.IORLW, null, 0b00001000);

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters));

                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, null, 0);

                    // Clearing bits 7 and 3 of the current register value lets the remapped bits
                    // replace only those two. With register 0xFF and remapped 0x88 the merge gives
                    // 0xFF; with register 0x80 and remapped 0x08 it gives 0x08.
                    instruction.QuanenoInstructions.Add(IrType.ANDLW, null, 0b01110111);

                    // Slot 1 holds the remapped value stored above.
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, 0);

                    // This write is flagged as the main instruction because it stands for the
                    // original MOVAR.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x08, null, null, isMainInstruction: true);

                    // Swapping slot 0 in place and then swapping it again into the accumulator
                    // (destination 0) brings back the accumulator value saved at the start.
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 0);

                    // True only when every entry in newDynamicRegisters, which each
                    // ReadNewDynamicRegisters call receives, holds a value.
                    return newDynamicRegisters.Values.All(value => value.HasValue);
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (this.Config.OneToOneConvert)
                    {
                        return this.WriteMaskRRegister(instruction, 0x08, 0b11111111, false, true);
                    }

                    Dictionary<int, byte?> newDynamicRegisters = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters));

                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0);

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters));

                    // Outside one-to-one mode the clear is done as an AND. MOVIA 0b01110111
                    // followed by ANDAR with destination 1 zeroes only bits 7 and 3 of register
                    // 0x08 and keeps the rest; for example, 0xFF becomes 0x77.
                    instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0b01110111);

                    instruction.QuanenoInstructions.Add(IrType.ANDAR, 0x08, null, 1);

                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, 0);

                    // Register 0x03 is restored from slot 1 and is the main instruction; the
                    // accumulator is then restored from slot 0.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null, isMainInstruction: true);

                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 0);

                    return newDynamicRegisters.Values.All(value => value.HasValue);
                }
                else if (instruction.Bit is not null
                    && this.IsBitInstruction(instruction))
                {
                    // These cases ignore OneToOneConvert. Bit 7 is emitted with its own register,
                    // constant and bit, while bit 5 is emitted on bit 3 instead; for example, a
                    // set on bit 5 becomes the same operation (NewIrType if set) on bit 3.
                    switch (instruction.Bit)
                    {
                        case 0x07:
                            instruction.QuanenoInstructions.Add(
                                instruction.NewIrType ?? instruction.IrType,
                                instruction.Register,
                                instruction.Constant,
                                instruction.Bit,
                                true);
                            return true;
                        case 0x05:
                            instruction.QuanenoInstructions.Add(
                                instruction.NewIrType ?? instruction.IrType,
                                instruction.Register,
                                instruction.Constant,
                                0x03,
                                true);
                            return true;
                    }

                    if (this.Config.OneToOneConvert)
                    {
                        return this.WriteMaskRRegister(instruction, 0x08, 0b11111111, false, true);
                    }

                    // Any other bit becomes a single main instruction: a set or clear becomes NOP,
                    // BTRSC becomes an LGOTO to Index + 2, and every remaining bit instruction
                    // becomes NOP.
                    if (this.IsBSCRInstruction(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, isMainInstruction: true);
                    }
                    else if (instruction.IsInstruction(IrType.BTRSC))
                    {
                        instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, isMainInstruction: true);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, isMainInstruction: true);
                    }

                    return true;
                }
                else
                {
                    if (this.Config.OneToOneConvert)
                    {
                        return this.WriteMaskRRegister(instruction, 0x08, 0b11111111, false, true);
                    }

                    // For all other instructions, the original operation is retargeted at slot 1
                    // and surrounded by saves of the accumulator and register 0x03 and by the bit
                    // remapping in both directions.
                    Dictionary<int, byte?> newDynamicRegisters = new ();

                    // The accumulator is saved in slot 0 only for register or accumulator results,
                    // because those are the only cases that restore it later.
                    if (IsLoadRRegister(instruction)
                        || IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters));
                    }

                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0);

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, newDynamicRegisters));

                    // Build the read view of register 0x08: keep bit 7, set bits 0 to 4, and set
                    // bit 5 only if bit 3 is set. Example: 0x88 gives 0x80, then 0x9F, then 0xBF;
                    // 0x08 gives 0x00, then 0x1F, then 0x3F.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, null, 0);

                    instruction.QuanenoInstructions.Add(IrType.ANDLW, null, 0b10000000);

                    instruction.QuanenoInstructions.Add(IrType.IORLW, null, 0b00011111);

                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 0x08, null, 3);
                    instruction.QuanenoInstructions.Add(IrType.IORLW, null, 0b00100000);

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, newDynamicRegisters));

                    // When IsLoadStatusRegister holds, slot 2 is written into register 0x03 before
                    // the main operation.
                    if (IsLoadStatusRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, newDynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);
                    }

                    // For accumulator results, the accumulator is restored from slot 0 before the
                    // main operation. Because the in-place swap is emitted here, the restore near
                    // the end emits only the second SWAPR in that case.
                    if (IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 0);
                    }

                    // INCRSZ and DECRSZ with a register destination become ADDAR or SUBAR on slot
                    // 1, keeping the constant and bit (NewBit if set). The skip is added back at
                    // the end, decided by bit 2 of slot 2.
                    if (IsLoadRRegister(instruction)
                        && this.IsDECINCRSZInstruction(instruction))
                    {
                        instruction.QuanenoInstructions.Add(
                            instruction.IsInstruction(IrType.INCRSZ) ? IrType.ADDAR : IrType.SUBAR,
                            ReadNewDynamicRegisters(1, instruction, newDynamicRegisters),
                            instruction.Constant,
                            instruction.NewBit ?? instruction.Bit,
                            isMainInstruction: true);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(
                            instruction.NewIrType ?? instruction.IrType,
                            ReadNewDynamicRegisters(1, instruction, newDynamicRegisters),
                            instruction.Constant,
                            instruction.NewBit ?? instruction.Bit,
                            isMainInstruction: true);
                    }

                    // Write-back for register results: slot 1 is remapped into register 0x08 the
                    // same way as in the MOVAR case, with bit 7 kept, bit 5 moved to bit 3, and
                    // only bits 7 and 3 of the register replaced.
                    if (IsLoadRRegister(instruction))
                    {
                        // Saving register 0x03 after the main operation means slot 2 holds its
                        // post-operation value, and that value is what gets written back to
                        // register 0x03 below.
                        if (IsChangeStatus(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0);

                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, newDynamicRegisters));
                        }

                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, 0);

                        instruction.QuanenoInstructions.Add(IrType.ANDLW, null, 0b10000000);

                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, 5);
                        instruction.QuanenoInstructions.Add(IrType.IORLW, null, 0b00001000);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters));

                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, null, 0);

                        instruction.QuanenoInstructions.Add(IrType.ANDLW, null, 0b01110111);

                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newDynamicRegisters), null, 0);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x08);

                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, newDynamicRegisters), null, 0);

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);

                        // The in-place swap is left out when it was already emitted before the
                        // main operation for accumulator results.
                        if (!IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 1);
                        }
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newDynamicRegisters), null, 0);


                        // Emits a BTRSS on bit 2 of slot 2 so that a skip still follows the ADDAR
                        // or SUBAR that replaced INCRSZ or DECRSZ.
                        if (this.IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(2, instruction, newDynamicRegisters), null, 2);
                        }
                    }

                    return newDynamicRegisters.Values.All(value => value.HasValue);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// For a BSCR instruction on bit 5, appends the same operation on bit 3 as a non-main
        /// instruction and returns true; any other instruction adds nothing and returns false.
        /// </summary>
        protected bool Search_BSCR_R8(Instruction instruction)
        {
            if (this.IsBSCRInstruction(instruction)
                && instruction.Bit == 0x05)
            {
                instruction.QuanenoInstructions.Add(
                    instruction.NewIrType ?? instruction.IrType,
                    instruction.Register,
                    null,
                    0x03,
                    isMainInstruction: false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the current MOVAR directly follows a MOVIA. In one-to-one mode that is enough;
        /// otherwise it searches the previous instruction's converted output for its main MOVIA
        /// with a constant and patches it in place, returning false if none is found.
        /// </summary>
        protected bool Search_MOVIA_R8(Instruction instruction)
        {
            if (instruction.Index != 0
                && instruction.IsInstruction(IrType.MOVAR)
                && instruction.Instructions[instruction.Index - 1].IsInstruction(IrType.MOVIA))
            {
                if (this.Config.OneToOneConvert)
                {
                    return true;
                }

                foreach (QuanenoInstruction miaInstruction in instruction.Instructions[instruction.Index - 1].QuanenoInstructions)
                {
                    if (miaInstruction.IsMainInstruction && miaInstruction.IrType == IrType.MOVIA)
                    {
                        if (miaInstruction.Constant is not null)
                        {
                            // Copies bit 5 of the constant onto bit 3 (0x20 shifted right by 2 is
                            // 0x08) and keeps every other bit, so 0x20 becomes 0x28, 0xA5 becomes
                            // 0xAD, and 0x05 stays 0x05. Bit 3 is never cleared.
                            int? oldBits = (miaInstruction.Constant & 0b00100000) >> 2;
                            int? oldData = miaInstruction.Constant;
                            miaInstruction.Constant = (ushort?)(oldData | oldBits);
                            return true;
                        }
                    }
                }

            }

            return false;
        }
    }
}

/*
 * Converts one instruction that uses register 8 into entries in its QuanenoInstructions list,
 * choosing the path by instruction kind and by Config.OneToOneConvert. In one-to-one mode most
 * paths hand off to WriteMaskRRegister with a full 0xff mask. Otherwise the code saves the
 * accumulator and register 3 into dynamic register slots 0 to 3, runs the operation against a slot
 * copy, and writes the result back so that bit 5 of the copy maps to bit 3 of register 8.
 * Search_MOVIA_R8 may also rewrite the constant of the previous instruction's MOVIA, so the
 * previous instruction must already have its QuanenoInstructions filled. Paths that use slots
 * report success only when none of the numbers recorded in registerNumber is null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    class Rule_Feeling_R8_First : Abstract_ConvertRule
    {
        public Rule_Feeling_R8_First(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {

        }

        public override bool Excuse(Instruction instruction)
        {
            // Any exception from the helpers is turned into a false result by the catch below, and
            // entries appended before the throw stay in the list.
            try
            {
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // This is evaluated before the mode test because, outside one-to-one mode, it
                    // also patches the preceding MOVIA's constant. When that succeeds, the MOVAR
                    // needs no dynamic-register sequence.
                    bool isMOVIA = Search_MOVIA_R8(instruction);

                    if (Config.OneToOneConvert || isMOVIA)
                    {
                        // The last argument is false when a preceding MOVIA was found and true
                        // otherwise.
                        return WriteMaskRRegister(instruction, 8, 0xff, false, !isMOVIA);
                    }
                    else
                    {
                        // The same dictionary is passed to every ReadNewDynamicRegisters call in
                        // this sequence, and the return value checks the values recorded in it.
                        Dictionary<int, byte?> registerNumber = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVWF, ReadNewDynamicRegisters(0, instruction, registerNumber), null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0); //W_ISR<3>-0
                        instruction.QuanenoInstructions.Add(IrType.MOVWF, ReadNewDynamicRegisters(3, instruction, registerNumber), null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, registerNumber), null, 0);
                        // ANDIA 192 (0b11000000) keeps bits 7 and 6 of the saved byte. BTRSC on
                        // slot 0 bit 5 skips the IORIA when that bit is clear, so bit 5 arrives as
                        // bit 3 (value 8). Example: 160 gives 128, then 128 | 8 = 136.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 192, null); //STATUS<2>&<1>-0
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, registerNumber), null, 5); //STATUS<5>
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 8, null); //STATUS<1>-1
                        instruction.QuanenoInstructions.Add(IrType.MOVWF, ReadNewDynamicRegisters(1, instruction, registerNumber), null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0); //STATUS
                        // 55 = 0b00110111 keeps bits 0 to 2, 4 and 5 of register 8 and clears bits
                        // 3, 6 and 7, which the OR with slot 1 then supplies.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 55, null); //STATUS<7,3,1-0>-0
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, registerNumber), null, 0); //TEMP1_ISR<7,3,1-0>
                        instruction.QuanenoInstructions.Add(IrType.MOVWF, 8, null, null, true); //Finaly MOVWF STATUS
                        // The two SWAPR steps on slot 0, with destination 1 and then 0, bring the
                        // byte saved in slot 0 back into the accumulator, because swapping twice
                        // cancels out.
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerNumber), null, 1); //STATUS<3,1-0>
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerNumber), null, 0); //W_ISR<3,1-0>
                        return registerNumber.Values.All(value => value != null);
                    }
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (Config.OneToOneConvert)
                    {
                        return WriteMaskRRegister(instruction, 8, 0xff, false, true);
                    }
                    else
                    {
                        // Register 3 is parked in slot 1, register 8 is ANDed in place with 55 so
                        // bits 3, 6 and 7 become 0, and register 3 is then restored from slot 1.
                        Dictionary<int, byte?> registerNumber = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVWF, ReadNewDynamicRegisters(0, instruction, registerNumber), null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0); //W_ISR<3>-0
                        instruction.QuanenoInstructions.Add(IrType.MOVWF, ReadNewDynamicRegisters(1, instruction, registerNumber), null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 55, null); //STATUS<7,3,1-0>-0
                        instruction.QuanenoInstructions.Add(IrType.ANDAR, 8, null, 1); //TEMP1_ISR<7,3,1-0>
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, registerNumber), null, 0); //TEMP1_ISR<7,3,1-0>
                        instruction.QuanenoInstructions.Add(IrType.MOVWF, 3, null, null, true); //Finaly MOVWF W_ISR<3>
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerNumber), null, 1); //STATUS<3,1-0>
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerNumber), null, 0); //W_ISR<3,1-0>
                        return registerNumber.Values.All(value => value != null);
                    }

                }
                else if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    // Bit 5 is redirected to bit 3, and bits 6 and 7 are kept as they are. Each
                    // becomes a single entry returned before the mode test, and any other bit
                    // falls through.
                    switch (instruction.Bit)
                    {
                        case 5:
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 3, true);
                            return true;
                        case 6:
                        case 7:
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true);
                            return true;
                        default:
                            break;
                    }

                    if (Config.OneToOneConvert)
                    {
                        return WriteMaskRRegister(instruction, 8, 0xff, false, true);
                    }
                    else
                    {
                        // Outside one-to-one mode, the remaining bits become placeholders: a NOP
                        // for BSCR-type and other non-BTRSC instructions, and for BTRSC an LGOTO
                        // to Index + 2, so index 10 jumps to 12.
                        if (IsBSCRInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
                        }
                        else if (instruction.IsInstruction(IrType.BTRSC))
                        {
                            instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
                        }

                        return true;
                    }
                }
                else
                {
                    if (Config.OneToOneConvert)
                    {
                        return WriteMaskRRegister(instruction, 8, 0xff, false, true);
                    }
                    else
                    {
                        // Any other instruction runs against slot 1. Slot 0 holds the accumulator
                        // when it is loaded, and slot 2 holds the register 8 view built below.
                        Dictionary<int, byte?> registerNumber = new Dictionary<int, byte?>();
                        if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVWF, ReadNewDynamicRegisters(0, instruction, registerNumber), null, null);
                        }
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0); //W_ISR<3>-0
                        instruction.QuanenoInstructions.Add(IrType.MOVWF, ReadNewDynamicRegisters(2, instruction, registerNumber), null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0); //STATUS
                        // This builds the view the operation sees: bits 7 and 6 of register 8 are
                        // kept, bits 0 to 4 are set by IORIA 31, and bit 5 is set only when
                        // register 8 bit 3 is set. Example: 72 gives 64, then 95, then 127.
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 192, null); //STATUS<2>&<1>-0
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 31, null);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, 8, null, 3);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 32, null); //STATUS<1>-1
                        instruction.QuanenoInstructions.Add(IrType.MOVWF, ReadNewDynamicRegisters(2, instruction, registerNumber), null, null); //While the STATUS's zero changed
                        // For instructions that load the status register, the built view is also
                        // copied into register 3.
                        if (IsLoadStatusRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, registerNumber), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVWF, 3, null, null); //MOVWF W_ISR<3>
                        }
                        // After this pair, slot 0 holds the swapped byte and the accumulator holds
                        // the original. This is why the restore further down issues only the
                        // second swap in this case.
                        if(IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerNumber), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerNumber), null, 0);
                        }
                        if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                        {
                            // When INCRSZ or DECRSZ loads a register, it becomes ADDAR (for
                            // INCRSZ) or SUBAR (otherwise) on slot 1, and a BTRSS on slot 2 is
                            // appended after the write-back.
                            instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.ADDAR : IrType.SUBAR, ReadNewDynamicRegisters(1, instruction, registerNumber), instruction.Constant, instruction.NewBit ?? instruction.Bit, true); //Finaly *AR Instruction
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, registerNumber), instruction.Constant, instruction.NewBit ?? instruction.Bit, true); //Finaly *AR Instruction
                        }
                        // This writes slot 1 back into register 8. Bits 7 and 6 are copied, bit 5
                        // goes to bit 3, and the mask 55 keeps register 8's own bits 0 to 2, 4 and
                        // 5. Example: result 224 gives 200, and register 8 = 5 becomes 5 | 200 =
                        // 205.
                        if (IsLoadRRegister(instruction))
                        {
                            if(IsChangeStatus(instruction))
                            {
                                // With a status change, register 3 is copied into slot 2, so the
                                // later copy from slot 2 leaves register 3 as it is. Otherwise
                                // register 3 receives the view built before the operation ran.
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0); //W_ISR<3>-0
                                instruction.QuanenoInstructions.Add(IrType.MOVWF, ReadNewDynamicRegisters(2, instruction, registerNumber), null, null);
                            }
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, registerNumber), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 192, null); //STATUS<2>&<1>-0
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, registerNumber), null, 5);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, 8, null); //STATUS<1>-1
                            instruction.QuanenoInstructions.Add(IrType.MOVWF, ReadNewDynamicRegisters(1, instruction, registerNumber), null, null);
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0); //STATUS
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 55, null); //STATUS<7,3,1-0>-0
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, registerNumber), null, 0); //TEMP1_ISR<7,3,1-0>
                            instruction.QuanenoInstructions.Add(IrType.MOVWF, 8, null, null); //Finaly MOVWF STATUS
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, registerNumber), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVWF, 3, null, null); //Finaly MOVWF W_ISR<3>
                            // Without the earlier ACC swap pair, slot 0 still holds the original
                            // byte and must be swapped in place first. With that pair, one swap
                            // into the accumulator is enough.
                            if (!IsLoadACCRegister(instruction))
                            {
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerNumber), null, 1); //STATUS<3,1-0>
                            }
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerNumber), null, 0); //W_ISR<3,1-0>
                            if (IsDECINCRSZInstruction(instruction))
                            {
                                // This is appended last for INCRSZ and DECRSZ, so the test on bit
                                // 2 of slot 2 follows the full write-back and the restore of
                                // register 3.
                                instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(2, instruction, registerNumber), null, 2);
                            }
                        }
                        // A single null slot number fails the whole conversion.
                        return registerNumber.Values.All(value => value != null);
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// For a BSCR-type instruction on bit 5, this appends the same operation on bit 3 of the
        /// same register and returns true. In every other case it adds nothing and returns false.
        /// The added entry has no constant and no trailing true argument.
        /// </summary>
        protected bool Search_BSCR_R8(Instruction instruction)
        {
            if (IsBSCRInstruction(instruction))
            {
                switch (instruction.Bit)
                {
                    case 5:
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, null, 3);
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }

        protected bool Search_MOVIA_R8(Instruction instruction)
        {
            // Index != 0 guards the Index - 1 lookup, and only a MOVAR directly preceded by a
            // MOVIA qualifies.
            if (instruction.Index != 0 && instruction.IsInstruction(IrType.MOVAR) && instruction.Instructions[instruction.Index - 1].IsInstruction(IrType.MOVIA))
            {
                // In one-to-one mode the match alone is reported and nothing is modified.
                if (Config.OneToOneConvert)
                {
                    return true;
                }
                else
                {
                    // Only the first entry that is a main MOVIA with a non-null constant is
                    // patched.
                    foreach (QuanenoInstruction quanenoInstruction in instruction.Instructions[instruction.Index - 1].QuanenoInstructions)
                    {
                        if (quanenoInstruction.IsMainInstruction && quanenoInstruction.IrType == IrType.MOVIA && quanenoInstruction.Constant != null)
                        {
                            // This copies bit 5 of the constant into bit 3 by masking 32 and
                            // shifting right by 2, and bit 3 is only ever set. Example: 37 & 32 =
                            // 32, 32 >> 2 = 8, and 37 | 8 = 45.
                            ushort bit = (ushort)(((quanenoInstruction.Constant & 0b100000)) >> 2); //Get bit
                            quanenoInstruction.Constant = (ushort?)((quanenoInstruction.Constant ?? 0) | bit); //Set dynamic bit
                            return true;
                        }
                    }
                }
            }
            // The result is false when there is no preceding MOVIA or no patchable entry, which
            // sends Excuse to the dynamic-register sequence.
            return false;
        }
    }
}

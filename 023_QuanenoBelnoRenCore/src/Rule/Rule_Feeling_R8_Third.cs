/*
 * Rewrites one Instruction into a sequence appended to its QuanenoInstructions list, choosing
 * among four paths: MOVAR, CLRR, bit instructions with a non-null Bit, and all others. When
 * Config.OneToOneConvert is set, and for MOVAR also when Search_MOVIA_R8 returns true, the work
 * goes to the inherited WriteMaskRRegister; the bit path checks IsNotMask and bit 5 before that.
 * The remaining paths emit fixed Add sequences whose register operands come from
 * ReadNewDynamicRegisters, with one dictionary shared per call whose values decide the result.
 * Mask is set once at construction and used both directly and as the complement (byte)(0xFF - Mask
 * - 8).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    // Rule 8 handles the Mask
    class Rule_Feeling_R8_Third : Rule_Feeling_R8_First
    {
        /// <summary>
        /// Set only by the constructor; read in ANDWI immediates, in the complement immediates and
        /// by IsNotMask.
        /// </summary>
        protected byte Mask { get; }

        /// <summary>
        /// The mask defaults to 0xFF when the caller omits it; the dictionary and config pass
        /// straight to the base constructor.
        /// </summary>
        public Rule_Feeling_R8_Third(
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config,
            byte mask = 0xFF
            )
            : base(registerStatus, config)
        {
            Mask = mask;
        }

        /// <summary>
        /// Returns true only when every dynamic register slot read through ReadNewDynamicRegisters
        /// resolved to a value; any exception while emitting also yields false, and whatever was
        /// already appended to QuanenoInstructions stays there.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            bool result;
            try
            {
                // MOVAR path; the emitted order matters because each MOVR/MOVAR pair moves a value
                // through the working register before the next step reads it.
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // Evaluated before the config check so its value also feeds the last
                    // WriteMaskRRegister argument, which is true only when no match was found.
                    bool needSearchMovia = Search_MOVIA_R8(instruction);

                    if (Config.OneToOneConvert || needSearchMovia)
                    {
                        return WriteMaskRRegister(instruction, 0x08, 0xFF, false, !needSearchMovia);
                    }
                    // One dictionary for this call, handed to every ReadNewDynamicRegisters call
                    // so that slot numbers 0, 1 and 3 resolve against the same mapping.
                    Dictionary<int, byte?> dynamicMapping = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, null);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, dynamicMapping), null, null);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, 0);
                    // Ands the loaded value with Mask; with the default 0xFF no bits are cleared.
                    instruction.QuanenoInstructions.Add(IrType.ANDWI, null, (ushort)Mask, null);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, 5);
                    instruction.QuanenoInstructions.Add(IrType.IORWI, null, (ushort)8, null);

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicMapping), null, null);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, null, 0);
                    // Complement immediate: for Mask 0xF0 it is 0xFF - 0xF0 - 8 = 0x07; for the
                    // default 0xFF the sum is -8, which the byte cast wraps to 0xF8 in the default
                    // unchecked context.
                    instruction.QuanenoInstructions.Add(IrType.ANDWI, null, (ushort)(byte)(0xFF - Mask - 8), null);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicMapping), null, 0);
                    // Only this MOVAR to 0x08 is flagged as the main instruction of the sequence.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x08, null, null, isMainInstruction: true);

                    // Paired SWAPR on slot 0, first with 1 then with 0 in the last operand, close
                    // the sequence.
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, 0);
                    // Computed after every Add, so a sequence whose slots did not all resolve
                    // stays in the list even though false is returned.
                    result = dynamicMapping.Values.All(value => value != null);
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    // CLRR ignores Search_MOVIA_R8 and delegates only on the config flag, always
                    // passing true as the last argument.
                    if (Config.OneToOneConvert)
                    {
                        return WriteMaskRRegister(instruction, 0x08, 0xFF, false, true);
                    }
                    Dictionary<int, byte?> dynamicMapping = new Dictionary<int, byte?>();

                    // Uses only slots 0 and 1, so the mapping checked afterwards holds at most
                    // those keys.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, null);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicMapping), null, null);
                    // Loads the same complement immediate as the MOVAR path; the ANDAR into 0x08
                    // then applies it.
                    instruction.QuanenoInstructions.Add(IrType.MOVIA, null, (ushort)(byte)(0xFF - Mask - 8), null);
                    instruction.QuanenoInstructions.Add(IrType.ANDAR, 0x08, null, 1);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicMapping), null, 0);
                    // The main instruction here is the MOVAR to 0x03, not an operation on the CLRR
                    // target.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null, isMainInstruction: true);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, 0);
                    result = dynamicMapping.Values.All(value => value != null);
                }
                else if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    // Bits that IsNotMask accepts are re-emitted unchanged, using NewIrType when
                    // set and otherwise the original type.
                    if (IsNotMask(instruction.Bit.Value, Mask, false))
                    {
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, isMainInstruction: true);
                        return true;
                    }
                    // Bit is known to be non-null on this path, so bit always holds its value.
                    int? bit = instruction.Bit == null ? null : (int?)instruction.Bit.Value;
                    // Bit 5 is re-emitted with 0x03 as its bit operand while type, register and
                    // constant are kept.
                    if (bit == 5)
                    {
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, 0x03, isMainInstruction: true);
                        return true;
                    }
                    // Only bits that are neither accepted by IsNotMask nor equal to 5 reach the
                    // config check.
                    if (Config.OneToOneConvert)
                    {
                        return WriteMaskRRegister(instruction, 0x08, 0xFF, false, true);
                    }
                    // The bit operation itself is not emitted; a jump takes its place as the main
                    // instruction.
                    if (IsBSCRInstruction(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.GOTO, null, null, null, isMainInstruction: true);
                    }
                    else if (instruction.IsInstruction(IrType.BTRSC))
                    {
                        // BTRSC becomes a long jump two past its own index, e.g. Index 10 targets
                        // 12; other bit forms get a GOTO with no operand.
                        instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, isMainInstruction: true);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.GOTO, null, null, null, isMainInstruction: true);
                    }
                    result = true;
                }
                else
                {
                    // General path for every instruction not caught above, controlled by the
                    // IsLoad* and status predicates.
                    if (Config.OneToOneConvert)
                    {
                        return WriteMaskRRegister(instruction, 0x08, 0xFF, false, true);
                    }
                    // Fresh mapping for this call; slots 0, 1 and 2 may be requested depending on
                    // which predicates hold.
                    Dictionary<int, byte?> dynamicMapping = new Dictionary<int, byte?>();

                    // The leading MOVAR on slot 0 is emitted only when the instruction loads the R
                    // register or the accumulator.
                    if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, null);
                    }
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0);
                    // Slot 2 receives the value read from 0x03 just before, kept so it can be
                    // written back later.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicMapping), null, null);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.ANDWI, null, (ushort)Mask, null);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 0x08, null, 0x03);
                    instruction.QuanenoInstructions.Add(IrType.IORWI, null, (ushort)0x20, null);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicMapping), null, null);
                    // For status loads the saved copy in slot 2 is restored to 0x03 before the
                    // main instruction.
                    if (IsLoadStatusRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dynamicMapping), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null);
                    }
                    // Accumulator loads get the SWAPR pair on slot 0 before the main instruction
                    // rather than after it.
                    if (IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, 0);
                    }
                    // When IsDECINCRSZInstruction also holds, INCRSZ is emitted as ADDAR and any
                    // other accepted form as SUBAR, both on slot 1.
                    if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                    {
                        instruction.QuanenoInstructions.Add(
                            instruction.IsInstruction(IrType.INCRSZ) ? IrType.ADDAR : IrType.SUBAR,
                            ReadNewDynamicRegisters(1, instruction, dynamicMapping),
                            instruction.Constant,
                            instruction.NewBit ?? instruction.Bit,
                            isMainInstruction: true);
                    }
                    else
                    {
                        // Otherwise the instruction keeps its type, or NewIrType when set, but its
                        // register operand becomes slot 1; NewBit likewise overrides Bit.
                        instruction.QuanenoInstructions.Add(
                            instruction.NewIrType ?? instruction.IrType,
                            ReadNewDynamicRegisters(1, instruction, dynamicMapping),
                            instruction.Constant,
                            instruction.NewBit ?? instruction.Bit,
                            isMainInstruction: true);
                    }
                    // Tail for R-register loads: re-applies Mask to slot 1, merges it into 0x08
                    // and restores 0x03 from slot 2.
                    if (IsLoadRRegister(instruction))
                    {
                        // Status-changing instructions first save 0x03 into slot 2 again, so the
                        // later restore writes the post-operation value.
                        if (IsChangeStatus(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicMapping), null, null);
                        }
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicMapping), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDWI, null, (ushort)Mask, null);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, dynamicMapping), null, 0x05);
                        instruction.QuanenoInstructions.Add(IrType.IORWI, null, (ushort)8, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicMapping), null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDWI, null, (ushort)(byte)(0xFF - Mask - 8), null);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicMapping), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x08, null, null);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dynamicMapping), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null);
                        // With an accumulator load, the first SWAPR of the pair was already
                        // emitted before the main instruction, so only the second one is added
                        // here.
                        if (!IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, 1);
                        }
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicMapping), null, 0);
                        // Increment/decrement-and-skip forms end with a BTRSS on slot 2 bit 0x02,
                        // tested after 0x03 has been restored.
                        if (IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(
                                IrType.BTRSS,
                                ReadNewDynamicRegisters(2, instruction, dynamicMapping),
                                null,
                                0x02);
                        }
                    }
                    // As in the other paths, a false result does not remove what was appended.
                    result = dynamicMapping.Values.All(value => value != null);
                }
            }
            catch
            {
                // Any exception, including one thrown inside ReadNewDynamicRegisters or Add, ends
                // in false with no rethrow.
                result = false;
            }
            return result;
        }
    }
}

/*
 * Rewrites one source instruction into a sequence of replacement instructions appended to its
 * QuanenoInstructions list, and reports through Excuse whether the rewrite succeeded. Excuse
 * checks the instruction in a fixed order: MOVAR, then CLRR, then bit instructions that carry a
 * bit number (split into the IsBSCRInstruction group and the rest), and finally a general
 * expansion for everything left. When Config.OneToOneConvert is set, each branch that would expand
 * to several instructions emits one NOP instead, with both trailing arguments true. Expanded
 * branches get working registers from ReadNewDynamicRegisters through a per-call dictionary, and
 * they succeed only if that dictionary ends with no null values. Every exit path, exceptions
 * included, finishes with SetComment.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.BelnoRen.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Derives from Abstract_ConvertRule and does all of its work in the Excuse override. It relies
    /// on inherited members: ReadNewDynamicRegisters, the Is... predicates, SetComment and Config.
    /// </summary>
    internal class Rule_Sinomcu_R8_First : Abstract_ConvertRule
    {
        /// <summary>
        /// Passes both arguments straight to the base constructor and adds no fields, so all state
        /// this rule reads lives in the base class.
        /// </summary>
        public Rule_Sinomcu_R8_First(
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config
        )
            : base(registerStatus, config) { }

        /// <summary>
        /// Returns true when the replacement sequence was emitted and every dynamic register
        /// requested along the way is non-null, and false on any exception. The order of the checks
        /// matters: an instruction matching MOVAR or CLRR never reaches the bit or general logic,
        /// and a bit instruction whose Bit is null falls through to the general expansion.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            // Every branch appends to QuanenoInstructions as it goes. A failure partway through
            // can leave a partial sequence behind, and the caller sees false.
            try
            {
                // The MOVAR expansion uses three dynamic slots. Slot 0 feeds the opening MOVAR,
                // the bit tests and the closing SWAPR pair. Slot 1 is the operand of CLRR, BSR and
                // both IORAR steps. Slot 2 takes the register 3 round trip.
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // In one-to-one mode the whole expansion is replaced by a single NOP, so one
                    // input instruction yields exactly one output instruction.
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }
                    // A fresh dictionary for this call. Every ReadNewDynamicRegisters call in this
                    // branch receives this same instance, and the final check inspects only what
                    // those calls leave in it.
                    Dictionary<int, byte?> registers = new Dictionary<int, byte?>();
                    instruction.QuanenoInstructions.Add(
                        IrType.MOVAR,
                        ReadNewDynamicRegisters(0, instruction, registers)
                    );
                    // This step is mirrored at the end of the branch: here register 3 is followed
                    // by MOVAR to slot 2, and there MOVR from slot 2 is followed by MOVAR 3. Keep
                    // the two halves paired when editing.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                    instruction.QuanenoInstructions.Add(
                        IrType.MOVAR,
                        ReadNewDynamicRegisters(2, instruction, registers)
                    );
                    // CLRR on slot 1 comes before the BSR and the two IORAR steps that target slot
                    // 1 again, so those steps start from the cleared slot.
                    instruction.QuanenoInstructions.Add(
                        IrType.CLRR,
                        ReadNewDynamicRegisters(1, instruction, registers)
                    );

                    // The BTRSC on slot 0 bit 0 is immediately followed by BSR on slot 1 bit 5.
                    // Keep them adjacent, as with the other BTRSC/BTRSS pairs below.
                    instruction.QuanenoInstructions.Add(
                        IrType.BTRSC,
                        ReadNewDynamicRegisters(0, instruction, registers),
                        null,
                        0
                    );
                    instruction.QuanenoInstructions.Add(
                        IrType.BSR,
                        ReadNewDynamicRegisters(1, instruction, registers),
                        null,
                        5
                    );
                    instruction.QuanenoInstructions.Add(
                        IrType.MOVR,
                        ReadNewDynamicRegisters(0, instruction, registers),
                        null,
                        0
                    );
                    // 0xC0 has only bits 7 and 6 set, and the 0x1F two steps below has bits 4 to
                    // 0. Together with bit 5 from the BSR above this gives 0xC0 | 0x20 | 0x1F =
                    // 0xFF, so the three contributions into slot 1 never overlap.
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xC0);
                    instruction.QuanenoInstructions.Add(
                        IrType.IORAR,
                        ReadNewDynamicRegisters(1, instruction, registers),
                        null,
                        1
                    );
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x1F);
                    instruction.QuanenoInstructions.Add(
                        IrType.IORAR,
                        ReadNewDynamicRegisters(1, instruction, registers),
                        null,
                        0
                    );
                    // Register 8 receives the assembled value before the IOSTR/IOST 15 sequence
                    // starts.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 8);
                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);
                    // 0x83 has bits 7, 1 and 0 set. The IORIA constants that follow, 0x8 (bit 3),
                    // 0x40 (bit 6) and 0x14 (bits 4 and 2), cover every other bit except bit 5.
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x83);
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x8);
                    // 0x8 has no bit test before it, while 0x40 and 0x14 each follow one on slot
                    // 0: BTRSS on bit 2 and BTRSC on bit 1.
                    instruction.QuanenoInstructions.Add(
                        IrType.BTRSS,
                        ReadNewDynamicRegisters(0, instruction, registers),
                        null,
                        2
                    );
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x40);
                    instruction.QuanenoInstructions.Add(
                        IrType.BTRSC,
                        ReadNewDynamicRegisters(0, instruction, registers),
                        null,
                        1
                    );
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x14);
                    // This is the only step in this branch with the fifth argument true. The CLRR
                    // and BSCR bit-1/bit-2 expansions flag their IOST the same way, while the
                    // other expansions flag the rewritten instruction instead.
                    instruction.QuanenoInstructions.Add(IrType.IOST, 15, null, null, true);
                    // The closing half starts here: slot 2 goes back to register 3, then the SWAPR
                    // pair on slot 0 runs with 1 and then 0 as the last argument. The CLRR and
                    // BSCR expansions close in the same order.
                    instruction.QuanenoInstructions.Add(
                        IrType.MOVR,
                        ReadNewDynamicRegisters(2, instruction, registers),
                        null,
                        0
                    );
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                    instruction.QuanenoInstructions.Add(
                        IrType.SWAPR,
                        ReadNewDynamicRegisters(0, instruction, registers),
                        null,
                        1
                    );
                    instruction.QuanenoInstructions.Add(
                        IrType.SWAPR,
                        ReadNewDynamicRegisters(0, instruction, registers),
                        null,
                        0
                    );
                    // All over an empty dictionary yields true, so if the ReadNewDynamicRegisters
                    // calls store nothing the branch still succeeds. A single null value makes it
                    // false, even though every instruction above has already been appended.
                    return registers.Values.All(value => value != null);
                }

                // A shorter form of the MOVAR expansion. Slot 0 and the closing SWAPR pair are the
                // same, slot 1 takes the register 3 round trip, and no value is assembled bit by
                // bit.
                if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }
                    Dictionary<int, byte?> registers = new Dictionary<int, byte?>();
                    instruction.QuanenoInstructions.Add(
                        IrType.MOVAR,
                        ReadNewDynamicRegisters(0, instruction, registers)
                    );
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                    instruction.QuanenoInstructions.Add(
                        IrType.MOVAR,
                        ReadNewDynamicRegisters(1, instruction, registers)
                    );
                    // 0x1F covers bits 4 to 0, the same mask the MOVAR branch applies before its
                    // last IORAR; here it is applied through ANDAR on register 8.
                    instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0x1F);
                    instruction.QuanenoInstructions.Add(IrType.ANDAR, 8, null, 1);
                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x83);
                    // 0x48 is 0x40 | 0x8, that is bits 6 and 3. After the same 0x83 mask, this
                    // branch passes both to one IORIA with no bit test in between and never adds
                    // 0x14.
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x48);
                    instruction.QuanenoInstructions.Add(IrType.IOST, 15, null, null, true);
                    instruction.QuanenoInstructions.Add(
                        IrType.MOVR,
                        ReadNewDynamicRegisters(1, instruction, registers),
                        null,
                        0
                    );
                    // Mirrors the MOVR 3 / MOVAR slot 1 pair at the top, followed by the same
                    // SWAPR closing on slot 0.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                    instruction.QuanenoInstructions.Add(
                        IrType.SWAPR,
                        ReadNewDynamicRegisters(0, instruction, registers),
                        null,
                        1
                    );
                    instruction.QuanenoInstructions.Add(
                        IrType.SWAPR,
                        ReadNewDynamicRegisters(0, instruction, registers),
                        null,
                        0
                    );
                    // Same success rule as the MOVAR branch: true only if no requested slot is
                    // null, and true for an empty dictionary.
                    return registers.Values.All(value => value != null);
                }

                // Taken only when Bit has a value and IsBitInstruction holds. The switches below
                // handle bits 0, 1, 2, 6 and 7 explicitly; any other value (3, 4, 5 or beyond)
                // drops to the code after its switch.
                if (instruction.Bit.HasValue && IsBitInstruction(instruction))
                {
                    // The IsBSCRInstruction group handles bits 1 and 2 with an IOSTR ... IOST 15
                    // sequence and never re-emits the original instruction for them, unlike the
                    // other bit path.
                    if (IsBSCRInstruction(instruction))
                    {
                        switch (instruction.Bit)
                        {
                            // Bit 0 is remapped to bit 5 with register and constant unchanged. For
                            // example, a bit-0 instruction on some register becomes the same type
                            // on that register with bit 5. NewIrType replaces the type when it is
                            // set.
                            case 0:
                                instruction.QuanenoInstructions.Add(
                                    instruction.NewIrType ?? instruction.IrType,
                                    instruction.Register,
                                    instruction.Constant,
                                    5,
                                    true
                                );
                                return true;
                            case 1:
                                if (Config.OneToOneConvert)
                                {
                                    instruction.QuanenoInstructions.Add(
                                        IrType.NOP,
                                        null,
                                        null,
                                        null,
                                        true,
                                        true
                                    );
                                    return true;
                                }
                                // Slot 0 brackets the sequence as in the CLRR branch, and slot 1
                                // takes the register 3 round trip.
                                Dictionary<int, byte?> registers1 =
                                    new Dictionary<int, byte?>();
                                instruction.QuanenoInstructions.Add(
                                    IrType.MOVAR,
                                    ReadNewDynamicRegisters(0, instruction, registers1)
                                );
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                                instruction.QuanenoInstructions.Add(
                                    IrType.MOVAR,
                                    ReadNewDynamicRegisters(1, instruction, registers1)
                                );
                                instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);
                                // 0xC3 has bits 7, 6, 1 and 0 set. It is followed by 0x1C (bits 4,
                                // 3 and 2) for BSR or 0x8 (bit 3 only) otherwise, so with BSR
                                // every bit except bit 5 is covered.
                                instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xC3);
                                // The comparison uses NewIrType when it is set, so an instruction
                                // whose NewIrType is BSR takes the 0x1C path even if its IrType
                                // differs.
                                if (
                                    (instruction.NewIrType ?? instruction.IrType)
                                    == IrType.BSR
                                )
                                {
                                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x1C);
                                }
                                else
                                {
                                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x8);
                                }
                                instruction.QuanenoInstructions.Add(IrType.IOST, 15, null, null, true);
                                instruction.QuanenoInstructions.Add(
                                    IrType.MOVR,
                                    ReadNewDynamicRegisters(1, instruction, registers1),
                                    null,
                                    0
                                );
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                                instruction.QuanenoInstructions.Add(
                                    IrType.SWAPR,
                                    ReadNewDynamicRegisters(0, instruction, registers1),
                                    null,
                                    1
                                );
                                instruction.QuanenoInstructions.Add(
                                    IrType.SWAPR,
                                    ReadNewDynamicRegisters(0, instruction, registers1),
                                    null,
                                    0
                                );
                                return registers1.Values.All(value => value != null);
                            // Bit 2 keeps the same bracket but touches only bit 6: BCR gets IORIA
                            // 0x40 and any other type gets ANDIA 0xBF. 0xBF is the exact
                            // complement of 0x40 (0xFF - 0x40).
                            case 2:
                                if (Config.OneToOneConvert)
                                {
                                    instruction.QuanenoInstructions.Add(
                                        IrType.NOP,
                                        null,
                                        null,
                                        null,
                                        true,
                                        true
                                    );
                                    return true;
                                }
                                Dictionary<int, byte?> registers2 =
                                    new Dictionary<int, byte?>();
                                instruction.QuanenoInstructions.Add(
                                    IrType.MOVAR,
                                    ReadNewDynamicRegisters(0, instruction, registers2)
                                );
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                                instruction.QuanenoInstructions.Add(
                                    IrType.MOVAR,
                                    ReadNewDynamicRegisters(1, instruction, registers2)
                                );
                                instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);
                                // The type test again prefers NewIrType over IrType.
                                if (
                                    (instruction.NewIrType ?? instruction.IrType)
                                    == IrType.BCR
                                )
                                {
                                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x40);
                                }
                                else
                                {
                                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xBF);
                                }
                                instruction.QuanenoInstructions.Add(IrType.IOST, 15, null, null, true);
                                instruction.QuanenoInstructions.Add(
                                    IrType.MOVR,
                                    ReadNewDynamicRegisters(1, instruction, registers2),
                                    null,
                                    0
                                );
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                                instruction.QuanenoInstructions.Add(
                                    IrType.SWAPR,
                                    ReadNewDynamicRegisters(0, instruction, registers2),
                                    null,
                                    1
                                );
                                instruction.QuanenoInstructions.Add(
                                    IrType.SWAPR,
                                    ReadNewDynamicRegisters(0, instruction, registers2),
                                    null,
                                    0
                                );
                                return registers2.Values.All(value => value != null);
                            // Bits 6 and 7 pass through with their own bit number. The only
                            // changes are the NewIrType substitution and the fifth argument set to
                            // true.
                            case 6:
                            case 7:
                                instruction.QuanenoInstructions.Add(
                                    instruction.NewIrType ?? instruction.IrType,
                                    instruction.Register,
                                    instruction.Constant,
                                    instruction.Bit,
                                    true
                                );
                                return true;
                        }
                        // Bits 3, 4, 5 and any other value end here as a bare NOP. Unlike the
                        // one-to-one NOP, the sixth argument is not passed.
                        instruction.QuanenoInstructions.Add(
                            IrType.NOP,
                            null,
                            null,
                            null,
                            true
                        );
                        return true;
                    }

                    // Non-BSCR bit instructions treat bits 0, 6 and 7 as the BSCR path does. Bits
                    // 1 and 2 move the instruction onto dynamic slot 1 with a new bit number, and
                    // the remaining values fall to the BTRSC/NOP choice below.
                    switch (instruction.Bit)
                    {
                        case 0:
                            instruction.QuanenoInstructions.Add(
                                instruction.NewIrType ?? instruction.IrType,
                                instruction.Register,
                                instruction.Constant,
                                5,
                                true
                            );
                            return true;
                        case 1:
                            if (Config.OneToOneConvert)
                            {
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                return true;
                            }

                            // Bit 1 becomes bit 4 on slot 1. Slots 0 and 1 are written by MOVAR
                            // around an IOSTR 15. The SWAPR pair on slot 0 comes before the
                            // rewritten instruction rather than after it, and the final step keeps
                            // the original type and constant.
                            Dictionary<int, byte?> bit1Registers = new Dictionary<int, byte?>();
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, bit1Registers));
                            instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, bit1Registers));
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, bit1Registers), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, bit1Registers), null, 0);
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, bit1Registers), instruction.Constant, 4, true);
                            // Same success test written with HasValue; an empty dictionary still
                            // yields true.
                            return bit1Registers.Values.All((byte? value) => value.HasValue);
                        case 2:
                            if (Config.OneToOneConvert)
                            {
                                instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                                return true;
                            }

                            // Bit 2 follows the bit-1 pattern with one extra COMR on slot 1 (last
                            // argument 1), and uses bit 6 instead of 4 in the final step.
                            Dictionary<int, byte?> bit2Registers = new Dictionary<int, byte?>();
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, bit2Registers));
                            instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, bit2Registers));
                            instruction.QuanenoInstructions.Add(IrType.COMR, ReadNewDynamicRegisters(1, instruction, bit2Registers), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, bit2Registers), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, bit2Registers), null, 0);
                            // Only this final step carries true in the fifth argument, as in the
                            // bit-1 case.
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, bit2Registers), instruction.Constant, 6, true);
                            return bit2Registers.Values.All((byte? value) => value.HasValue);
                        case 6:
                        case 7:
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true);
                            return true;
                    }
                    // For bits outside 0, 1, 2, 6 and 7, BTRSC becomes an LGOTO whose constant is
                    // Index + 2 (for example, Index 10 gives LGOTO 12), and every other type
                    // becomes a NOP. In an unchecked context the ushort cast keeps only the low 16
                    // bits of a sum above 65535.
                    if (instruction.IsInstruction(IrType.BTRSC))
                    {
                        instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true);
                    }
                    return true;
                }

                // Reached by any instruction that is neither MOVAR nor CLRR nor a bit instruction
                // with a bit number. It gets the general expansion, or a single NOP in one-to-one
                // mode.
                if (Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    return true;
                }

                // The general expansion uses four slots. Slot 0 serves the opening MOVAR and the
                // SWAPR steps, slot 1 is the register the rewritten instruction operates on, slot
                // 2 holds the value tested at bits 4 and 6, and slot 3 pairs with register 3.
                Dictionary<int, byte?> dynamicRegisters = new Dictionary<int, byte?>();
                // Slot 0 gets its opening MOVAR only when IsLoadRRegister or IsLoadACCRegister
                // holds, matching the later SWAPR steps, which run under the same two predicates.
                if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                {
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters));
                }

                // Register 3 is paired with slot 3 here. A MOVAR 3 from slot 3 is emitted only
                // under IsLoadStatusRegister or at the end of the IsLoadRRegister block, so other
                // instructions get no such step.
                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters));
                instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters));
                // The tests pair source bits with slot 1 bits: register 8 bit 5 with bit 0 (BSR),
                // slot 2 bit 4 with constant 2 (bit 1), and slot 2 bit 6 with constant 4 (bit 2).
                // The 0xC0 mask covers bits 7 and 6.
                instruction.QuanenoInstructions.Add(IrType.BTRSC, 8, null, 5);
                instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0);
                instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xC0);
                instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);
                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters));
                // CLRA makes the following IORIA 2 and IORIA 4 start from zero before IORAR
                // combines them into slot 1.
                instruction.QuanenoInstructions.Add(IrType.CLRA);
                instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 4);
                instruction.QuanenoInstructions.Add(IrType.IORIA, null, 2);
                instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 6);
                instruction.QuanenoInstructions.Add(IrType.IORIA, null, 4);
                instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                if (IsLoadStatusRegister(instruction))
                {
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                }
                // This SWAPR pair on slot 0 is the reason the IsLoadRRegister block below omits
                // its own first SWAPR when IsLoadACCRegister also holds.
                if (IsLoadACCRegister(instruction))
                {
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                }
                // INCRSZ becomes INCR and any other DEC/INC skip type becomes DECR, on slot 1 with
                // the original constant and NewBit (else Bit). This test checks the instruction
                // itself via IsInstruction, and NewIrType is not consulted.
                if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                {
                    instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
                }
                else
                {
                    // Every other instruction keeps its type (NewIrType if set) and constant but
                    // operates on slot 1 instead of instruction.Register.
                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), instruction.Constant, instruction.NewBit ?? instruction.Bit, true);
                }
                if (IsLoadRRegister(instruction))
                {
                    // When IsChangeStatus holds, slot 3 is refreshed from register 3 after the
                    // rewritten instruction, so the MOVR slot 3 / MOVAR 3 pair below uses the
                    // newer contents rather than those taken at the start.
                    if (IsChangeStatus(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters));
                    }
                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);
                    // 131, 8, 64 and 20 equal 0x83, 0x8, 0x40 and 0x14, the same constants and
                    // test order as the MOVAR branch, but these tests read slot 1 instead of slot
                    // 0. Here the IOST carries no fifth argument.
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 131);
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 8);
                    instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 2);
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 64);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 20);
                    instruction.QuanenoInstructions.Add(IrType.IOST, 15);
                    // Slot 2 is rebuilt from three parts: 32 (bit 5) from slot 1 bit 0, which
                    // reverses the opening step that took register 8 bit 5 into slot 1 bit 0; 192
                    // from slot 1's bits 7 and 6; and 31 from register 8's bits 4 to 0. Since 32 |
                    // 192 | 31 = 255, the three parts span the whole byte.
                    instruction.QuanenoInstructions.Add(IrType.CLRA);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.IORIA, null, 32);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 192);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 31);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 8);
                    // Slot 3 goes back to register 3, closing the pair opened at the start of the
                    // expansion.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                    // The in-place SWAPR is emitted only when the earlier accumulator restore has
                    // not already swapped slot 0.
                    if (!IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1);
                    }
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                    // The skip test is rebuilt from slot 3 bit 2, which was taken from register 3
                    // either at the start or, under IsChangeStatus, after the rewritten
                    // instruction.
                    if (IsDECINCRSZInstruction(instruction))
                    {
                        //DECRSZ 或 INCRSZ 需要再检查下条指令
                        instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, 2);
                    }
                }
                // Checks every slot that was requested. An instruction matching none of the load
                // predicates requests only slots 1, 2 and 3.
                return dynamicRegisters.Values.All((byte? value) => value.HasValue);
            }
            catch
            {
                // The exception itself is discarded, so the caller gets the same false it would
                // get from a null dynamic register.
                return false;
            }
            finally
            {
                // Runs after every return in the try and after the catch, so the comment is set on
                // success and failure alike, always with 224 and complementSet false.
                SetComment(224, complementSet: false, instruction);
            }
        }

    }
}

/*
 * Converts one HC18E010A source instruction into target instructions by appending them to that
 * instruction's QuanenoInstructions list, building on the base conversion rule it derives from.
 * Excuse checks the source in a fixed order: MOVAR, then CLRR, then bit instructions with a
 * non-null Bit, then a generic fallback. When Config.OneToOneConvert is set, several paths emit a
 * single NOP in place of an expansion. Multi-step expansions draw working registers from
 * ReadNewDynamicRegisters through a dictionary made for that one call, and they report success
 * only if every entry in it is non-null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Conversion rule for the HC18E010A source chip: each source instruction is expanded into
    /// target instructions stored in its QuanenoInstructions list.
    /// </summary>
    internal class Rule_HC18E010A_RB : Rule.Abstract_ConvertRule
    {
        #region Constructors

        /// <summary>
        /// Passes the register status table and the conversion settings unchanged to the base rule.
        /// No fields are declared here, so Excuse works only from its argument and the inherited
        /// members.
        /// </summary>
        public Rule_HC18E010A_RB(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns true when the instruction was handled and false when any step throws, because
        /// the empty catch swallows the exception and falls through to the final return. Expansions
        /// that use dynamic registers return the result of the null check on their slot dictionary
        /// instead. A false from that check still leaves every appended instruction in the list.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // Outside one-to-one mode, MOVAR expands to a fixed sequence; in one-to-one mode a
                // single NOP replaces it.
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    if (Config.OneToOneConvert) instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                    else
                    {
                        // A new dictionary per expansion keeps slot entries from carrying over
                        // between source instructions. Every ReadNewDynamicRegisters call below
                        // receives this same dictionary, whatever slot index (0 to 3 here) it asks
                        // for.
                        var dynamicRegisters = new Dictionary<int, byte?>();

                        // The sequence opens with a MOVAR into slot 0 and a MOVR of register 3. It
                        // closes with a MOVR of slot 3, a MOVAR to register 3 and two SWAPR on
                        // slot 0. CLRR and bit 7 use the same framing with slot 1 and slot 2 in
                        // place of slot 3, so edits here should be mirrored there.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters));
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters));
                        // This block and the next share one shape: load slot 0, fill slot 1 and
                        // slot 2, shift them, OR slot 2 into slot 1, then OR constant 248 with
                        // slot 1 and write the result to a fixed register, 15 here.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 4);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters));
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 3);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters));
                        instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 15, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 248);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15);
                        // Same shape as the block above, but with a SWAPR on slot 1, constant 24
                        // instead of 3 and two RRR on slot 2. It ends by writing to register 14
                        // instead of 15.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 4);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters));
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 24);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters));
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 14, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 248);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 14);
                        // Last step before the closing frame: slot 1 receives constant 128, IOSTR
                        // targets register 15, 127 is ORed with slot 1, and a DECRSZ on register
                        // 15 follows.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 128);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters));
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 127);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.DECRSZ, 15, null, null, true);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        // All over the dictionary values: true only when no entry left in it is
                        // null.
                        return dynamicRegisters.Values.All(value => value != null);
                    }
                    // Reached only in one-to-one mode, where the NOP alone counts as success.
                    return true;
                }
                // CLRR follows the MOVAR pattern with a shorter sequence that uses only slots 0
                // and 1. Its middle applies ANDIA 247, IORAR to registers 15 and 14, then ANDIA
                // 250 before IOSTR on register 15.
                if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (Config.OneToOneConvert) instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                    else
                    {
                        var dynamicRegisters = new Dictionary<int, byte?>();

                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters));
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters));
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 247);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, 15, null, 1);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, 14, null, 1);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 250);
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);
                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 127);
                        instruction.QuanenoInstructions.Add(IrType.DECRSZ, 15, null, null, true);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                        return dynamicRegisters.Values.All(value => value != null);
                    }
                    return true;
                }

                // Bit instructions are dispatched by source bit number. A Bit of 6, or any value
                // above 7, matches no case, leaves the switch and reaches the generic fallback
                // below.
                if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    switch (instruction.Bit)
                    {
                        case 0:
                            {
                                // For bit 0, BCR becomes MOVIA 253 followed by MOVAR to register
                                // 15, or a NOP carrying message E0016 in one-to-one mode.
                                if (instruction.IsInstruction(IrType.BCR))
                                {
                                    if (Config.OneToOneConvert == false)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 253);
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true);
                                    }
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                                    }
                                }
                                else
                                {
                                    // Other bit-0 instructions become a NOP tagged with E0016 when
                                    // IsSetRegister holds; otherwise they are re-emitted against
                                    // register 15.
                                    if (Rule.Abstract_ConvertRule.IsSetRegister(instruction))
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                                        return true;
                                    }
                                    // Uses NewIrType when set, else the source IrType, and keeps
                                    // the source constant. Bits 0 to 5 map to a register and
                                    // fourth argument: bit 0 gives 15 and 1, bit 1 gives 15 and 2,
                                    // bit 2 gives 15 and 0, and bits 3, 4 and 5 give 14 with 1, 2
                                    // and 0. For example, a source Bit of 4 yields register 14 and
                                    // 2.
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 15, instruction.Constant, 1, true);
                                }
                                return true;
                            }
                        case 1:
                            {
                                // Bit-1 BCR uses MOVIA 251 in place of 253, with the same MOVAR to
                                // register 15.
                                if (instruction.IsInstruction(IrType.BCR))
                                {
                                    if (Config.OneToOneConvert == false)
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 251);
                                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 15, null, null, true);
                                    }
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                                    }
                                    if (Rule.Abstract_ConvertRule.IsSetRegister(instruction))
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0016));
                                        return true;
                                    }
                                }
                                else instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 15, instruction.Constant, 2, true);
                                return true;
                            }
                        case 2:
                            {
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 15, instruction.Constant, 0, true);
                                return true;
                            }
                        case 3:
                            {
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 14, instruction.Constant, 1, true);
                                return true;
                            }
                        case 4:
                            {
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 14, instruction.Constant, 2, true);
                                return true;
                            }
                        case 5:
                            {
                                instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, 14, instruction.Constant, 0, true);
                                return true;
                            }
                        case 7:
                            {
                                // Bit 7 has no fixed register mapping. Outside one-to-one mode it
                                // expands with slots 0 to 2, and the converted instruction targets
                                // slot 1 with 7 as its fourth argument, after the same opening and
                                // closing steps as MOVAR.
                                if (Config.OneToOneConvert) instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                                else
                                {
                                    var dynamicRegisters = new Dictionary<int, byte?>();

                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters));
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters));
                                    instruction.QuanenoInstructions.Add(IrType.IOSTR, 15);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dynamicRegisters));
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dynamicRegisters), null, 0);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 1);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dynamicRegisters), null, 0);
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, dynamicRegisters), instruction.Constant, 7, true);
                                    return dynamicRegisters.Values.All(value => value != null);
                                }
                                return true;
                            }
                    }
                }
                // Fallback for any instruction not returned above, including Bit 6: one-to-one
                // mode emits a NOP and succeeds.
                if (Config.OneToOneConvert) instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, Config.OneToOneConvert);
                else
                {
                    var dynamicRegisters = new Dictionary<int, byte?>();

                    return dynamicRegisters.Values.All(value => value != null);
                }
                return true;
            }
            catch
            {
            }
            // Reached only from the catch block, because every path inside the try returns. A
            // thrown exception therefore becomes false, and any instructions appended before it
            // remain in place.
            return false;
        }

        #endregion
    }
}

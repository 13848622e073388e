/*
 * Rewrites an IOSTR or IOST instruction as a fixed run of IR instructions appended to
 * instruction.QuanenoInstructions, or as a single NOP when Config.OneToOneConvert is set. Working
 * registers come from ReadNewDynamicRegisters, called with slot numbers 0 to 2 and a dictionary
 * created fresh in each branch. Success requires every value in that dictionary to be non-null,
 * and any other instruction kind or any exception gives false.
 */
using Quaneno.Tool.IO.HEX;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_FE_Fifth : Abstract_ConvertRule
    {
        public Rule_Elan_FE_Fifth(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config) { }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // With OneToOneConvert set, the IOSTR/IOST check is skipped, so any instruction
                // becomes one NOP marked as main and the rule reports success.
                if (this.Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true);
                    return true;
                }

                // The start (MOVR 0x03, MOVAR slot 1) and the lines before the swaps (MOVR slot 1,
                // MOVAR 0x03) use 0x03 and slot 1 in mirrored order, so both uses of slot 1 must
                // resolve to the same register.
                if (instruction.IsInstruction(IrType.IOSTR))
                {
                    Dictionary<int, byte?> DynamicRegisters = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters));

                    // BTRSC tests bit 7 of 0x08 and BSR works on bit 5 of slot 0. The IOST path
                    // uses the same two bit numbers with the register roles swapped.
                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters));
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 0x08, bit: 0x07);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), 0x05);

                    // The IOST path uses the same MOVIA constant 0x03, and its ANDIA constant 0x7C
                    // shares no bits with it: 0x03 | 0x7C = 0x7F.
                    instruction.QuanenoInstructions.Add(IrType.MOVIA, constant: 0x03);
                    instruction.QuanenoInstructions.Add(IrType.ANDAR, 0x08, bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);

                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), 0x01);
                    // In this path, only the last SWAPR is flagged as the main instruction.
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0, isMainInstruction: true);

                    // All over an empty dictionary returns true, so this is false only when some
                    // recorded slot holds null.
                    return DynamicRegisters.Values.All(value => value.HasValue);
                }
                // Slot 0 receives MOVAR before 0x03 is copied into slot 2, and slot 2 goes back
                // into 0x03 only after the main MOVAR to 0x08.
                if (instruction.IsInstruction(IrType.IOST))
                {
                    Dictionary<int, byte?> DynamicRegisters = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, DynamicRegisters));

                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters));
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0x05);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), 7);

                    instruction.QuanenoInstructions.Add(IrType.MOVIA,constant: 0x03);
                    instruction.QuanenoInstructions.Add(IrType.ANDAR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0);

                    // When OptimizationCodeSize is false, four instructions are emitted here. When
                    // it is true, only the bit-0 IORAR on slot 1 remains, which saves three.
                    if (!this.Config.OptimizationCodeSize)
                    {
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters));
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, bit: 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 0x7C);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), bit: 0);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), bit: 0);
                    }

                    // In the IOST path, the main instruction is this MOVAR to 0x08, not a closing
                    // SWAPR.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x08, isMainInstruction: true);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, DynamicRegisters), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);

                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), 0x01);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0);

                    return DynamicRegisters.Values.All(value => value.HasValue);
                }

                // Instructions other than IOSTR and IOST are rejected without adding anything.
                return false;
            }
            catch
            {
                // Instructions appended before an exception are not removed here; only the return
                // value reports the failure.
                return false;
            }
        }
    }
}

/*
 * Expands an IOSTR or IOST instruction into a fixed sequence of IR instructions on
 * instruction.QuanenoInstructions, or into one NOP when Config.OneToOneConvert is set. Temporary
 * registers are requested from ReadNewDynamicRegisters by slot number 0, 1 or 2, and each branch
 * records them in its own new dictionary. The rule succeeds only if every recorded value is
 * non-null, and it fails for any other instruction kind or on an exception.
 */
using Quaneno.Tool.IO.HEX;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_FE_Second : Abstract_ConvertRule
    {
        public Rule_Elan_FE_Second(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config) { }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // One-to-one mode emits a single main NOP and returns true before the instruction
                // kind is looked at.
                if (this.Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true);
                    return true;
                }

                // 0x03 is moved into slot 1 first and moved back from slot 1 just before the
                // swaps, so the two slot-1 lookups must agree.
                if (instruction.IsInstruction(IrType.IOSTR))
                {
                    Dictionary<int, byte?> DynamicRegisters = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters));

                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters));
                    // The bit test reads bit 7 of 0x08, and the bit set targets bit 5 of slot 0.
                    // In the IOST path the registers exchange roles while keeping bits 7 and 5.
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 0x08, bit: 0x07);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), 0x05);

                    // Both paths load the MOVIA constant 0x17. The IOST path's ANDIA constant 0x68
                    // is disjoint from it, and 0x17 | 0x68 = 0x7F.
                    instruction.QuanenoInstructions.Add(IrType.MOVIA, constant: 0x17);
                    instruction.QuanenoInstructions.Add(IrType.ANDAR, 0x08, bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);

                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), 0x01);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0);

                    // Because All returns true for an empty dictionary, a false result here means
                    // some slot returned null.
                    return DynamicRegisters.Values.All(value => value.HasValue);
                }
                // Slot 0 is written at the very start, slot 2 keeps 0x03 until after the main
                // MOVAR to 0x08, and slot 1 is cleared before its bit 7 is set.
                if (instruction.IsInstruction(IrType.IOST))
                {
                    Dictionary<int, byte?> DynamicRegisters = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, DynamicRegisters));

                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters));
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0x05);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), 7);

                    instruction.QuanenoInstructions.Add(IrType.MOVIA, constant: 0x17);
                    instruction.QuanenoInstructions.Add(IrType.ANDAR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0);

                    // The full form adds IORAR slot 1, MOVR 0x08, ANDIA 0x68 and the bit-0 IORAR.
                    // With OptimizationCodeSize, only that last IORAR is kept.
                    if (!this.Config.OptimizationCodeSize)
                    {
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters));
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, bit: 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 0x68);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), bit: 0);
                    }
                    else
                    {   
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), bit: 0);
                    }

                    // This MOVAR to 0x08 is the instruction flagged as main for IOST.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x08, isMainInstruction: true);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, DynamicRegisters), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);

                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), 0x01);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0);

                    return DynamicRegisters.Values.All(value => value.HasValue);
                }


                // Any instruction other than IOSTR and IOST leaves the list untouched and returns
                // false.
                return false;
            }
            catch
            {
                // An exception is reported as false, and anything already appended stays in the
                // list.
                return false;
            }
        }
    }
}

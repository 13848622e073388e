/*
 * Translates an IOSTR or IOST instruction into a fixed run of IR instructions added to
 * instruction.QuanenoInstructions, or into one NOP under Config.OneToOneConvert. Scratch registers
 * are fetched through ReadNewDynamicRegisters using slot numbers 0 to 2 and a dictionary that each
 * branch creates anew. The return is true only when every dictionary value is non-null, and it is
 * false for other instruction kinds or when an exception is thrown.
 */
using Quaneno.Tool.IO.HEX;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_FE_Third : Abstract_ConvertRule
    {

        public Rule_Elan_FE_Third(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(registerStatus, config) { }

        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // Under OneToOneConvert, every instruction, whatever its kind, turns into one main
                // NOP and counts as converted.
                if (this.Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true);
                    return true;
                }

                // Slot 1 receives 0x03 at the start and gives it back to 0x03 before the swaps, so
                // both references to slot 1 must name one register.
                if (instruction.IsInstruction(IrType.IOSTR))
                {
                    Dictionary<int, byte?> DynamicRegisters = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters));

                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters));
                    // Bit 7 of 0x08 is tested and bit 5 of slot 0 is set. The IOST branch keeps
                    // those bit numbers but exchanges the registers.
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 0x08, bit: 0x07);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), 0x05);

                    // The MOVIA constant 0x13 appears in both branches. The IOST branch's ANDIA
                    // constant 0x6C shares no bits with it: 0x13 | 0x6C = 0x7F.
                    instruction.QuanenoInstructions.Add(IrType.MOVIA, constant: 0x13);
                    instruction.QuanenoInstructions.Add(IrType.ANDAR, 0x08, bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);

                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), 0x01);
                    // For IOSTR, only this final SWAPR is flagged as the main instruction.
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0, isMainInstruction: true);

                    // All is true for an empty dictionary, so this fails only when a recorded slot
                    // holds null.
                    return DynamicRegisters.Values.All(value => value.HasValue);
                }
                // Slot 0 is stored first, slot 2 holds 0x03 from before the bit work until after
                // the main MOVAR to 0x08, and slot 1 is cleared and then gets bit 7.
                if (instruction.IsInstruction(IrType.IOST))
                {
                    Dictionary<int, byte?> DynamicRegisters = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, DynamicRegisters));

                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters));
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0x05);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), 7);

                    instruction.QuanenoInstructions.Add(IrType.MOVIA, constant: 0x13);
                    instruction.QuanenoInstructions.Add(IrType.ANDAR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0);

                    // Without OptimizationCodeSize, four instructions are emitted, including ANDIA
                    // 0x6C. With it, only the bit-0 IORAR on slot 1 is emitted.
                    if (!this.Config.OptimizationCodeSize)
                    {
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters));
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 0x08, bit: 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 0x6C);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), bit: 0);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, DynamicRegisters), bit: 0);
                    }


                    // For IOST, the main instruction is this MOVAR to 0x08.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x08, isMainInstruction: true);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, DynamicRegisters), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);

                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), 0x01);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, DynamicRegisters), bit: 0);

                    return DynamicRegisters.Values.All(value => value.HasValue);
                }

                // Other instruction kinds are not handled and add nothing.
                return false;
            }
            catch
            {
                // Exceptions become false, and earlier appends are left in place.
                return false;
            }
        }
    }
}

/*
 * Converts IOSTR and IOST instructions into multi-step sequences built around register 9. Each
 * sequence assembles a value one bit group at a time, using ANDIA masks that never overlap and
 * IORAR merges into dynamic registers. Both sequences read register 3 into a dynamic register at
 * the start and write it back at the end, then issue two SWAPR on the index-0 register. One
 * dictionary per call collects every ReadNewDynamicRegisters lookup, and the rule succeeds only if
 * none of them came back null. With OneToOneConvert set, a single NOP that shows the original
 * instruction replaces all of this.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// 周辺:F8レジスタに関わる処理
    /// </summary>
    internal class Rule_Alpha_F8 : Abstract_ConvertRule
    {
        public Rule_Alpha_F8(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        /// <summary>
        /// Returns true only after a full sequence was added and every dynamic register lookup
        /// resolved. Any other instruction, or any exception, gives false, and entries already
        /// added stay in QuanenoInstructions.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // One-to-one mode emits a single NOP for both IOSTR and IOST, and it always
                // succeeds.
                if (Config.OneToOneConvert)
                {
                    instruction.QuanenoInstructions.Add(
                        irType: IrType.NOP,
                        isMainInstruction: true,
                        showOriginalInstruction: true);
                    return true;
                }

                // MOVr sp 3
                // MOVAr (spsr.l)
                // IOSTR 09h
                // MOVAr (spsr.h)
                // SWAPr (spsr.h)
                // MOVr (spsr.h)
                // ANDIA 01h
                // MOVAr (ioa)

                // RRr (spsr.h)
                // ANDIA 06h
                // IORAr (ioa) 1
                // RLr (spsr.h)
                // RLr (spsr.h)
                // ANDIA 08h
                // IORAr (ioa) 1

                // MOVr (pcm) 0
                // MOVAr sp 3
                // SWAPr (ioa) 1
                // SWAPr (ioa) 0
                if (instruction.IsInstruction(IrType.IOSTR))
                {
                    // Shared by every ReadNewDynamicRegisters call in this branch and keyed by the
                    // index argument. This branch only uses indices 0, 1 and 2.
                    var registries=new Dictionary<int,byte?>();

                    // Register 3 is read here and parked in the index-2 register, which gives it
                    // back at the MOVR/MOVAR pair near the end.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, register: 3, bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2,instruction,registries));
                    // This IOSTR of register 9 is not the main instruction; the main one is the
                    // last IORAR that completes the value in the index-0 register.
                    instruction.QuanenoInstructions.Add(IrType.IOSTR, register: 9);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1,instruction,registries));
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1,instruction,registries), bit: 1);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1,instruction,registries), bit: 0);
                    // Mask 0x01 keeps bit 0 of the index-1 register's value, and MOVAR starts the
                    // index-0 register with it.
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 1);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0,instruction,registries));
                    instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(1,instruction,registries), bit: 0);
                    // Masks 0x01, 0x06 and 0x08 are disjoint and together cover 0x0F. The two
                    // IORAR merges therefore add bits without overwriting earlier ones, once after
                    // a right rotation and once after two left rotations.
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 6);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(0,instruction,registries), bit: 1);
                    instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1,instruction,registries), bit: 1);
                    instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(1,instruction,registries), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 8);
                    // Marked as the main instruction, because this merge finishes the four-bit
                    // result.
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(0,instruction,registries), bit: 1, isMainInstruction: true);
                    // Puts the register 3 value saved in the index-2 register back into register
                    // 3.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2,instruction,registries), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 3);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0,instruction,registries), bit: 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0,instruction,registries), bit: 0);

                    // False if any lookup yielded null. The dictionary is never empty here, so All
                    // cannot pass trivially.
                    return registries.Values.All(value=>value.HasValue);
                }

                // MOVAr (spsr.l)
                // MOVAr (ioa)

                // MOVr sp 3
                // MOVAr (spsr.h)
                // SWAPr (spsr.h)
                // MOVr (spsr.h)

                // ANDIA 10H
                // MOVAr (ioa)
                // RLr (spsr.h)
                // ANDIA C0h
                // IORAr (ioa) 1

                // RRr (spsr.h) 1
                // RRr (spsr.h) 0
                // ANDIA 20H
                // IORAr (ioa) 1

                //// (オプション) 
                // IOSTR 09H

                //// (オプション)
                ////IORIA 0FH

                // IORAr (ioa) 0
                // IOST 09H
                // MOVr (spsr.h)
                // MOVAr sp 3
                // SWAPr (ioa) 1
                // SWAPr (ioa) 0
                if (instruction.IsInstruction(IrType.IOST))
                {
                    // Same lookup scheme as the IOSTR branch, but indices 0 to 3 are used here;
                    // register 3 is parked in index 3.
                    var registries = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0,instruction,registries));
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2,instruction,registries));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, register: 3, bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3,instruction,registries));
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(2,instruction,registries), bit: 1);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2,instruction,registries), bit: 0);
                    // Masks 0x10, 0xC0 and 0x20 are disjoint and together cover 0xF0. The results
                    // of the plain, left-rotated and twice right-rotated steps are ORed into the
                    // index-1 register.
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 0x10);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1,instruction,registries));
                    instruction.QuanenoInstructions.Add(IrType.RLR, ReadNewDynamicRegisters(2,instruction,registries), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 0xC0);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1,instruction,registries), bit: 1);
                    instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2,instruction,registries), bit: 1);
                    instruction.QuanenoInstructions.Add(IrType.RRR, ReadNewDynamicRegisters(2,instruction,registries), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 0x20);

                    // The full-size path merges the high bits, reads register 9 with IOSTR and
                    // keeps its low nibble with ANDIA 0x0F. The size-optimised path instead forces
                    // the low nibble to 1111 with IORIA 0x0F.
                    if (!Config.OptimizationCodeSize)
                    {
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1,instruction,registries), bit: 1);
                        instruction.QuanenoInstructions.Add(IrType.IOSTR, register: 9);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, constant: 0xF);
                    }
                    else
                    {
                        instruction.QuanenoInstructions.Add(IrType.IORIA, constant: 0xF);
                    }
                    // Merges the index-1 register into the accumulator before the main IOST writes
                    // register 9.
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1,instruction,registries), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.IOST, register:9, isMainInstruction: true);
                    // Restores register 3 from the index-3 register, mirroring the save at the
                    // start of this branch.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3,instruction,registries), bit: 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, register: 3);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0,instruction,registries), bit: 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0,instruction,registries), bit: 0);

                    return registries.Values.All(value => value.HasValue);
                }
                // Neither IOSTR nor IOST: nothing is emitted and the rule declines the
                // instruction.
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}

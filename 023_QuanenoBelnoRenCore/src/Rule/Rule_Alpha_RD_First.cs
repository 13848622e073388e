/*
 * Expands one source instruction into a sequence of Quaneno instructions appended to its
 * QuanenoInstructions list, with one template for MOVAR, one for CLRR and one for every other
 * instruction type. Each template surrounds the operation with MOVAR, MOVR and SWAPR steps on
 * register slots obtained from ReadNewDynamicRegisters, and all of these calls share one
 * dictionary per call that decides the result. When Config.OneToOneConvert is set, a single NOP
 * replaces any template. Exceptions become false, and whenever the list is non-empty the first
 * entry receives a warning message.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Alpha_RD_First : Abstract_ConvertRule
    {
        /// <summary>
        /// The constructor only forwards the register status table and the configuration to the
        /// base rule.
        /// </summary>
        public Rule_Alpha_RD_First(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }


        /// <summary>
        /// Returns true only when a template was emitted and every dictionary value gathered by
        /// ReadNewDynamicRegisters is non-null; instructions already added stay in the list when
        /// the result is false.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // One-to-one mode skips the template: one NOP with both trailing flags true
                    // stands for the instruction, and true is returned without reading any dynamic
                    // register.
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }

                    // Every ReadNewDynamicRegisters call below receives this same dictionary, so
                    // the final check covers slots 0, 1 and 2 together.
                    Dictionary<int, byte?> dict = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dict));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dict));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);

                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x80);

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dict));
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, dict), null, 1);

                    // DISI and ENI, both with argument 12, bracket the ANDIA/IORAR pair, so the
                    // mask and merge on slot 1 are emitted between them.
                    instruction.QuanenoInstructions.Add(IrType.DISI, 12);

                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xEF);
                    instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dict), null, 0);

                    instruction.QuanenoInstructions.Add(IrType.ENI, 12);

                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dict), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);

                    // An empty dictionary also passes, because All over no values is true.
                    return dict.Values.All(value => value != null);
                }
                else if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }

                    // CLRR follows the MOVAR pattern but reads only slots 0 and 1 and has no IORAR
                    // merge between DISI and ENI.
                    Dictionary<int, byte?> dict = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dict));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dict));

                    instruction.QuanenoInstructions.Add(IrType.DISI, 12);

                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xEF);

                    instruction.QuanenoInstructions.Add(IrType.ENI, 12);

                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, dict), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);

                    return dict.Values.All(value => value != null);
                }
                else
                {
                    // Fallback template for every other instruction type; which of its steps
                    // appear depends on the Is... checks below.
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                        return true;
                    }

                    Dictionary<int, byte?> dict = new Dictionary<int, byte?>();

                    // The opening save of slot 0 is emitted only for instructions that load the R
                    // register or the accumulator; otherwise the sequence starts with the MOVR.
                    if (IsLoadRRegister(instruction) || IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, dict));
                    }

                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dict));

                    instruction.QuanenoInstructions.Add(IrType.DISI, 12);

                    instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0x8);

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, dict));
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, dict), null, 1);

                    // Only status-loading instructions get slot 2 moved back before the operation
                    // itself is emitted.
                    if (IsLoadStatusRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dict), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3);
                    }

                    // With an accumulator load, both SWAPR steps on slot 0 come before the
                    // operation.
                    if (IsLoadACCRegister(instruction))
                    {
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);
                    }

                    // An INC/DEC-skip instruction that loads a register becomes a plain increment
                    // or decrement: INCRSZ maps to INCR and any other match to DECR. For example,
                    // DECRSZ emits DECR here and a BTRSS on slot 3, bit 2 at the end of the block
                    // below.
                    if (IsLoadRRegister(instruction) && IsDECINCRSZInstruction(instruction))
                    {
                        instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR, ReadNewDynamicRegisters(1, instruction, dict), instruction.Constant!, instruction.NewBit ?? instruction.Bit, true);
                    }
                    else
                    {
                        // Otherwise the instruction is re-emitted with NewIrType and NewBit when
                        // they are set, falling back to its own IrType and Bit; the ! on Constant
                        // only silences the nullable warning and leaves a null value unchanged.
                        instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, dict), instruction.Constant!, instruction.NewBit ?? instruction.Bit, true);
                    }


                    if (IsLoadRRegister(instruction))
                    {
                        // For status-changing operations the MOVR/MOVAR pair is emitted again, so
                        // slot 2 is written once more after the operation.
                        if (IsChangeStatus(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 0x3, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, dict));
                        }

                        instruction.QuanenoInstructions.Add(IrType.MOVIA, null, 0xEF);

                        instruction.QuanenoInstructions.Add(IrType.ANDAR, ReadNewDynamicRegisters(1, instruction, dict), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(1, instruction, dict), null, 1);

                        instruction.QuanenoInstructions.Add(IrType.DISI, 12);

                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0xF7);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, dict), null, 0);

                        instruction.QuanenoInstructions.Add(IrType.ENI, 12);

                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, dict), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x3);
                        // When the accumulator is also loaded, the earlier block already emitted
                        // the flag-1 SWAPR on slot 0, so only the flag-0 swap is added here.
                        if (!IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 1);
                        }

                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, dict), null, 0);

                        // This is the only place slot 3 is read, so its entry enters the
                        // dictionary, and the final check, only for INC/DEC-skip instructions.
                        if (IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, dict), null, 2);
                        }
                    }

                    return dict.Values.All(value => value != null);
                }
            }
            catch
            {
                // Any exception while resolving registers or adding instructions yields false; the
                // finally block still runs afterwards.
                return false;
            }
            finally
            {
                // Runs after every return, including the one-to-one NOP and the catch path; index
                // 0 is the first entry in the list, whether it was added here or earlier.
                if (instruction.QuanenoInstructions.Count > 0)
                {
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0009));
                }
            }
        }
    }
}

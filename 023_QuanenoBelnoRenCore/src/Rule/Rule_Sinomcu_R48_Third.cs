/*
 * Rewrites one source instruction into replacement instructions appended to
 * instruction.QuanenoInstructions, choosing a sequence by kind: MOVAR, MOVR with a nonzero bit,
 * CLRR, bit instructions, and everything else. In every branch except the nonzero-bit MOVR case,
 * Config.OneToOneConvert replaces the sequence with a single NOP placeholder. Register operands
 * come from ReadNewDynamicRegisters, which shares one registerList per branch, and the result is
 * true only if every value in that list is non-null. The finally block tags the first emitted
 * instruction with warning W0006 whatever the outcome, including after a caught exception.
 */
using Quaneno.Bin;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Sinomcu_R48转换规则(第三轮)
    /// </summary>
    internal class Rule_Sinomcu_R48_Third : Abstract_ConvertRule
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="registerStatus">寄存器状态字典</param>
        public Rule_Sinomcu_R48_Third(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }
        #endregion

        #region 重写方法

        /// <summary>
        /// Converts one source instruction by appending its replacement sequence to
        /// QuanenoInstructions. Returns false when GetBit yields no value, when an exception is
        /// thrown, or when any dynamic register requested through registerList resolves to null.
        /// Returns true when a placeholder or a complete sequence was emitted.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            // Any exception from the helpers is swallowed and reported as false. Instructions
            // appended before the throw stay in QuanenoInstructions, and the finally block still
            // runs.
            try
            {
                // This branch always returns, so none of the later checks ever see a MOVAR
                // instruction.
                if (instruction.IsInstruction(IrType.MOVAR) == true)
                {
                    // The placeholder NOP receives OneToOneConvert as its last argument, so the
                    // flag travels with the emitted instruction.
                    if (this.Config.OneToOneConvert == true)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, this.Config.OneToOneConvert);
                    }
                    else
                    {
                        // The search result is a key/value pair. Key reports whether a value was
                        // found, and Value supplies the bits that are folded into immediate
                        // operands below.
                        var iaDataTuple = Search_MOVIA(instruction, IrType.MOVAR);
                        // With a found value the two bits are known now and emitted as constants.
                        // The else branch rebuilds the same bits in the emitted code from bits 1
                        // and 0 of dynamic register 0.
                        if (iaDataTuple.Key == true)
                        {
                            // registerList is only handed to ReadNewDynamicRegisters, so only
                            // those calls can put the null values that make the final check fail.
                            var registerList = new Dictionary<int, byte?>();
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerList));
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, registerList));
                            // The low two bits of the found value are kept. For Value 0x41, temp
                            // is 0x01.
                            var temp = iaDataTuple.Value & 0b0000_0011;
                            // Shift binds tighter than &, so this is (Value >> 5) & 3. For Value
                            // 0x41, 0x41 >> 5 is 2, so handle1 is 2.
                            var handle1 = iaDataTuple.Value >> 5 & 0b0000_0011;
                            // The two pairs are ORed, not added, so overlapping bits merge. With
                            // temp 1 and handle1 2, handle2 is 3.
                            var handle2 = temp | handle1;
                            // Bit 1 of handle2 selects 0x80, and 0x02 is always ORed in. For
                            // handle2 3 this gives 0x82, and for handle2 1 it gives 0x02.
                            var data0 = ((handle2 & 0x02) != 0 ? 0b1000_0000 : 0) | 0x02;
                            //操作RAMBNK
                            instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01);
                            // The mask 0b0111_1101 clears bits 7 and 1 before the OR, so the
                            // result carries only what data0 sets there.
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b0111_1101);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)data0);
                            instruction.QuanenoInstructions.Add(IrType.SFUN, 0x01);
                            // The second read-modify-write uses operand 0x0A and bit 0 of handle2.
                            // It ORs in 0x80 or 0, so bit 1 stays cleared here, unlike the 0x01
                            // step.
                            instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x0A);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b0111_1101);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, (ushort)((handle2 & 0x01) != 0 ? 0b1000_0000 : 0));
                            instruction.QuanenoInstructions.Add(IrType.SFUN, 0x0A);
                            // Dynamic register 1 was loaded right after the MOVR 3 / MOVAR pair at
                            // the start of the sequence, and is written back here before MOVAR
                            // 0x03.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, registerList), null, 0x00);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);
                            // The two SWAPR steps on dynamic register 0 use bit operands 1 then 0.
                            // The same closing pair ends the CLRR and BSCR sequences.
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0);
                            // False is returned when any dynamic register failed to resolve, even
                            // though the whole sequence has already been appended.
                            return registerList.Values.All(value => value != null);
                        }
                        else
                        {
                            // This run-time variant uses dynamic register 3 as the saved copy and
                            // dynamic register 1 as scratch, instead of dynamic register 1 alone.
                            var registerList = new Dictionary<int, byte?>();
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerList));
                            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, registerList));
                            instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, registerList));
                            // Dynamic register 1 is cleared and then gets bit 7 set under a BTRSC
                            // test on bit 1 of dynamic register 0. It mirrors the constant 0x80
                            // chosen from handle2 bit 1 in the found branch.
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, registerList), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, registerList), null, 7);
                            instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b0111_1101);
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02);
                            // IORAR merges the scratch register into the value after bits 7 and 1
                            // were masked off and 0x02 was set. This matches data0 in the found
                            // branch.
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, registerList), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.SFUN, 0x01);
                            instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, registerList));
                            // The scratch register is cleared again and rebuilt from bit 0 of
                            // dynamic register 0 for the 0x0A write. This matches handle2 bit 0.
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, registerList), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, registerList), null, 7);
                            instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x0A);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b0111_1101);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, registerList), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.SFUN, 0x0A);
                            // Restoring dynamic register 3 here undoes the MOVR 3 / MOVAR save
                            // done at the start of this branch.
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, registerList), null, 0x00);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0);
                            return registerList.Values.All(value => value != null);
                        }
                    }
                    // This is reached only on the OneToOneConvert placeholder path, because both
                    // full sequences return from inside.
                    return true;
                }
                else if (instruction.IsInstruction(IrType.MOVR) == true)
                {
                    // GetBit returns a nullable value. Null aborts the conversion with false
                    // before anything is appended.
                    var iBit = Abstract_ConvertRule.GetBit(instruction);
                    if (!iBit.HasValue) return false;
                    // A nonzero bit emits a NOP carrying E0002 and returns. A zero bit falls
                    // through to the CLRR check below, and since MOVR is not CLRR, it then reaches
                    // the bit-instruction or general branch.
                    if (iBit != 0)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, this.Config.OneToOneConvert);
                        // Index 0 is the NOP just added, provided the list was empty on entry. The
                        // finally block then adds W0006 to the same instruction after E0002.
                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0002, 2));
                        return true;
                    }
                }
                // This is a plain if, not else-if, so a MOVR with bit 0 is tested here too.
                if (instruction.IsInstruction(IrType.CLRR) == true)
                {
                    // OneToOneConvert short-circuits to the same NOP placeholder used in the MOVAR
                    // branch.
                    if (this.Config.OneToOneConvert == true)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, this.Config.OneToOneConvert);
                    }
                    else
                    {
                        // This is the found-value MOVAR sequence with the bits fixed at zero: 0x02
                        // is ORed into operand 0x01, and nothing is ORed after masking for 0x0A.
                        // The MOVAR of the source register and the restore are the same.
                        var registerList = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerList));
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, registerList));
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b0111_1101);
                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 0x01);
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x0A);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b0111_1101);
                        instruction.QuanenoInstructions.Add(IrType.SFUN, 0x0A);
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, registerList), null, 0x00);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0);
                        return registerList.Values.All(value => value != null);
                    }
                    // This is reached only when OneToOneConvert produced the placeholder.
                    return true;
                }
                else if (instruction.Bit != null && IsBitInstruction(instruction))
                {
                    // This branch requires a non-null Bit and IsBitInstruction. Other
                    // instructions, including a bit-0 MOVR, go to the general branch.
                    if (this.Config.OneToOneConvert == true)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, this.Config.OneToOneConvert);
                    }
                    else
                    {
                        var registerList = new Dictionary<int, byte?>();
                        // Instructions matching IsBSCRInstruction set or clear the bit through
                        // read-modify-write on operand 10 or 1. The others are rewritten to act on
                        // dynamic register 1 with bit 7.
                        if (IsBSCRInstruction(instruction) == true)
                        {
                            // Bits 0 and 5 pair with operand 10 (0x0A), and bits 1 and 6 pair with
                            // operand 1. The general branch and its write-back use the same
                            // pairing.
                            switch (instruction.Bit)
                            {
                                case 0:
                                case 5:
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerList), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0x00, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, registerList), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 10, null, null);
                                    // The effective opcode is NewIrType when set, otherwise
                                    // IrType. BSR ORs in 0x80, while any other opcode masks with
                                    // 0b0111_1101, which clears both bit 7 and bit 1.
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR) instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x80, null);
                                    else instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b0111_1101, null);
                                    instruction.QuanenoInstructions.Add(IrType.SFUN, 10, null, null);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, registerList), null, 0x00);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0x01);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0x00);
                                    return registerList.Values.All(value => value != null);
                                case 1:
                                case 6:
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerList), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, 0x03, null, 0x00, false, false);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, registerList), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 1, null, null);
                                    // For BSR, 0x82 sets bits 7 and 1. For other opcodes the mask
                                    // clears both and 0x02 sets bit 1 again, so only bit 7 ends
                                    // cleared. Example: 0xFF becomes 0x7F.
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR) instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x82);
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b0111_1101);
                                        instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02);
                                    }
                                    instruction.QuanenoInstructions.Add(IrType.SFUN, 1, null, null);
                                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, registerList), null, 0x00);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03, null, null);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0x01);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0x00);
                                    return registerList.Values.All(value => value != null);
                            }
                            // BSCR instructions with any bit other than 0, 1, 5 or 6 emit only a
                            // NOP and report success without touching registerList.
                            instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                            return true;
                        }
                        else
                        {
                            // Bits 0/5 read operand 10 and bits 1/6 read operand 1 into dynamic
                            // register 1. The original opcode and Constant are then re-emitted on
                            // that register with bit 7.
                            switch (instruction.Bit)
                            {
                                case 0:
                                case 5:
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerList), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 10, null, null);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, registerList), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0x01);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0x00);
                                    // NewIrType overrides IrType here too, and the bit operand is
                                    // fixed at 0x07 whatever the source bit was.
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, registerList), instruction.Constant, 0x07, true, false);
                                    return registerList.Values.All(value => value != null);
                                case 1:
                                case 6:
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerList), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.SFUNR, 1, null, null);
                                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, registerList), null, null);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0x01);
                                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0x00);
                                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, registerList), instruction.Constant, 0x07, true, false);
                                    return registerList.Values.All(value => value != null);
                            }
                        }
                        // Bits outside 0, 1, 5 and 6 end here. BTRSC becomes an LGOTO to Index + 2
                        // (Index 10 gives 12), and every other bit opcode becomes a NOP.
                        if (instruction.IsInstruction(IrType.BTRSC) == true)
                            instruction.QuanenoInstructions.Add(IrType.LGOTO, null, (ushort)(instruction.Index + 2), null, true, false);
                        else instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, false);
                    }
                    // This is reached for the OneToOneConvert placeholder and for the fallback NOP
                    // or LGOTO above, all counted as success.
                    return true;
                }
                else
                {
                    // Every instruction not handled above lands here, including a MOVR whose bit
                    // is 0.
                    if (this.Config.OneToOneConvert == true)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, this.Config.OneToOneConvert);
                    }
                    else
                    {
                        var registerList = new Dictionary<int, byte?>();
                        // The source register is copied into dynamic register 0 only for
                        // instructions that load R or ACC. Later SWAPR steps on dynamic register 0
                        // depend on the same tests.
                        if (Abstract_ConvertRule.IsLoadRRegister(instruction) == true || Abstract_ConvertRule.IsLoadACCRegister(instruction) == true)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, registerList), null, null);
                        }
                        // MOVR 3 / MOVAR saves into dynamic register 3. It is restored at the end
                        // of the status or R path.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, registerList));
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x0A);
                        // Dynamic register 1 is cleared and then gets bits 0 and 5 from bit 7 of
                        // the value read via 0x0A, and bits 1 and 6 from bit 7 of the value read
                        // via 0x01. Each BTRSC on dynamic register 2 guards the following BSR.
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, registerList));
                        instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, registerList));
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, registerList), null, 7);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, registerList), null, 0);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, registerList), null, 7);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, registerList), null, 5);
                        instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01);
                        instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, registerList), null, null);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, registerList), null, 7);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, registerList), null, 1);
                        instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(2, instruction, registerList), null, 7);
                        instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, registerList), null, 6);

                        // The saved copy is restored here only when the instruction loads the
                        // status register. The R path restores it separately after the write-back.
                        if (Abstract_ConvertRule.IsLoadStatusRegister(instruction) == true)
                        {
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, registerList), null, 0x00);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);
                        }
                        if (Abstract_ConvertRule.IsLoadACCRegister(instruction) == true)
                        {
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0);
                        }
                        //重写INCRSZ/DECRSZ
                        if (Abstract_ConvertRule.IsLoadRRegister(instruction) == true && IsDECINCRSZInstruction(instruction) == true)
                        {
                            // INCRSZ becomes INCR and anything else here becomes DECR. The skip
                            // part is emitted separately as the BTRSS at the end of the R path.
                            instruction.QuanenoInstructions.Add(instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR,
                                ReadNewDynamicRegisters(1, instruction, registerList), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }
                        else
                        {
                            // The rewritten instruction keeps Constant and uses NewBit when set,
                            // otherwise Bit, but it targets dynamic register 1 instead of the
                            // original register.
                            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, ReadNewDynamicRegisters(1, instruction, registerList), instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                        }
                        if (Abstract_ConvertRule.IsLoadRRegister(instruction) == true)
                        {
                            // When the instruction changes status, a fresh MOVR 3 / MOVAR copy
                            // overwrites dynamic register 3, so the later restore writes back the
                            // post-operation value.
                            if (Abstract_ConvertRule.IsChangeStatus(instruction) == true)
                            {
                                instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                                instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(3, instruction, registerList));
                            }
                            // The write-back mirrors the build-up above: bits 0 and 5 of dynamic
                            // register 1 set bit 7 for operand 0x0A, and bits 1 and 6 set bit 7
                            // for operand 0x01, each merged after masking 0b0111_1101.
                            instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(2, instruction, registerList));
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, registerList), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, registerList), null, 7);
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, registerList), null, 5);
                            instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, registerList), null, 7);
                            instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x0A);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b0111_1101);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, registerList), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.SFUN, 0x0A);
                            // Dynamic register 2 is reused as scratch and must be cleared again,
                            // or bit 7 from the 0x0A pass would leak into the 0x01 value.
                            instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(2, instruction, registerList));
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, registerList), null, 1);
                            instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, registerList), null, 7);
                            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, registerList), null, 6);
                            instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(2, instruction, registerList), null, 7);
                            instruction.QuanenoInstructions.Add(IrType.SFUNR, 0x01);
                            instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b0111_1101);
                            // Only the 0x01 write ORs in 0x02 before merging, matching the other
                            // 0x01 sequences in this method.
                            instruction.QuanenoInstructions.Add(IrType.IORIA, null, 0x02);
                            instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(2, instruction, registerList), null, 0);
                            instruction.QuanenoInstructions.Add(IrType.SFUN, 0x01);
                            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(3, instruction, registerList), null, 0x00);
                            instruction.QuanenoInstructions.Add(IrType.MOVAR, 0x03);

                            // When the instruction also loads ACC, the bit-1 swap already ran
                            // before the rewritten instruction, so only the bit-0 swap is
                            // repeated.
                            if (Abstract_ConvertRule.IsLoadACCRegister(instruction) == false)
                            {
                                instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 1);
                            }
                            instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, registerList), null, 0);
                            //重写BTRSS
                            if (IsDECINCRSZInstruction(instruction) == true)
                            {
                                // BTRSS on bit 2 of dynamic register 3 is appended only after
                                // INCRSZ/DECRSZ. Its position last in the sequence is what follows
                                // the restored value.
                                instruction.QuanenoInstructions.Add(IrType.BTRSS, ReadNewDynamicRegisters(3, instruction, registerList), null, 2);
                            }
                        }
                        // False means at least one dynamic register was null. The partially built
                        // sequence is left in place.
                        return registerList.Values.All(value => value != null);
                    }
                    return true;
                }
            }
            catch
            {
                // A false result from an exception still leaves any appended instructions, and
                // they get the W0006 tag below.
                return false;
            }
            finally
            {
                // W0006 is added on every exit path whenever at least one replacement instruction
                // exists, including after E0002.
                if (instruction.QuanenoInstructions.Count > 0)
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0006));
            }
        }
        #endregion
    }
}

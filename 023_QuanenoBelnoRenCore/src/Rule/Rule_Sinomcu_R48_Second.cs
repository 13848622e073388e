/*
 * Rewrites one source instruction into a sequence of replacement instructions appended to its
 * QuanenoInstructions, so that bits 0 and 5 of a value live in bit 7 of special function register
 * 10 and bits 1 and 6 in bit 7 of special function register 1. Excuse tests the instruction in
 * this order: MOVAR, MOVR, CLRR, single-bit instructions, then a general path for everything else.
 * Outside OneToOneConvert mode, the longer sequences keep A and register 3 in dynamic registers
 * from ReadNewDynamicRegisters, work through SFUNR/SFUN, and put them back. The result is false on
 * an exception or when any value recorded in RData is null, and a finally block tags the first
 * output with W0006.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// Sinomcu 48C 系列 转换规则
    /// </summary>
    internal class Rule_Sinomcu_R48_Second : Abstract_ConvertRule
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="registerStatus">寄存器</param>
        /// <param name="config">设置</param>
        public Rule_Sinomcu_R48_Second(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) 
            : base(registerStatus, config)
        {

        }
        #endregion

        #region Excuse
        /// <summary>
        /// 执行规则
        /// </summary>
        /// <param name="instruction">指令</param>
        /// <returns>执行结果</returns>
        public override bool Excuse(Instruction instruction)
        {
            // Any exception thrown while the sequence is built is caught below and turned into
            // false. The finally block still runs afterwards, so a partly built list still gets
            // its W0006 tag.
            try
            {
                // Only the MOVR branch assigns this. It holds the bit number GetBit reads from the
                // instruction, and stays null when none could be read.
                byte? bit = null;

                // MOVAR is handled entirely in this branch. Every path inside it returns, so a
                // MOVAR never reaches the CLRR or bit-instruction checks further down.
                if (instruction.IsInstruction(IrType.MOVAR))
                {
                    // In one-to-one mode each handled instruction becomes a single NOP marked as
                    // the main instruction, with showOriginalInstruction taken from the same flag
                    // (true here), instead of an emulation sequence.
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(
                            IrType.NOP,
                            isMainInstruction: true,
                            showOriginalInstruction: this.Config.OneToOneConvert);
                    }
                    else
                    {
                        // Search_MOVIA is given the instruction and MOVAR. Its Key chooses between
                        // a sequence built from a value known now (index.Value) and one that tests
                        // the bits of A at run time.
                        var index = Search_MOVIA(instruction, IrType.MOVAR);

                        // Known-value path: the bits are worked out here and written as
                        // immediates, so no run-time bit tests are emitted.
                        if (index.Key)
                        {
                            // RData collects what ReadNewDynamicRegisters records for each slot
                            // number used (0 and 1 on this path). The return value checks it at
                            // the end.
                            var RData = new Dictionary<int, byte?>();
                            // Stores A in dynamic register 0 so the SWAPR pair at the end of the
                            // sequence can give it back.
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVAR,
                                ReadNewDynamicRegisters(0, instruction, RData));
                            // MOVR with destination 0 brings register 3 into A, and the next MOVAR
                            // keeps it in dynamic register 1 until it is written back.
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVR,
                                3,
                                null,
                                0);
                            // Register 3 is kept in slot 1 on this path. The unknown-value path
                            // keeps it in slot 3 instead, because it needs slot 1 as scratch.
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVAR,
                                ReadNewDynamicRegisters(1, instruction, RData));
                            // Folds bits 5 and 6 of the value onto bits 0 and 1 and ORs them with
                            // bits 0 and 1 themselves. Example: Value 0x41 gives 0x01 | 0x02 = 3;
                            // Value 0x20 gives 0 | 1 = 1; Value 0x40 gives 0 | 2 = 2.
                            int bits = (index.Value & 0x03) |
                                       ((index.Value >> 5) & 0x03);
                            // Immediate for special function register 1. It is 0x82 when bit 1 of
                            // bits is set and 0x02 otherwise, so bit 1 of the register is set
                            // either way and bit 7 carries the value bit.
                            byte rkinRegister = (byte)((((bits) & 0x02) != 0 ? (1 << 7) : 0) | (1 << 1)); //INPAT寄存器
                            // Read-modify-write of special function register 1. SFUNR loads it
                            // into A, ANDIA 0x7D (0111 1101) clears only bits 7 and 1, IORIA sets
                            // them from rkinRegister, and SFUN stores A back, so the register's
                            // other bits keep their values.
                            instruction.QuanenoInstructions.Add(
                                IrType.SFUNR,
                                1);
                            instruction.QuanenoInstructions.Add(
                                IrType.ANDIA,
                                constant: 0x7D);
                            instruction.QuanenoInstructions.Add(
                                IrType.IORIA,
                                constant: (ushort)rkinRegister);
                            instruction.QuanenoInstructions.Add(
                                IrType.SFUN,
                                1);
                            // Same read-modify-write on special function register 10, but driven
                            // by bit 0 of bits instead of bit 1.
                            instruction.QuanenoInstructions.Add(
                                IrType.SFUNR,
                                10);
                            instruction.QuanenoInstructions.Add(
                                IrType.ANDIA,
                                constant: 0x7D);
                            // Example: bits = 3 gives 0x82 here and in rkinRegister. bits = 2
                            // gives 0x02 here but 0x82 for register 1. bits = 0 gives 0x02 in
                            // both.
                            instruction.QuanenoInstructions.Add(
                                IrType.IORIA,
                                constant: (ushort)((((bits) & 0x01) != 0 ? (1 << 7) : 0) | (1 << 1)));
                            instruction.QuanenoInstructions.Add(
                                IrType.SFUN,
                                10);

                            // Register 3 is restored from dynamic register 1 through A before A
                            // itself is restored, because that restore passes through A.
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVR,
                                ReadNewDynamicRegisters(1, instruction, RData),
                                null,
                                0);
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVAR,
                                3);
                            // Double nibble swap on dynamic register 0. The first SWAPR writes
                            // back to the register (destination 1) and the second swaps again into
                            // A (destination 0). A then receives the byte saved at the start,
                            // while dynamic register 0 is left nibble-swapped.
                            instruction.QuanenoInstructions.Add(
                                IrType.SWAPR,
                                ReadNewDynamicRegisters(0, instruction, RData),
                                null,
                                1);
                            instruction.QuanenoInstructions.Add(
                                IrType.SWAPR,
                                ReadNewDynamicRegisters(0, instruction, RData),
                                null,
                                0);

                            // True only if no value recorded in RData is null. An empty RData also
                            // gives true, because All is true for an empty sequence.
                            return RData.Values.All(value => value != null);
                        }
                        else
                        {
                            // Unknown-value path: the bits of A are copied into the special
                            // function registers by run-time bit tests on the saved copy of A.
                            var RData = new Dictionary<int, byte?>();
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVAR,
                                ReadNewDynamicRegisters(0, instruction, RData));
                            // Register 3 goes to dynamic register 3 here, which leaves dynamic
                            // register 1 free as a scratch byte for the bit tests.
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVR,
                                3,
                                null,
                                0);
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVAR,
                                ReadNewDynamicRegisters(3, instruction, RData));
                            // Builds 0x80 or 0 in dynamic register 1. The register is cleared, and
                            // a BTRSC on bit 1 of the saved A guards the BSR that sets bit 7.
                            // Example: A = 0x02 gives 0x80; A = 0x01 gives 0.
                            instruction.QuanenoInstructions.Add(
                                IrType.CLRR,
                                ReadNewDynamicRegisters(1, instruction, RData));
                            instruction.QuanenoInstructions.Add(
                                IrType.BTRSC,
                                ReadNewDynamicRegisters(0, instruction, RData),
                                null,
                                1);
                            instruction.QuanenoInstructions.Add(
                                IrType.BSR,
                                ReadNewDynamicRegisters(1, instruction, RData),
                                null,
                                7);
                            // Same read-modify-write as the known-value path, but IORIA sets only
                            // bit 1, and IORAR with destination 0 ORs the scratch byte into A. Bit
                            // 7 of register 1 therefore follows bit 1 of the original A.
                            instruction.QuanenoInstructions.Add(
                                IrType.SFUNR,
                                1);
                            instruction.QuanenoInstructions.Add(
                                IrType.ANDIA,
                                constant: 0x7D);
                            instruction.QuanenoInstructions.Add(
                                IrType.IORIA,
                                constant: 0x02);
                            instruction.QuanenoInstructions.Add(
                                IrType.IORAR,
                                ReadNewDynamicRegisters(1, instruction, RData),
                                null,
                                0);
                            instruction.QuanenoInstructions.Add(
                                IrType.SFUN,
                                1);

                            // Dynamic register 1 is cleared again before the second test, because
                            // it may still hold 0x80 from the bit-1 test. This time bit 0 of A
                            // decides bit 7 of special function register 10.
                            instruction.QuanenoInstructions.Add(
                                IrType.CLRR,
                                ReadNewDynamicRegisters(1, instruction, RData));
                            instruction.QuanenoInstructions.Add(
                                IrType.BTRSC,
                                ReadNewDynamicRegisters(0, instruction, RData),
                                null,
                                0);
                            instruction.QuanenoInstructions.Add(
                                IrType.BSR,
                                ReadNewDynamicRegisters(1, instruction, RData),
                                null,
                                7);
                            instruction.QuanenoInstructions.Add(
                                IrType.SFUNR,
                                10);
                            instruction.QuanenoInstructions.Add(
                                IrType.ANDIA,
                                constant: 0x7D);
                            instruction.QuanenoInstructions.Add(
                                IrType.IORIA,
                                constant: 0x02);
                            instruction.QuanenoInstructions.Add(
                                IrType.IORAR,
                                ReadNewDynamicRegisters(1, instruction, RData),
                                null,
                                0);
                            instruction.QuanenoInstructions.Add(
                                IrType.SFUN,
                                10);

                            // Register 3 comes back from dynamic register 3 on this path, matching
                            // where it was saved above.
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVR,
                                ReadNewDynamicRegisters(3, instruction, RData),
                                null,
                                0);
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVAR,
                                3);
                            instruction.QuanenoInstructions.Add(
                                IrType.SWAPR,
                                ReadNewDynamicRegisters(0, instruction, RData),
                                null,
                                1);
                            instruction.QuanenoInstructions.Add(
                                IrType.SWAPR,
                                ReadNewDynamicRegisters(0, instruction, RData),
                                null,
                                0);
                            // Same success check as the known-value path, this time covering slots
                            // 0, 1 and 3.
                            return RData.Values.All(value => value != null);
                        }
                    }
                    // Reached only in one-to-one mode, after the NOP was added.
                    return true;
                }
                else if (instruction.IsInstruction(IrType.MOVR))
                {
                    // MOVR is intercepted only when it names a nonzero bit. If GetBit returns
                    // null, the rule ends with false.
                    bit = Abstract_ConvertRule.GetBit(
                        instruction);
                    if (bit == null)
                    {
                        return false;
                    }

                    // A nonzero bit gives a single main NOP carrying message E0002 with argument
                    // 2. Bit 0 skips this block and falls through to the checks below.
                    if (bit != 0)
                    {
                        instruction.QuanenoInstructions.Add(IrType.NOP, isMainInstruction: true, showOriginalInstruction: this.Config.OneToOneConvert);
                        // The finally block also adds W0006 to this same first entry.
                        instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0002, 2));
                        return true;
                    }
                }

                // This is a plain if rather than an else if, so MOVR with bit 0 and every
                // non-MOVAR instruction arrive here.
                if (instruction.IsInstruction(IrType.CLRR))
                {
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(
                            IrType.NOP,
                            isMainInstruction: true,
                            showOriginalInstruction: this.Config.OneToOneConvert);
                    }
                    else
                    {
                        // CLRR emulation keeps A in slot 0 and register 3 in slot 1, then writes
                        // the special function registers without reading any source value.
                        var RData = new Dictionary<int, byte?>();
                        instruction.QuanenoInstructions.Add(
                            IrType.MOVAR,
                            ReadNewDynamicRegisters(0, instruction, RData));
                        instruction.QuanenoInstructions.Add(
                            IrType.MOVR,
                            3,
                            null,
                            0);
                        instruction.QuanenoInstructions.Add(
                            IrType.MOVAR,
                            ReadNewDynamicRegisters(1, instruction, RData));

                        // Both special function registers get bit 7 cleared and bit 1 set (ANDIA
                        // 0x7D, then IORIA 0x02). This is the same result the MOVAR paths give for
                        // a zero value. The CLRR itself is not emitted on this path.
                        instruction.QuanenoInstructions.Add(
                            IrType.SFUNR,
                            1);
                        instruction.QuanenoInstructions.Add(
                            IrType.ANDIA,
                            constant: 0x7D);
                        instruction.QuanenoInstructions.Add(
                            IrType.IORIA,
                            constant: 0x02);
                        instruction.QuanenoInstructions.Add(
                            IrType.SFUN,
                            1);

                        instruction.QuanenoInstructions.Add(
                            IrType.SFUNR,
                            10);
                        instruction.QuanenoInstructions.Add(
                            IrType.ANDIA,
                            constant: 0x7D);
                        instruction.QuanenoInstructions.Add(
                            IrType.IORIA,
                            constant: 0x02);
                        instruction.QuanenoInstructions.Add(
                            IrType.SFUN,
                            10);

                        // Restore order matches MOVAR: register 3 from slot 1 via A, then A via
                        // the double swap on slot 0.
                        instruction.QuanenoInstructions.Add(
                            IrType.MOVR,
                            ReadNewDynamicRegisters(1, instruction, RData),
                            null,
                            0);
                        instruction.QuanenoInstructions.Add(
                            IrType.MOVAR,
                            3);
                        instruction.QuanenoInstructions.Add(
                            IrType.SWAPR,
                            ReadNewDynamicRegisters(0, instruction, RData),
                            null,
                            1);
                        instruction.QuanenoInstructions.Add(
                            IrType.SWAPR,
                            ReadNewDynamicRegisters(0, instruction, RData),
                            null,
                            0);
                        return RData.Values.All(value => value != null);
                    }
                    return true;
                }
                else if (instruction.Bit != null &&
                        IsBitInstruction(instruction))   //对单独的位操作进行转换
                {
                    // instruction.Bit is non-null here, which the switch statements below rely on.
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(
                            IrType.NOP,
                            isMainInstruction: true,
                            showOriginalInstruction: this.Config.OneToOneConvert);
                    }
                    else
                    {
                        // One RData serves whichever switch case runs. Each case returns directly,
                        // and bit numbers other than 0, 1, 5 and 6 fall out of the switch.
                        var RData = new Dictionary<int, byte?>();
                        // For bit operations that IsBSCRInstruction accepts, the operation becomes
                        // a direct set or clear of bit 7 in a special function register. Otherwise
                        // the operation runs on a copy of that register.
                        if (IsBSCRInstruction(
                            instruction))   //位操作是否针对自动变址寄存器操作
                        {
                            // Bits 0 and 5 map to special function register 10, and bits 1 and 6
                            // map to register 1. This is the same pairing the MOVAR path uses when
                            // it folds bits 5 and 6 onto 0 and 1.
                            switch (instruction.Bit)
                            {
                                case 0:
                                case 5:
                                    // Keeps A in slot 0 and register 3 in slot 2 around the
                                    // read-modify-write of register 10.
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVAR,
                                        ReadNewDynamicRegisters(0, instruction, RData));
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVR,
                                        3,
                                        null,
                                        0);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVAR,
                                        ReadNewDynamicRegisters(2, instruction, RData));
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SFUNR,
                                        10);
                                    // The effective opcode is NewIrType when set, else IrType. BSR
                                    // ORs in 0x82, which sets bits 7 and 1. Any other opcode
                                    // clears bit 7 with 0x7D and sets bit 1 with 0x02.
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                    {
                                        instruction.QuanenoInstructions.Add(
                                            IrType.IORIA,
                                            constant: (1 << 1) | (1 << 7));
                                    }
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(
                                            IrType.ANDIA,
                                            constant: 0x7D);
                                        instruction.QuanenoInstructions.Add(
                                            IrType.IORIA,
                                            constant: (1 << 1));
                                    }
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SFUN,
                                        10);
                                    // Register 3 is restored from slot 2 before the two swaps
                                    // restore A from slot 0.
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVR,
                                        ReadNewDynamicRegisters(2, instruction, RData),
                                        null,
                                        0);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVAR,
                                        3);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SWAPR,
                                        ReadNewDynamicRegisters(0, instruction, RData),
                                        null,
                                        1);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SWAPR,
                                        ReadNewDynamicRegisters(0, instruction, RData), //31H
                                        null,
                                        0);
                                    return RData.Values.All(value => value != null);

                                // Same sequence as for bits 0 and 5, but aimed at special function
                                // register 1 (written as 1 << 0).
                                case 1:
                                case 6:
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVAR,
                                        ReadNewDynamicRegisters(0, instruction, RData));
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVR,
                                        3,
                                        null,
                                        0);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVAR,
                                        ReadNewDynamicRegisters(2, instruction, RData));
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SFUNR,
                                        1 << 0);
                                    if ((instruction.NewIrType ?? instruction.IrType) == IrType.BSR)
                                    {
                                        instruction.QuanenoInstructions.Add(
                                            IrType.IORIA,
                                            constant: (1 << 1) | (1 << 7));
                                    }
                                    else
                                    {
                                        instruction.QuanenoInstructions.Add(
                                            IrType.ANDIA,
                                            constant: 0x7D);
                                        instruction.QuanenoInstructions.Add(
                                            IrType.IORIA,
                                            constant: (1 << 1));
                                    }
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SFUN,
                                        1 << 0);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVR,
                                        ReadNewDynamicRegisters(2, instruction, RData),
                                        null,
                                        0);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVAR,
                                        3);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SWAPR,
                                        ReadNewDynamicRegisters(0, instruction, RData),
                                        null,
                                        1);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SWAPR,
                                        ReadNewDynamicRegisters(0, instruction, RData),
                                        null,
                                        0);
                                    return RData.Values.All(value => value != null);
                            }
                            // Bits outside 0, 1, 5 and 6 produce only a main NOP and report
                            // success without touching RData.
                            instruction.QuanenoInstructions.Add(
                                IrType.NOP,
                                isMainInstruction: true,
                                showOriginalInstruction: this.Config.OneToOneConvert);
                            return true;
                        }
                        else
                        {
                            // Non-BSCR case: copies the special function register into slot 1 and
                            // applies the original opcode to bit 7 of that copy.
                            switch (instruction.Bit)
                            {
                                case 0:
                                case 5:
                                    // A is kept in slot 0, SFUNR 10 loads special function
                                    // register 10 into A, and MOVAR puts it in slot 1. A is then
                                    // restored before the main instruction runs. Register 3 is not
                                    // saved on this path.
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVAR,
                                        ReadNewDynamicRegisters(0, instruction, RData));
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SFUNR,
                                        10);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVAR,
                                        ReadNewDynamicRegisters(1, instruction, RData));
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SWAPR,
                                        ReadNewDynamicRegisters(0, instruction, RData),
                                        null,
                                        1);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SWAPR,
                                        ReadNewDynamicRegisters(0, instruction, RData),//31H 
                                        null,
                                        0);
                                    // Main instruction: the effective opcode with the original
                                    // Constant, aimed at bit 7 of slot 1 whatever the source bit
                                    // was. For example, source bit 5 becomes bit 7 here.
                                    instruction.QuanenoInstructions.Add(
                                        instruction.NewIrType ?? instruction.IrType,
                                        ReadNewDynamicRegisters(1, instruction, RData),
                                        instruction.Constant,
                                        (byte)7, isMainInstruction: true);
                                    return RData.Values.All(value => value != null);

                                // Same as bits 0 and 5, but copies special function register 1 (1
                                // << 0) instead.
                                case 1:
                                case 6:
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVAR,
                                        ReadNewDynamicRegisters(0, instruction, RData));
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SFUNR,
                                        1 << 0);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.MOVAR,
                                        ReadNewDynamicRegisters(1, instruction, RData));
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SWAPR,
                                        ReadNewDynamicRegisters(0, instruction, RData),
                                        null,
                                        1);
                                    instruction.QuanenoInstructions.Add(
                                        IrType.SWAPR,
                                        ReadNewDynamicRegisters(0, instruction, RData),
                                        null,
                                        0);
                                    instruction.QuanenoInstructions.Add(
                                        instruction.NewIrType ?? instruction.IrType,
                                        ReadNewDynamicRegisters(1, instruction, RData),
                                        instruction.Constant,
                                        (byte)7, isMainInstruction: true);
                                    return RData.Values.All(value => value != null);
                            }
                        }

                        // Reached only by non-BSCR instructions whose bit is not 0, 1, 5 or 6.
                        // BTRSC becomes a main LGOTO to Index + 2 (Index 10 jumps to 12); any
                        // other opcode becomes a main NOP.
                        if (instruction.IsInstruction(IrType.BTRSC))
                        {
                            instruction.QuanenoInstructions.Add(
                                IrType.LGOTO,
                                constant: (ushort)(instruction.Index + 2),
                                isMainInstruction: true);
                        }
                        else
                        {
                            instruction.QuanenoInstructions.Add(
                                IrType.NOP,
                                isMainInstruction: true);
                        }
                        return true;
                    }
                    return true;
                }
                else
                {
                    // General path for every instruction not caught above, including MOVR with bit
                    // 0.
                    if (this.Config.OneToOneConvert)
                    {
                        instruction.QuanenoInstructions.Add(
                            IrType.NOP,
                            isMainInstruction: true,
                            showOriginalInstruction: this.Config.OneToOneConvert);
                    }
                    else
                    {
                        // Builds a byte in slot 1 whose bits 0 and 5 copy bit 7 of special
                        // function register 10 and whose bits 1 and 6 copy bit 7 of register 1.
                        // The instruction runs on that byte, and it is written back for
                        // instructions IsLoadRRegister accepts.
                        var RData = new Dictionary<int, byte?>();
                        // A is kept in slot 0 only when one of these checks holds. When neither
                        // holds, A is not saved, and the MOVR below replaces it.
                        if (Abstract_ConvertRule.IsLoadRRegister(instruction) ||
                            Abstract_ConvertRule.IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVAR,
                                ReadNewDynamicRegisters(0, instruction, RData));
                        }
                        // Register 3 is saved in slot 3 for every instruction on this path.
                        instruction.QuanenoInstructions.Add(
                            IrType.MOVR,
                            3,
                            null,
                            0);
                        instruction.QuanenoInstructions.Add(
                            IrType.MOVAR,
                            ReadNewDynamicRegisters(3, instruction, RData));
                        // Special function register 10 is copied into slot 2 so its bit 7 can be
                        // tested.
                        instruction.QuanenoInstructions.Add(
                            IrType.SFUNR,
                            10);
                        instruction.QuanenoInstructions.Add(
                            IrType.MOVAR,
                            ReadNewDynamicRegisters(2, instruction, RData));

                        // Slot 1 starts cleared, and each BTRSC on bit 7 of slot 2 guards one BSR.
                        // Example: register 10 with bit 7 set gives slot 1 = 0x21 (bits 0 and 5).
                        instruction.QuanenoInstructions.Add(
                            IrType.CLRR,
                            ReadNewDynamicRegisters(1, instruction, RData));

                        instruction.QuanenoInstructions.Add(
                            IrType.BTRSC,
                            ReadNewDynamicRegisters(2, instruction, RData),
                            null,
                            7);
                        instruction.QuanenoInstructions.Add(
                            IrType.BSR,
                            ReadNewDynamicRegisters(1, instruction, RData),
                            null,
                            0);

                        // The test is repeated because a BTRSC guards only the single instruction
                        // after it, so each target bit needs its own test.
                        instruction.QuanenoInstructions.Add(
                            IrType.BTRSC,
                            ReadNewDynamicRegisters(2, instruction, RData),
                            null,
                            7);
                        instruction.QuanenoInstructions.Add(
                            IrType.BSR,
                            ReadNewDynamicRegisters(1, instruction, RData),
                            null,
                            5);

                        // Register 1 is copied into slot 2, replacing the earlier copy, and its
                        // bit 7 sets bits 1 and 6. With bit 7 set in both registers, slot 1
                        // becomes 0x63.
                        instruction.QuanenoInstructions.Add(
                            IrType.SFUNR,
                            1);
                        instruction.QuanenoInstructions.Add(
                            IrType.MOVAR,
                            ReadNewDynamicRegisters(2, instruction, RData));

                        instruction.QuanenoInstructions.Add(
                            IrType.BTRSC,
                            ReadNewDynamicRegisters(2, instruction, RData),
                            null,
                            7);
                        instruction.QuanenoInstructions.Add(
                            IrType.BSR,
                            ReadNewDynamicRegisters(1, instruction, RData),
                            null,
                            1);

                        instruction.QuanenoInstructions.Add(
                            IrType.BTRSC,
                            ReadNewDynamicRegisters(2, instruction, RData),
                            null,
                            7);
                        instruction.QuanenoInstructions.Add(
                            IrType.BSR,
                            ReadNewDynamicRegisters(1, instruction, RData),
                            null,
                            6);
                        // When IsLoadStatusRegister holds, register 3 is put back before the main
                        // instruction so the instruction sees its saved value.
                        if (Abstract_ConvertRule.IsLoadStatusRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVR,
                                ReadNewDynamicRegisters(3, instruction, RData),
                                null,
                                0);
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVAR,
                                3);
                        }

                        // When IsLoadACCRegister holds, A is put back before the main instruction.
                        // This first SWAPR pair leaves slot 0 nibble-swapped, which the write-back
                        // below accounts for.
                        if (Abstract_ConvertRule.IsLoadACCRegister(instruction))
                        {
                            instruction.QuanenoInstructions.Add(
                                IrType.SWAPR,
                                ReadNewDynamicRegisters(0, instruction, RData),
                                null,
                                1);
                            instruction.QuanenoInstructions.Add(
                                IrType.SWAPR,
                                ReadNewDynamicRegisters(0, instruction, RData),
                                null,
                                0);
                        }

                        // When the instruction also writes back, INCRSZ becomes INCR and any other
                        // instruction IsDECINCRSZInstruction accepts becomes DECR. The BTRSS at
                        // the end rebuilds the skip. Both forms operate on slot 1, with NewBit
                        // preferred over Bit.
                        if (Abstract_ConvertRule.IsLoadRRegister(instruction) &&
                            IsDECINCRSZInstruction(instruction))
                        {
                            instruction.QuanenoInstructions.Add(
                                instruction.IsInstruction(IrType.INCRSZ) ? IrType.INCR : IrType.DECR,
                                ReadNewDynamicRegisters(1, instruction, RData),
                                instruction.Constant,
                                instruction.NewBit ?? instruction.Bit,
                                isMainInstruction: true);
                        }
                        else
                        {
                            // All other instructions keep their effective opcode, Constant and
                            // bit, but operate on slot 1 instead of their original register.
                            instruction.QuanenoInstructions.Add(
                                instruction.NewIrType ?? instruction.IrType,
                                ReadNewDynamicRegisters(1, instruction, RData),
                                instruction.Constant,
                                instruction.NewBit ?? instruction.Bit,
                                isMainInstruction: true);
                        }

                        // Write-back runs only when IsLoadRRegister holds; otherwise the sequence
                        // ends after the main instruction.
                        if (Abstract_ConvertRule.IsLoadRRegister(instruction))
                        {
                            // When IsChangeStatus holds, register 3 as it stands after the main
                            // instruction replaces the copy in slot 3. The restore below then
                            // keeps the new value rather than the old one.
                            if (Abstract_ConvertRule.IsChangeStatus(instruction))
                            {
                                instruction.QuanenoInstructions.Add(
                                    IrType.MOVR,
                                    3,
                                    null,
                                    0);
                                instruction.QuanenoInstructions.Add(
                                    IrType.MOVAR,
                                    ReadNewDynamicRegisters(3, instruction, RData));
                            }
                            //返写

                            instruction.QuanenoInstructions.Add(
                                IrType.CLRR,
                                ReadNewDynamicRegisters(2, instruction, RData));

                            // Slot 2, cleared just before, gets bit 7 set if bit 0 or bit 5 of the
                            // result in slot 1 is set; the two BTRSC/BSR pairs act as an OR.
                            // Example: a result of 0x20 still sets bit 7 of register 10.
                            instruction.QuanenoInstructions.Add(
                                IrType.BTRSC,
                                ReadNewDynamicRegisters(1, instruction, RData),
                                null,
                                0);
                            instruction.QuanenoInstructions.Add(
                                IrType.BSR,
                                ReadNewDynamicRegisters(2, instruction, RData),
                                null,
                                7);

                            instruction.QuanenoInstructions.Add(
                                IrType.BTRSC,
                                ReadNewDynamicRegisters(1, instruction, RData),
                                null,
                                5);
                            instruction.QuanenoInstructions.Add(
                                IrType.BSR,
                                ReadNewDynamicRegisters(2, instruction, RData),
                                null,
                                7);

                            // Register 10 has bit 7 cleared with 0x7D and bit 1 set with 0x02.
                            // IORAR then ORs slot 2 into A before SFUN stores it.
                            instruction.QuanenoInstructions.Add(
                                IrType.SFUNR,
                                10);
                            instruction.QuanenoInstructions.Add(
                                IrType.ANDIA,
                                constant: 0x7D);
                            instruction.QuanenoInstructions.Add(
                                IrType.IORIA,
                                constant: 0x02);
                            instruction.QuanenoInstructions.Add(
                                IrType.IORAR,
                                ReadNewDynamicRegisters(2, instruction, RData),
                                null,
                                0);
                            instruction.QuanenoInstructions.Add(
                                IrType.SFUN,
                                10);

                            // Slot 2 is cleared again, and bits 1 and 6 of the result decide bit 7
                            // of special function register 1 in the same way.
                            instruction.QuanenoInstructions.Add(
                                IrType.CLRR,
                                ReadNewDynamicRegisters(2, instruction, RData));

                            instruction.QuanenoInstructions.Add(
                                IrType.BTRSC,
                                ReadNewDynamicRegisters(1, instruction, RData),
                                null,
                                1);
                            instruction.QuanenoInstructions.Add(
                                IrType.BSR,
                                ReadNewDynamicRegisters(2, instruction, RData),
                                null,
                                7);

                            instruction.QuanenoInstructions.Add(
                                IrType.BTRSC,
                                ReadNewDynamicRegisters(1, instruction, RData),
                                null,
                                6);
                            instruction.QuanenoInstructions.Add(
                                IrType.BSR,
                                ReadNewDynamicRegisters(2, instruction, RData),
                                null,
                                7);

                            instruction.QuanenoInstructions.Add(
                                IrType.SFUNR,
                                1);
                            instruction.QuanenoInstructions.Add(
                                IrType.ANDIA,
                                constant: 0x7D);
                            instruction.QuanenoInstructions.Add(
                                IrType.IORIA,
                                constant: 0x02);
                            instruction.QuanenoInstructions.Add(
                                IrType.IORAR,
                                ReadNewDynamicRegisters(2, instruction, RData),
                                null,
                                0);
                            instruction.QuanenoInstructions.Add(
                                IrType.SFUN,
                                1);

                            // Register 3 comes back from slot 3. That slot holds either the value
                            // from the start or, when IsChangeStatus held, the value right after
                            // the main instruction.
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVR,
                                ReadNewDynamicRegisters(3, instruction, RData),
                                null,
                                0);
                            instruction.QuanenoInstructions.Add(
                                IrType.MOVAR,
                                3);


                            //返写

                            if (!Abstract_ConvertRule.IsLoadACCRegister(instruction))
                            {
                                // Skipped when IsLoadACCRegister held, because the earlier SWAPR
                                // pair left slot 0 nibble-swapped. In that case the single SWAPR
                                // into A below is enough to return the original byte.
                                instruction.QuanenoInstructions.Add(
                                    IrType.SWAPR,
                                    ReadNewDynamicRegisters(0, instruction, RData),
                                    null,
                                    1);
                            }
                            instruction.QuanenoInstructions.Add(
                                IrType.SWAPR,
                                ReadNewDynamicRegisters(0, instruction, RData),
                                null,
                                0);

                            // For INCRSZ/DECRSZ, the appended BTRSS tests bit 2 of slot 3 and
                            // takes over the skip that INCR or DECR no longer makes.
                            if (IsDECINCRSZInstruction(instruction))
                            {
                                instruction.QuanenoInstructions.Add(
                                    IrType.BTRSS,
                                    ReadNewDynamicRegisters(3, instruction, RData),
                                    null,
                                    2);
                            }

                        }
                        // Success needs non-null values for every slot this path used, which is
                        // some of 0 to 3 depending on the checks above.
                        return RData.Values.All(value => value != null);
                    }
                    return true;
                }
            }
            catch
            {
                // An exception from any call above ends the rule with false. The output list is
                // left as far as it got.
                return false;
            }
            finally
            {
                // Runs on every exit, returns and exceptions alike. When the output list is empty,
                // nothing is tagged.
                if (instruction.QuanenoInstructions.Count > 0)
                {
                    // W0006 goes on the first output entry, so in the MOVR nonzero-bit case that
                    // entry carries both E0002 and W0006.
                    instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0006));
                }
            }
        }
        #endregion
    }
}

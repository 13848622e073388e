/*
 * Conversion rules that turn one source instruction into instructions appended to its
 * QuanenoInstructions list, each reporting through Excuse whether the conversion worked.
 * Rule_Elan_FF_Second expands IOSTR and IOST into multi-step sequences built on temporary
 * registers. The Rule_Move family remaps a register through a move table, and that table keeps its
 * pairs across calls in the list it was given. The Normal and UnMove rules re-emit the
 * instruction, either warning about bits outside a byte mask or passing a partial mask to the
 * masked writers. The warning paths attach their comment to QuanenoInstructions[0], so the emit
 * step always runs before it.
 */
using Quaneno.Core;
using Quaneno.Util;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_FF_Second : Abstract_ConvertRule
    {
        public Rule_Elan_FF_Second(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        {
        }

        /// <summary>
        /// Handles only IOSTR and IOST; any other instruction returns false, as does any exception
        /// thrown while the sequence is built. Temporary registers are requested from
        /// ReadNewDynamicRegisters by slot index, with newRegTemp collecting the slots, so the
        /// result is true only when every slot asked for got a register.
        /// </summary>
        public override bool Excuse(Instruction instruction)
        {
            try
            {
                // 使用one_to_one移植
                if (Config.OneToOneConvert)
                {
                    // One-to-one mode emits a single NOP in place of the sequence and succeeds
                    // without allocating any temporary register.
                    instruction.QuanenoInstructions.Add(IrType.NOP, null, null, null, true, true);
                    return true;
                }

                // IOSTR R, FFR
                if (instruction.IsInstruction(IrType.IOSTR))
                {
                    // Slot 1 keeps the value of register 3 read just below, so register 3 can be
                    // restored at the end. Slot 0 is cleared and then built from bits of register
                    // 14.
                    var newRegTemp = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newRegTemp));
                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(0, instruction, newRegTemp));
                    // Bit 2 of register 14 is copied into bit 3 of slot 0, and bit 0 into bit 0,
                    // through test-and-set pairs; slot 0 was cleared first, so every other bit
                    // stays zero.
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 14, null, 2);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(0, instruction, newRegTemp), null, 3);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, 14, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(0, instruction, newRegTemp), null, 0);
                    // Register 3 is written back from slot 1, so it leaves the sequence holding
                    // the value it had on entry.
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, newRegTemp), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                    // Slot 0 is swapped twice, first with destination bit 1 and then with 0; only
                    // the last instruction carries the extra true flag.
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newRegTemp), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newRegTemp), null, 0, true);

                    return newRegTemp.Values.All(value => value.HasValue);
                }

                // IOST R, F
                if (instruction.IsInstruction(IrType.IOST))
                {
                    // Slot 0 receives the accumulator on entry, slot 2 keeps register 3 for
                    // restoring at the end, and slot 1 is cleared and then built from bits of slot
                    // 0.
                    var newRegTemp = new Dictionary<int, byte?>();

                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newRegTemp));
                    instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(2, instruction, newRegTemp));
                    instruction.QuanenoInstructions.Add(IrType.CLRR, ReadNewDynamicRegisters(1, instruction, newRegTemp));
                    // Bits 0 and 3 of the value saved in slot 0 are mapped onto bits 0 and 2 of
                    // the cleared slot 1.
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, newRegTemp), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, newRegTemp), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(0, instruction, newRegTemp), null, 3);
                    instruction.QuanenoInstructions.Add(IrType.BSR, ReadNewDynamicRegisters(1, instruction, newRegTemp), null, 2);

                    // The full path reads register 8, clears bits 0 and 2 with 0b11111010 and ORs
                    // in slot 1, so its other bits are kept: with register 8 = 0b10110101 and slot
                    // 1 = 0b00000100, the AND gives 0b10110000 and the OR gives 0b10110100.
                    if (Config.OptimizationCodeSize == false)
                    {
                        instruction.QuanenoInstructions.Add(IrType.MOVR, 8, null, 0);
                        instruction.QuanenoInstructions.Add(IrType.ANDIA, null, 0b11111010);
                        instruction.QuanenoInstructions.Add(IrType.IORAR, ReadNewDynamicRegisters(1, instruction, newRegTemp), null, 0);
                    }
                    else
                    {
                        // The code-size path loads slot 1 alone, so the bits of register 8 other
                        // than 0 and 2 are written as zero.
                        instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(1, instruction, newRegTemp), null, 0);
                    }

                    // Register 8 receives the merged byte. Register 3 is then restored from slot
                    // 2, and slot 0 is swapped twice as in the IOSTR branch.
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 8, null, null, true);
                    instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(2, instruction, newRegTemp), null, 0);
                    instruction.QuanenoInstructions.Add(IrType.MOVAR, 3);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newRegTemp), null, 1);
                    instruction.QuanenoInstructions.Add(IrType.SWAPR, ReadNewDynamicRegisters(0, instruction, newRegTemp), null, 0);

                    return newRegTemp.Values.All(value => value.HasValue);
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// 1. 替換R
    ///    1.1 搜索MoveTable有無舊的對照，如有則使用原本的對照置換
    ///    1.2 若remap無對照，則尋找未使用的remap暫存器(usedRegister)
    ///    1.3 將對照關係存入MoveTable
    /// </summary>
    internal class Rule_Move_R : Rule_Move
    {
        public Rule_Move_R(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config, RegisterTypes.R)
        { }

        /// <summary>
        /// Re-emits the instruction on the mapped register, using NewIrType and NewBit when they
        /// are set and the original type and bit when they are not.
        /// </summary>
        protected override void Action(Instruction instruction, byte? newReg)
        {
            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, newReg, instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
        }
    }

    /// <summary>
    /// 1. 替換F
    ///    1.1 搜索MoveTable有無舊的對照，如有則使用原本的對照置換
    ///    1.2 若remap無對照，則尋找未使用的remap暫存器(usedRegister)
    ///    1.3 將對照關係存入MoveTable
    /// </summary>
    internal class Rule_Move_F : Rule_Move
    {
        public Rule_Move_F(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config, RegisterTypes.F)
        { }

        protected override void Action(Instruction instruction, byte? newReg)
        {
            // For IOST, SFUN and IOW_R the mapped register is emitted as a MOVAR target; any other
            // instruction becomes MOVR on it with bit 0. Only this move is emitted here, not the
            // source instruction.
            if (new[] { IrType.IOST, IrType.SFUN, IrType.IOW_R }.Any(ir => ir == instruction.IrType))
                instruction.QuanenoInstructions.Add(IrType.MOVAR, newReg, null, null, true, false);
            else
                instruction.QuanenoInstructions.Add(IrType.MOVR, newReg, null, 0, true, false);
        }
    }

    /// <summary>
    /// 1. 替換S
    ///    1.1 搜索MoveTable有無舊的對照，如有則使用原本的對照置換
    ///    1.2 若remap無對照，則尋找未使用的remap暫存器(usedRegister)
    ///    1.3 將對照關係存入MoveTable
    /// </summary>
    internal class Rule_Move_S : Rule_Move
    {
        public Rule_Move_S(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config, RegisterTypes.S)
        { }

        protected override void Action(Instruction instruction, byte? newReg)
        {
            // Same choice as Rule_Move_F, applied to S registers.
            if (new[] { IrType.IOST, IrType.SFUN, IrType.IOW_R }.Any(ir => ir == instruction.IrType))
                instruction.QuanenoInstructions.Add(IrType.MOVAR, newReg, null, null, true, false);
            else
                instruction.QuanenoInstructions.Add(IrType.MOVR, newReg, null, 0, true, false);
        }
    }

    /// <summary>
    /// 用來表述movable的行為
    /// </summary>
    /// <remarks>
    ///    1. 替換R
    ///    1.1 搜索MoveTable有無舊的對照，如有則使用原本的對照置換
    ///    1.2 若remap無對照，則尋找未使用的remap暫存器(usedRegister)
    ///    1.3 將對照關係存入MoveTable
    /// 2. 替換FF暫存器
    ///    2.1 同上
    ///    2.2 當非IOST的狀況下使用並使用MOVR 暫存器,0
    ///    (註: MOVR FF,0 與 MOVR R,0 的效果相同，差異在FF進聚到B0暫存器)
    /// </remarks>
    internal abstract partial class Rule_Move : Abstract_ConvertRule
    {
        /// <summary>
        /// 用原本的來源暫存器取得在這個remap使用的對照暫存器
        /// </summary>
        private byte? IsMoveRegisterTable(
            RegisterTypes type,
            byte? register)
        {
            try
            {
                // Only entries of the requested type holding exactly an original and a replacement
                // are considered. The first one whose original equals register wins, so a later
                // duplicate pair is never returned, and a null register matches nothing.
                foreach (var datas in MoveRegisterTable.Where(datas => datas.Key == type && datas.Value.Count == 2))
                    if (datas.Value[0] == register)
                        return datas.Value[1];
                return null;
            }
            catch
            {
                // Any exception during the search is treated as no mapping.
                return null;
            }
        }

        /// <summary>
        /// 新增對照關係
        /// </summary>
        private void AddMoveRegisterTable(
            RegisterTypes type,
            byte originalRegister,
            byte newRegister)
        {
            // Pairs are appended without checking for an existing one; Excuse calls this only
            // after the lookup found nothing.
            this.MoveRegisterTable.Add(new KeyValuePair<RegisterTypes, List<byte>>(type, new List<byte>() { originalRegister, newRegister }));
        }

        /// <summary>
        /// 用來實做要執行寫入handle hardware的方法
        /// </summary>
        protected abstract void Action(Instruction instruction, byte? newReg);

        /// <summary>
        /// 讀取config中的移動列表
        /// </summary>
        /// <returns>
        /// 若對應成功則返回true，若無則無需進行搬移的動作
        /// </returns>
        public override bool Excuse(Instruction instruction)
        {
            // 搜索已登錄的Move對照
            var newReg = IsMoveRegisterTable(Type, instruction.Register);

            // 找到未使用的暫存器來使用
            if (!newReg.HasValue)
            {
                // A result of 0xFF from ReadNewRegister counts as failure. A null source register
                // fails here too, before anything is emitted or recorded.
                newReg = ReadNewRegister(instruction);
                if (newReg == 0xFF || instruction.Register == null) return false;
                // 將對照新增到對照表
                AddMoveRegisterTable(Type, instruction.Register.Value, newReg.Value);
            }

            // 進行對應
            Action(instruction, newReg);
            // The chosen register's entry in the R status list is set to true, whatever Type this
            // rule remaps. This also happens when the pair was already in the table.
            this.RegisterStatus[RegisterTypes.R][newReg.Value] = true;

            return true;
        }

        /// <summary>
        /// This holds the reference that was passed in, so pairs added here are seen by every
        /// holder of the same list. That keeps a source register on the same replacement across
        /// instructions.
        /// </summary>
        protected List<KeyValuePair<RegisterTypes, List<byte>>> MoveRegisterTable { get; }
        /// <summary>
        /// Type selects which table entries this rule reads and adds.
        /// </summary>
        protected RegisterTypes Type { get; }

        protected Rule_Move(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, RegisterTypes type) : base(registerStatus, config)
        {
            MoveRegisterTable = moveRegisterTable;
            Type = type;
        }
    }

    internal class Rule_Normal : Abstract_Rule_Normal
    {
        internal Rule_Normal(byte mask = 0b11111111) : base(mask) { }

        protected override void RunExcuse(Instruction instruction)
        {
            // Emits the instruction with its original type, register, constant and bit.
            instruction.QuanenoInstructions.Add(instruction.IrType, instruction.Register, instruction.Constant, instruction.Bit, true, false);
        }
    }

    internal class Rule_Normal_New : Abstract_Rule_Normal
    {
        internal Rule_Normal_New(byte mask = 0b11111111) : base(mask) { }

        protected override void RunExcuse(Instruction instruction)
        {
            // Uses NewIrType and NewBit with no fallback to the original values.
            instruction.QuanenoInstructions.Add(instruction.NewIrType, instruction.Register, instruction.Constant, instruction.NewBit, true, false);
        }
    }

    internal abstract class Abstract_Rule_Normal : IConvertRule
    {
        protected abstract void RunExcuse(Instruction instruction);

        /// <summary>
        /// Each bit that is clear in Mask is reported as dropped; the default 0xFF reports nothing.
        /// </summary>
        protected byte Mask { get; }

        protected Abstract_Rule_Normal(byte mask = 0b11111111)
        {
            Mask = mask;
        }

        /// <summary>
        /// Always returns true. When Mask is partial, RunExcuse has to have added at least one
        /// instruction, because the warning is attached to the first one.
        /// </summary>
        public bool Excuse(Instruction instruction)
        {
            RunExcuse(instruction);

            if (Mask != 0b11111111)
            {
                var dropBits = new List<byte>();

                for (byte i = 0; i < 8; i++)
                {
                    // Shift binds tighter than &, so this tests bit i of Mask.
                    if ((Mask & 0x01 << i) == 0x00) dropBits.Add(i);
                }

                var messages = string.Empty;
                // Bits are listed from the highest dropped one down, with the first capitalized
                // and the last joined by "and". For mask 0xF8, dropBits is [0,1,2], which gives
                // "Bit2", then ", bit1", then " and bit0".
                while (dropBits.Count > 0)
                {
                    if (messages != string.Empty)
                    {
                        if (dropBits.Count == 1)
                        {
                            messages += " and ";
                        }
                        else
                        {
                            messages += ", ";
                        }
                    }

                    messages += $"{(messages == string.Empty ? "B" : "b")}it{dropBits[dropBits.Count - 1]}";
                    dropBits.RemoveAt(dropBits.Count - 1);
                }

                // W0003 carries the list on the first emitted instruction.
                instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0003, messages));
            }

            return true;
        }
    }

    /// <summary>
    /// 不做任何對應，新增Normal的Instruction
    /// </summary>
    internal class Rule_UnMove : Abstract_ConvertRule
    {
        /// <summary>
        /// Masks the conversion tables pass by name: every bit, or bits 3 to 7.
        /// </summary>
        internal const byte FF = 0xFF;
        internal const byte F8 = 0xF8;

        /// <summary>
        /// A Mask other than 0xFF sends an instruction with a register to a masked write instead of
        /// a plain re-emit.
        /// </summary>
        protected byte Mask { get; }

        public Rule_UnMove(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0b11111111) : base(registerStatus, config)
        {
            Mask = mask;
        }

        public override bool Excuse(Instruction instruction)
        {
            // 因為IOST與IOSTR, SFUN與SFUNR只是功能一樣長短不同，所以在這個Rule合併處理
            if (Mask != 0b11111111 && instruction.Register != null)
            {
                // IOST and IOSTR are checked first, then SFUN and SFUNR. Any other instruction
                // reaching this point goes to the R-register writer, and the writer's result is
                // returned as it is.
                if (new[] { IrType.IOST, IrType.IOSTR }.Any(instruction.IsInstruction))
                {
                    if (instruction.Register != null) return WriteMaskFFegister(instruction, instruction.Register.Value, Mask);
                }
                else if (new[] { IrType.SFUN, IrType.SFUNR }.Any(instruction.IsInstruction))
                {
                    if (instruction.Register != null) return WriteMaskSSegister(instruction, instruction.Register.Value, Mask);
                }
                else if (instruction.Register != null)
                {
                    return WriteMaskRRegister(instruction, instruction.Register.Value, Mask);
                }
            }

            // With a full mask or no register, the instruction is re-emitted with NewIrType and
            // NewBit when they are set, and with the originals otherwise.
            instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
            return true;
        }
    }
}

/*
 * Conversion rules for Sinomcu targets, each appending to the source instruction's
 * QuanenoInstructions list and returning whether the conversion worked. Rule_Sinomcu_DSA expands
 * DSA into a DAA sequence that keeps bit 0 of register 3, and falls back to one instruction in
 * one-to-one mode or when the mask ROM reports the DAA bug. The CALL and GOTO rules re-emit as
 * LCALL and LGOTO. Rule_Change_Sinomcu_R runs the base register change first, then checks a table
 * keyed by source body, register and target collection before adding a W0004 warning.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Factory;
using Quaneno.BelnoRen.Core.Sinomcu;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core.Rule
{
    /// <summary>
    /// MC30 DSA Rule
    /// </summary>
    internal class Rule_Sinomcu_DSA : Abstract_ConvertRule
    {
        public Rule_Sinomcu_DSA(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(registerStatus, config)
        { }

        /// <summary>
        /// DSA Rule
        /// </summary>
        /// <remarks>
        /// MOVAR Newregister0
        /// MOVR R0X03, 0
        /// MOVAR Newregister1
        /// MOVR Newregister0, 0
        /// DAA
        /// BCR R0X03, 0
        /// BTRSC  Newregister1, 0
        /// BSR R0X03, 0
        /// </remarks>
        /// <param name="instruction"></param>
        /// <returns></returns>
        public override bool Excuse(Instruction instruction)
        {
            // 使用one_to_one移植
            if (Config.OneToOneConvert)
            {
                // One-to-one mode emits only a NOP.
                instruction.QuanenoInstructions.Add(IrType.NOP, null);
                return true;
            }

            // 相容Micorn MP59Fxxx 硬體問題DAA BCR 會影響P03 IO
            if (Quaneno.Core.MaskRomManager.GetBody(Config.TargetIcBody) is MicronMaskRomBase maskromBase && maskromBase.ContainsBug(HardwareBug.DAA))
            {
                // A target whose mask ROM is a MicronMaskRomBase reporting the DAA bug gets a bare
                // DAA, with no save and restore of register 3.
                instruction.QuanenoInstructions.Add(IrType.DAA, null);
                return true;
            }

            // Slot 0 keeps the accumulator, and slot 1 keeps a copy of register 3 taken before DAA
            // runs.
            var newRegTemp = new Dictionary<int, byte?>();

            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(0, instruction, newRegTemp));
            instruction.QuanenoInstructions.Add(IrType.MOVR, 3, null, 0);
            instruction.QuanenoInstructions.Add(IrType.MOVAR, ReadNewDynamicRegisters(1, instruction, newRegTemp));
            instruction.QuanenoInstructions.Add(IrType.MOVR, ReadNewDynamicRegisters(0, instruction, newRegTemp), null, 0);
            instruction.QuanenoInstructions.Add(IrType.DAA, null, null, null, true);
            // After DAA, bit 0 of register 3 is cleared and then set again only if bit 0 of the
            // copy in slot 1 is set.
            instruction.QuanenoInstructions.Add(IrType.BCR, 3, null, 0);
            instruction.QuanenoInstructions.Add(IrType.BTRSC, ReadNewDynamicRegisters(1, instruction, newRegTemp), null, 0);
            instruction.QuanenoInstructions.Add(IrType.BSR, 3, null, 0);

            // Returns false when any temporary register could not be allocated; the instructions
            // stay appended either way.
            return newRegTemp.Values.All(value => value.HasValue);
        }
    }

    /// <summary>
    /// LCALL Rule
    /// </summary>
    internal class Rule_Sinomcu_CALL : IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            // Keeps register and constant but takes NewBit, not Bit; always succeeds.
            instruction.QuanenoInstructions.Add(IrType.LCALL, instruction.Register, instruction.Constant, instruction.NewBit, true, false);
            return true;
        }
    }

    /// <summary>
    /// LGOTO Rule
    /// </summary>
    internal class Rule_Sinomcu_GOTO : IConvertRule
    {
        public bool Excuse(Instruction instruction)
        {
            // Same as the LCALL rule, emitting LGOTO.
            instruction.QuanenoInstructions.Add(IrType.LGOTO, instruction.Register, instruction.Constant, instruction.NewBit, true, false);
            return true;
        }
    }

    /// <summary>
    /// 1. 替換R
    /// 1.1 搜索MoveTable有無舊的對照，如有則使用原本的對照置換
    /// 1.2 若remap無對照，則尋找未使用的remap暫存器(usedRegister)
    /// 1.3 將對照關係存入MoveTable
    ///     err number 26xxx
    /// </summary>
    internal class Rule_Change_Sinomcu_R : Rule_Change_R
    {
        protected ConvertConfig Config { get; }

        public Rule_Change_Sinomcu_R(IcBody body, ConvertConfig config) : base(body, config.TargetIcBody)
        {
            Config = config;
        }

        public override bool Excuse(Instruction instruction)
        {
            // Nothing further happens unless the base conversion succeeds.
            if (base.Excuse(instruction) == false) return false;

            // Body's concrete type is mapped to an IcBodyTypes value. A body of none of the five
            // listed classes stays UNKNOWN and matches no table row.
            IcBodyTypes type = IcBodyTypes.UNKNOWN;
            ObjectUtils.Switch(
                ObjectUtils.Case<MC30P6030>(body => type = IcBodyTypes.MC30P6030),
                ObjectUtils.Case<MC30P6040>(body => type = IcBodyTypes.MC30P6040),
                ObjectUtils.Case<MC30P6060>(body => type = IcBodyTypes.MC30P6060),
                ObjectUtils.Case<MC30P6070>(body => type = IcBodyTypes.MC30P6070),
                ObjectUtils.Case<MC30P6080>(body => type = IcBodyTypes.MC30P6080))(Body);

            // Each row lists the source bodies, the registers and the target mask ROM collections
            // for which the warning applies; a null third item applies to every target.
            var rule_register_table = new List<Tuple<IcBodyTypes[], int[], MaskRomId[][]>>()
            {
                // 64-PMD-0248 Chapter 1.8.4
                new Tuple<IcBodyTypes[], int[], MaskRomId[][]> (
                    new IcBodyTypes[] { IcBodyTypes.MC30P6030, IcBodyTypes.MC30P6040, IcBodyTypes.MC30P6060, IcBodyTypes.MC30P6070, IcBodyTypes.MC30P6080 },
                    new int[] { 0x05 },
                    new [] { OptionFactory.NY8A050_COLLECTION_BODY, OptionFactory.NY8A051_COLLECTION_BODY }),

                // 64-PMD-0248 Chapter 1.8.4
                new Tuple<IcBodyTypes[], int[], MaskRomId[][]> (
                    new IcBodyTypes[] { IcBodyTypes.MC30P6030, IcBodyTypes.MC30P6060, IcBodyTypes.MC30P6080 },
                    new int[] { 0x45 },
                    new [] { OptionFactory.NY8A050_COLLECTION_BODY, OptionFactory.NY8A051_COLLECTION_BODY }),

                // 64-PMD-0248 Chapter 1.8.4
                new Tuple<IcBodyTypes[], int[], MaskRomId[][]> (
                    new IcBodyTypes[] { IcBodyTypes.MC30P6060, IcBodyTypes.MC30P6080 },
                    new int[] { 0x48 },
                    new [] { OptionFactory.NY8A050_COLLECTION_BODY, OptionFactory.NY8A051_COLLECTION_BODY, OptionFactory.NY8A053_COLLECTION_BODY }),

                // 64-PMD-0248 Chapter 1.8.4
                new Tuple<IcBodyTypes[], int[], MaskRomId[][]> (
                    new IcBodyTypes[] { IcBodyTypes.MC30P6060, IcBodyTypes.MC30P6080 },
                    new int[] { 0x49, 0x4a },
                    null),

                // 64-PMD-0248 Chapter 1.8.4
                new Tuple<IcBodyTypes[], int[], MaskRomId[][]> (
                    new IcBodyTypes[] { IcBodyTypes.MC30P6030, IcBodyTypes.MC30P6060, IcBodyTypes.MC30P6070, IcBodyTypes.MC30P6080 },
                    new int[] { 0x4b, 0x4c, 0x4d, 0x4e, 0x4f },
                    new [] { OptionFactory.NY8A050_COLLECTION_BODY }),
            };

            // 找到在table上的對照
            if (instruction.Register != null && instruction.QuanenoInstructions.Count > 0)
            {
                // No register appears in two rows, so at most one row can match. For example,
                // MC30P6040 with register 0x45 matches none, because the 0x45 row omits MC30P6040.
                foreach (var rule_register in rule_register_table)
                {
                    if (rule_register.Item1.Any(body => body == type))
                    {
                        if (rule_register.Item2.Any(register => (register == instruction.Register.Value)))
                        {
                            // 有VerifyBody, 但沒有對的的body就略過，其餘驗證通過
                            if (rule_register.Item3 != null && rule_register.Item3.Any(bodys => bodys.Any(body => body == TargetBody)) == false) continue;
                            // A row whose collections do not contain TargetBody is skipped.
                            // Otherwise the warning is added unless
                            // OptimizationCodeSizeNotSupportRegisterAction returns true.
                            if (MessageFactory.OptimizationCodeSizeNotSupportRegisterAction(instruction, Config) == false)
                            {
                                // The register is formatted as two hex digits, so 0x48 becomes
                                // "0x48".
                                instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0004, $"0x{instruction.Register:X2}"));
                            }
                            return true;
                        }
                    }
                }
            }

            // Once the base conversion succeeds, every path returns true, so the warning never
            // makes the rule fail.
            return true;
        }
    }
}

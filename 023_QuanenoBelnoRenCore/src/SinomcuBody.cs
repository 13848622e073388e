/*
 * Converts instruction lists for one IC family by giving each instruction a target type and bit,
 * checking it against a per-type rule, and then handing the list to the shared base conversion.
 * ConvertAction drives this flow: the private NewIrType and NewBit mappings fill in each
 * instruction's new fields, and a rule from InstructionCollection may veto it. BaseConvertAction
 * then finishes the job. ConvertInstructionRuleCollection builds the rule table keyed by source
 * type. The derived MC30P6030 class supplies register conversion definitions keyed by MaskRomId,
 * while IsFunctionRegister and MoveIr are the other base-class hooks overridden here.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// 中微的IC类型表示类型
    /// </summary>
    internal abstract class AbstractSinomcuBody : IcBody
    {
        /// <summary>
        /// Each instruction is changed in place before its rule runs, so the rule's Excuse already
        /// sees NewIrType and NewBit. The loop stops at the first rejected instruction and returns
        /// false without calling the base conversion; instructions handled before that keep their
        /// new values. An empty list goes straight to BaseConvertAction.
        /// </summary>
        protected override bool ConvertAction(Instructions instructions, bool isLongAddress, MaskRomId id)
        {
            foreach (var instruction in instructions)
            {
                // 确定新的指令类型
                instruction.NewIrType = NewIrType(instruction);
                // 确定新的位
                instruction.NewBit = NewBit(instruction);

                // Rules are looked up by the original IrType, not the new one. A type with no
                // entry is not checked here and passes on to the base step.
                if (InstructionCollection.ContainsKey(instruction.IrType) &&
                    !InstructionCollection[instruction.IrType].Excuse(instruction))
                {
                    return false;
                }
            }

            // Reached only when every instruction that has a registered rule was accepted;
            // isLongAddress and id are used only here.
            return BaseConvertAction(instructions, isLongAddress, id);
        }

        /// <summary>
        /// Returns true for register addresses below 0x10 and from 0x40 upward, and false for 0x10
        /// through 0x3F. For example, 0x0F and 0x83 give true, while 0x10 and 0x3F give false.
        /// </summary>
        protected internal override bool IsFunctionRegister(byte register)
        {
            // 如果是urctl0’h'（00h-0fh)与uecon'h'(40h-7fh)scon'h'(083h)
            // 不需移动地址,否则地址要移动1位
            return register < 0x10 || register >= 0x40;
        }

        protected override List<IrType> MoveIr
        {
            get
            {
                // A fresh list is built on every read, so a caller that changes it does not affect
                // later reads; it holds six types, RETAI, RETIA and the short and long call and
                // goto forms.
                return new List<IrType>()
                {
                    IrType.RETAI,
                    IrType.RETIA,
                    IrType.CALL,
                    IrType.GOTO,
                    IrType.LCALL,
                    IrType.LGOTO
                };
            }
        }

        /// <summary>
        /// Maps each source instruction type to its target type. Several source pairs collapse into
        /// one target, and NewBit tells them apart: ADDAR and ADDRA both become ADDAR, and RSUBAR
        /// and RSUBRA both become SUBAR.
        /// </summary>
        private static IrType NewIrType(IInstruction instruction)
        {
            switch (instruction.IrType)
            {
                // Types without operands mostly keep their type; STOP becomes SLEEP and RETURN
                // becomes RET.
                case IrType.DW: return IrType.DW;
                case IrType.NOP: return IrType.NOP;
                case IrType.STOP: return IrType.SLEEP;
                case IrType.CLRWDT: return IrType.CLRWDT;
                case IrType.RETURN: return IrType.RET;
                case IrType.RETIE: return IrType.RETIE;
                case IrType.DAA: return IrType.DAA;

                // In the move group the names shift: MOVRA becomes MOVAR, while MOVAR and MOVR
                // both become MOVR.
                case IrType.MOVRA: return IrType.MOVAR;
                case IrType.MOVAR: return IrType.MOVR;
                case IrType.MOVR: return IrType.MOVR;
                case IrType.CLRA: return IrType.CLRA;
                case IrType.CLRR: return IrType.CLRR;

                case IrType.ADDAR: return IrType.ADDAR;
                case IrType.ADDRA: return IrType.ADDAR;
                case IrType.RSUBAR: return IrType.SUBAR;
                case IrType.RSUBRA: return IrType.SUBAR;
                case IrType.INCAR: return IrType.INCR;
                case IrType.INCR: return IrType.INCR;
                case IrType.DECAR: return IrType.DECR;
                case IrType.DECR: return IrType.DECR;
                case IrType.COMAR: return IrType.COMR;
                case IrType.COMR: return IrType.COMR;
                case IrType.ANDAR: return IrType.ANDAR;
                case IrType.ANDRA: return IrType.ANDAR;
                case IrType.ORAR: return IrType.IORAR;
                case IrType.ORRA: return IrType.IORAR;
                case IrType.XORAR: return IrType.XORAR;
                case IrType.XORRA: return IrType.XORAR;
                case IrType.RRAR: return IrType.RRR;
                case IrType.RRR: return IrType.RRR;
                case IrType.RLAR: return IrType.RLR;
                case IrType.RLR: return IrType.RLR;
                case IrType.SWAPAR: return IrType.SWAPR;
                case IrType.SWAPR: return IrType.SWAPR;
                // JZAR and JZR both become INCRSZ, and DJZAR and DJZR both become DECRSZ, again
                // separated only by NewBit.
                case IrType.JZAR: return IrType.INCRSZ;
                case IrType.JZR: return IrType.INCRSZ;
                case IrType.DJZAR: return IrType.DECRSZ;
                case IrType.DJZR: return IrType.DECRSZ;

                case IrType.RETAI: return IrType.RETIA;
                case IrType.MOVAI: return IrType.MOVIA;
                case IrType.ANDAI: return IrType.ANDIA;
                case IrType.ORAI: return IrType.IORIA;
                case IrType.XORAI: return IrType.XORIA;
                case IrType.ADDAI: return IrType.ADDIA;
                case IrType.ISUBAI: return IrType.SUBIA;

                // Short CALL and GOTO are rewritten to their long forms, LCALL and LGOTO.
                case IrType.CALL: return IrType.LCALL;
                case IrType.GOTO: return IrType.LGOTO;

                case IrType.ADCAR: return IrType.ADCAR;
                case IrType.ADCRA: return IrType.ADCAR;
                case IrType.RSBCAR: return IrType.SBCAR;
                case IrType.RSBCRA: return IrType.SBCAR;
                // The four bit instructions change type only; their bit number is carried over
                // separately by NewBit.
                case IrType.JBSET: return IrType.BTRSS;
                case IrType.JBCLR: return IrType.BTRSC;
                case IrType.BSET: return IrType.BSR;
                case IrType.BCLR: return IrType.BCR;
                case IrType.DSA: return IrType.DSA;
                // Any type not listed maps to NOP, including the targets LCALL, LGOTO and RETIA
                // themselves. A new source type therefore needs a case here, or it is rewritten to
                // NOP.
                default:
                    return IrType.NOP;
            }
        }

        /// <summary>
        /// Gives the new bit for each instruction, or null when the type has none. For each pair
        /// that NewIrType merges, the first form gets 0 and its partner gets 1; for example, INCAR
        /// gives 0 and INCR gives 1, and both become INCR. MOVRA and CLRR fall through to null even
        /// though they have a rule and a new type.
        /// </summary>
        private static byte? NewBit(IInstruction instruction)
        {
            switch (instruction.IrType)
            {
                case IrType.MOVAR: return 0;
                case IrType.MOVR: return 1;

                case IrType.ADDAR: return 0;
                case IrType.ADDRA: return 1;
                case IrType.RSUBAR: return 0;
                case IrType.RSUBRA: return 1;
                case IrType.INCAR: return 0;
                case IrType.INCR: return 1;
                case IrType.DECAR: return 0;
                case IrType.DECR: return 1;
                case IrType.COMAR: return 0;
                case IrType.COMR: return 1;
                case IrType.ANDAR: return 0;
                case IrType.ANDRA: return 1;
                case IrType.ORAR: return 0;
                case IrType.ORRA: return 1;
                case IrType.XORAR: return 0;
                case IrType.XORRA: return 1;
                case IrType.RRAR: return 0;
                case IrType.RRR: return 1;
                case IrType.RLAR: return 0;
                case IrType.RLR: return 1;
                case IrType.SWAPAR: return 0;
                case IrType.SWAPR: return 1;
                case IrType.JZAR: return 0;
                case IrType.JZR: return 1;
                case IrType.DJZAR: return 0;
                case IrType.DJZR: return 1;

                case IrType.ADCAR: return 0;
                case IrType.ADCRA: return 1;
                case IrType.RSBCAR: return 0;
                case IrType.RSBCRA: return 1;
                // Bit operations copy the instruction's own bit number instead of a fixed 0 or 1.
                case IrType.JBSET: return instruction.Bit;
                case IrType.JBCLR: return instruction.Bit;
                case IrType.BSET: return instruction.Bit;
                case IrType.BCLR: return instruction.Bit;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds a new rule table on every call, keyed by source IrType. Types without a register
        /// operand get Rule_Normal_New(0xFF), and DSA gets its own rule. Every type with a register
        /// operand, including the bit operations, gets Rule_Change_Sinomcu_R bound to this body and
        /// config, while GOTO and CALL get dedicated rules. Types absent here, such as LCALL and
        /// LGOTO, have no entry.
        /// </summary>
        protected override Dictionary<IrType, IConvertRule> ConvertInstructionRuleCollection(ConvertConfig config)
        {
            // The collection initializer calls Add for each entry, so listing one IrType twice
            // throws an ArgumentException when the table is built.
            return new Dictionary<IrType, IConvertRule>()
            {
                #region 无块的指令
                {IrType.NOP, new Rule_Normal_New(0xFF)},
                {IrType.STOP, new Rule_Normal_New(0xFF)},
                {IrType.CLRWDT, new Rule_Normal_New(0xFF)},
                {IrType.RETURN, new Rule_Normal_New(0xFF)},
                {IrType.RETIE, new Rule_Normal_New(0xFF)},
                {IrType.DAA, new Rule_Normal_New(0xFF)},
                {IrType.DSA, new Rule_Sinomcu_DSA(RegisterStatus, Config)},
                {IrType.CLRA, new Rule_Normal_New(0xFF)},
                {IrType.RETAI, new Rule_Normal_New(0xFF)},
                {IrType.MOVAI, new Rule_Normal_New(0xFF)},
                {IrType.ANDAI, new Rule_Normal_New(0xFF)},
                {IrType.ORAI, new Rule_Normal_New(0xFF)},
                {IrType.XORAI, new Rule_Normal_New(0xFF)},
                {IrType.ADDAI, new Rule_Normal_New(0xFF)},
                {IrType.ISUBAI, new Rule_Normal_New(0xFF)},
                {IrType.DW, new Rule_Normal_New(0xFF)},
                #endregion
                {IrType.MOVRA, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.MOVAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.MOVR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.CLRR, new Rule_Change_Sinomcu_R(this, config)},


                {IrType.ADDAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.ADDRA, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.RSUBAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.RSUBRA, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.INCAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.INCR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.DECAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.DECR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.COMAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.COMR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.ANDAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.ANDRA, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.ORAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.ORRA, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.XORAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.XORRA, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.RRAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.RRR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.RLAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.RLR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.SWAPAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.SWAPR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.JZAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.JZR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.DJZAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.DJZR, new Rule_Change_Sinomcu_R(this, config)},


                {IrType.ADCAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.ADCRA, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.RSBCAR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.RSBCRA, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.JBSET, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.JBCLR, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.BSET, new Rule_Change_Sinomcu_R(this, config)},
                {IrType.BCLR, new Rule_Change_Sinomcu_R(this, config)},


                {IrType.GOTO, new Rule_Sinomcu_GOTO()},
                {IrType.CALL, new Rule_Sinomcu_CALL()},
            };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        protected AbstractSinomcuBody()
        {

        }
    }

    /// <summary>
    /// 标注的30P6030IC
    /// </summary>
    internal class MC30P6030:AbstractSinomcuBody
    {
        /// <summary>
        /// Chooses the register conversion definition by MaskRomId. Several ids share one
        /// definition class, yet each entry is a separate instance built from the same
        /// MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections
        {
            get
            {
                // The dictionary and all its definitions are recreated on every read of the
                // property, so nothing built here is shared between reads, and adding an id twice
                // would throw on Add.
                return new Dictionary<MaskRomId, AbstractConversionDefinition>
                {
                    {MaskRomId.NY8A050D_3, new MC30P6030_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A050D_B, new MC30P6030_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A050D_D, new MC30P6030_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051A_3, new MC30P6030_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051A_7, new MC30P6030_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051C_7, new MC30P6030_NY8A051C(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051A_D, new MC30P6030_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051A_B, new MC30P6030_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051F_4, new MC30P6030_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051A_A, new MC30P6030_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051H_5, new MC30P6030_NY8A051H(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051H_D, new MC30P6030_NY8A051H(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051H_E, new MC30P6030_NY8A051H(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051H_F, new MC30P6030_NY8A051H(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A051H_G, new MC30P6030_NY8A051H(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A052E_A, new MC30P6030_NY8A052E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A053A_1, new MC30P6030_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A053A_5, new MC30P6030_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A053A_E, new MC30P6030_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A053E_F, new MC30P6030_NY8A053E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A054A_7, new MC30P6030_NY8A054A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A054D_9, new MC30P6030_NY8A054D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A054E_E, new MC30P6030_NY8A054E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A054E_S, new MC30P6030_NY8A054E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.NY8A056A_2, new MC30P6030_NY8A056A(MoveRegisterTable, RegisterStatus, Config)}
                };
            }
        }
    }
}

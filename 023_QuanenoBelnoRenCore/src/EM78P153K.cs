/*
 * Converts a list of instructions from one opcode set to another for each MaskRomId listed below.
 * ConvertAction tags every instruction with a target opcode and a one-bit selector from two lookup
 * switches, runs the per-opcode rule check, and only then hands the list to BaseConvertAction.
 * Paired source forms that differ only in the A or R placement collapse to one target opcode and
 * are told apart by NewBit. JumpAddressChange later builds an output instruction from those two
 * tagged values. The rule table, the register-rule table and MoveIr are rebuilt on every read.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin;
using Quaneno.BelnoRen.Core.Rule;
using Quaneno.BelnoRen.Core.Collection;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Supplies the opcode maps, per-opcode rules and per-MaskRomId register definitions that the
    /// AbstractElanBody overrides expose for this source type.
    /// </summary>
    internal class EM78P153K : AbstractElanBody
    {
        /// <summary>
        /// Fails fast: the first instruction whose rule's Excuse returns false makes the method
        /// return false before BaseConvertAction runs. Instructions after it are never tagged, so
        /// their NewIrType and NewBit keep whatever values they already had.
        /// </summary>
        protected override bool ConvertAction(Instructions instructions, Boolean isLongAddress , MaskRomId id)
        {            
            foreach (Instruction i in instructions)
            {
                // Both values are set before the rule check so that a rule's Excuse can already
                // read the mapped opcode and bit; a type with no case in a switch gets null.
                i.NewIrType = NewIrType(i);
                i.NewBit    = NewBit(i);

                // A source type with no entry in InstructionCollection is not checked here and
                // goes straight on to BaseConvertAction.
                if (base.InstructionCollection.ContainsKey(i.IrType) && !base.InstructionCollection[i.IrType].Excuse(i))
                    return false;
            }

            // isLongAddress and id are not read in this method; they are only passed on.
            return BaseConvertAction(instructions,isLongAddress ,id);
        }

        #region NewIrType
        /// <summary>
        /// Maps each source opcode to its target opcode. Some are renamed only, such as SLEP to
        /// SLEEP and WDTC to CLRWDT, and some keep their name, such as DW and NOP. Pairs such as
        /// INC_R and INCA_R, or ADD_R_A and ADD_A_R, map to a single target (INCR, ADDAR) and rely
        /// on NewBit to keep them apart.
        /// </summary>
        private static IrType? NewIrType(IInstruction instruction)
        {
            switch (instruction.IrType)
            {
                case IrType.DW: return IrType.DW;
                case IrType.NOP: return IrType.NOP;
                case IrType.SLEP: return IrType.SLEEP;
                case IrType.WDTC: return IrType.CLRWDT;
                case IrType.CONTW: return IrType.T0MD;
                case IrType.ENI: return IrType.ENI;
                case IrType.IOR_R: return IrType.IOSTR;
                case IrType.RET: return IrType.RET;
                case IrType.RETI: return IrType.RETIE;
                case IrType.DAA: return IrType.DAA;
                case IrType.DISI: return IrType.DISI;
                case IrType.CONTR: return IrType.T0MDR;
                case IrType.IOW_R: return IrType.IOST;

                // MOV_R_A gets MOVAR and has no NewBit case, while MOV_R_R and MOV_A_R share MOVR
                // and differ only in NewBit (1 and 0).
                case IrType.MOV_R_A: return IrType.MOVAR;
                case IrType.MOV_R_R: return IrType.MOVR;
                case IrType.MOV_A_R: return IrType.MOVR;

                case IrType.CLRA: return IrType.CLRA;
                case IrType.INT: return IrType.INT;
                // INT and INT_ both become INT; neither has a NewBit case, so nothing in the
                // output tells them apart.
                case IrType.INT_: return IrType.INT;
                case IrType.CLR_R: return IrType.CLRR;

                case IrType.ADD_R_A: return IrType.ADDAR;
                case IrType.ADD_A_R: return IrType.ADDAR;
                case IrType.SUB_R_A: return IrType.SUBAR;
                case IrType.SUB_A_R: return IrType.SUBAR;

                case IrType.INC_R: return IrType.INCR;
                case IrType.INCA_R: return IrType.INCR;
                case IrType.DEC_R: return IrType.DECR;
                case IrType.DECA_R: return IrType.DECR;
                case IrType.COM_R: return IrType.COMR;
                case IrType.COMA_R: return IrType.COMR;

                case IrType.AND_R_A: return IrType.ANDAR;
                case IrType.AND_A_R: return IrType.ANDAR;
                case IrType.OR_R_A: return IrType.IORAR;
                case IrType.OR_A_R: return IrType.IORAR;
                case IrType.XOR_R_A: return IrType.XORAR;
                case IrType.XOR_A_R: return IrType.XORAR;

                case IrType.RRCA_R: return IrType.RRR;
                case IrType.RRC_R: return IrType.RRR;
                case IrType.RLCA_R: return IrType.RLR;
                case IrType.RLC_R: return IrType.RLR;

                case IrType.SWAP_R: return IrType.SWAPR;
                case IrType.SWAPA_R: return IrType.SWAPR;
                // The JZ pair maps to INCRSZ and the DJZ pair to DECRSZ, each pair again split by
                // NewBit.
                case IrType.JZA_R: return IrType.INCRSZ;
                case IrType.JZ_R: return IrType.INCRSZ;
                case IrType.DJZA_R: return IrType.DECRSZ;
                case IrType.DJZ_R: return IrType.DECRSZ;

                case IrType.RETL_K: return IrType.RETIA;

                case IrType.MOV_A_K: return IrType.MOVIA;
                case IrType.AND_A_K: return IrType.ANDIA;
                case IrType.OR_A_K: return IrType.IORIA;
                case IrType.XOR_A_K: return IrType.XORIA;
                case IrType.ADD_A_K: return IrType.ADDIA;
                case IrType.SUB_A_K: return IrType.SUBIA;

                // CALL_K and JMP_K map to LCALL and LGOTO, and MoveIr lists both these target
                // names and the source names.
                case IrType.CALL_K: return IrType.LCALL;
                case IrType.JMP_K: return IrType.LGOTO;

                // These four keep a bit operand; NewBit passes their Bit through instead of giving
                // a 0 or 1 selector.
                case IrType.JBS_R_B: return IrType.BTRSS;
                case IrType.JBC_R_B: return IrType.BTRSC;
                case IrType.BS_R_B: return IrType.BSR;
                case IrType.BC_R_B: return IrType.BCR;

                case IrType.TBL: return IrType.TBL;
                case IrType.BANK: return IrType.BANK;
            }
            // A type without a case falls through to null, and this includes the target names
            // themselves such as MOVR or LCALL. Running the map on an already mapped type
            // therefore gives null unless the type maps to itself, as DW or NOP do.
            return null;
        }
        #endregion

        #region NewBit
        /// <summary>
        /// Gives the selector that separates collapsed pairs. The form without A, or with R before
        /// A, gets 1, and the A form gets 0. For example, DEC_R becomes DECR with bit 1, and DECA_R
        /// becomes DECR with bit 0; likewise ADD_R_A gives ADDAR with 1 and ADD_A_R gives ADDAR
        /// with 0.
        /// </summary>
        private static Byte? NewBit(IInstruction instruction)
        {
            switch (instruction.IrType)
            {
                case IrType.MOV_R_R: return 1;
                case IrType.MOV_A_R: return 0;

                case IrType.ADD_R_A: return 1;
                case IrType.ADD_A_R: return 0;
                case IrType.SUB_R_A: return 1;
                case IrType.SUB_A_R: return 0;

                case IrType.INC_R: return 1;
                case IrType.INCA_R: return 0;
                case IrType.DEC_R: return 1;
                case IrType.DECA_R: return 0;
                case IrType.COM_R: return 1;
                case IrType.COMA_R: return 0;

                case IrType.AND_R_A: return 1;
                case IrType.AND_A_R: return 0;
                case IrType.OR_R_A: return 1;
                case IrType.OR_A_R: return 0;
                case IrType.XOR_R_A: return 1;
                case IrType.XOR_A_R: return 0;

                case IrType.RRC_R: return 1;
                case IrType.RRCA_R: return 0;
                case IrType.RLC_R: return 1;
                case IrType.RLCA_R: return 0;

                case IrType.SWAP_R: return 1;
                case IrType.SWAPA_R: return 0;
                case IrType.JZ_R: return 1;
                case IrType.JZA_R: return 0;
                case IrType.DJZ_R: return 1;
                case IrType.DJZA_R: return 0;

                // The instruction's own Bit value is returned unchanged, so for these opcodes
                // NewBit is not limited to 0 or 1.
                case IrType.JBS_R_B: return instruction.Bit;
                case IrType.JBC_R_B: return instruction.Bit;
                case IrType.BS_R_B: return instruction.Bit;
                case IrType.BC_R_B: return instruction.Bit;
            }
            // Opcodes that have only one form, such as CLR_R, MOV_R_A, CLRA and the immediate and
            // jump opcodes, get null here.
            return null;
        }
        #endregion

        /// <summary>
        /// Mixes source names (JMP_K, CALL_K, RETL_K, RETI) with target names (LCALL, LGOTO) and
        /// CALL and GOTO.
        /// </summary>
        protected override List<IrType> MoveIr
        {
            get
            {
                // A fresh list is built on every read, so a caller that changes the returned list
                // does not affect later reads.
                return new List<IrType> { IrType.JMP_K, IrType.CALL_K, IrType.RETL_K, IrType.RETI, IrType.CALL, IrType.GOTO, IrType.LCALL, IrType.LGOTO };
            }
        }

        /// <summary>
        /// Adds the mapped instruction to QuanenoInstructions, using its new opcode and bit
        /// together with its original register and constant. Any exception is turned into false, so
        /// the caller gets a failure result instead of an exception.
        /// </summary>
        protected internal override bool JumpAddressChange(Instruction instruction)
        {
            try
            {
                // NewIrType and NewBit are those set in ConvertAction's loop, and either one may
                // be null for a type without a case. Both are passed to Add as they are, and
                // anything Add throws becomes false through the catch below.
                instruction.QuanenoInstructions.Add(instruction.NewIrType, instruction.Register, instruction.Constant, instruction.NewBit, true, false);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps each supported MaskRomId to a register conversion definition. Several ids share one
        /// class, such as the three EM78P153K_NY8A050D ids, but each id gets its own instance, and
        /// all instances are built from the same MoveRegisterTable, RegisterStatus and Config. The
        /// dictionary is rebuilt on each read, and this table holds no definition for an id that is
        /// not listed.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections
        {
            get
            {
                return new Dictionary<MaskRomId, AbstractConversionDefinition>
                {
                    { MaskRomId.EM78P153K_NY8A050D_28DIP, new EM78P153K_NY8A050D(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A050D_28SOP, new EM78P153K_NY8A050D(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A050D_28TSSOP, new EM78P153K_NY8A050D(MoveRegisterTable, RegisterStatus, this.Config) },

                    { MaskRomId.EM78P153K_NY8A051A_8DIPA, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A051A_008MTP, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A051A_008MA, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A051A_016MHA, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A051A_016MTP, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A051A_016MHB, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A051A_024MHA, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A051A_024MTA, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A051A_024MTP, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A051A_031SSOP, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A051A_032TDFN, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A051A_32DIP, new EM78P153K_NY8A051A(MoveRegisterTable, RegisterStatus, this.Config) },

                    { MaskRomId.EM78P153K_NY8A052E_20DIP_300MIL_,      new EM78P153K_NY8A052E(MoveRegisterTable, RegisterStatus, this.Config) },

                    { MaskRomId.EM78P153K_NY8A053A_16,      new EM78P153K_NY8A053A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A053A_17,      new EM78P153K_NY8A053A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A053A_20,      new EM78P153K_NY8A053A(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A053A_26,      new EM78P153K_NY8A053A(MoveRegisterTable, RegisterStatus, this.Config) },

                    { MaskRomId.EM78P153K_NY8A054A_40PDIP,      new EM78P153K_NY8A054A(MoveRegisterTable, RegisterStatus, this.Config) },

                    { MaskRomId.EM78P153K_NY8A054D_28DIP,      new EM78P153K_NY8A054D(MoveRegisterTable, RegisterStatus, this.Config) },

                    { MaskRomId.EM78P153K_NY8A054E_1,      new EM78P153K_NY8A054E(MoveRegisterTable, RegisterStatus, this.Config) },
                    { MaskRomId.EM78P153K_NY8A054E_2,      new EM78P153K_NY8A054E(MoveRegisterTable, RegisterStatus, this.Config) },

                    { MaskRomId.EM78P153K_NY8A056A_28,      new EM78P153K_NY8A056A(MoveRegisterTable, RegisterStatus, this.Config) }
                };
            }
        }

        /// <summary>
        /// Pairs each source opcode with the rule that checks or converts it. Its keys are exactly
        /// the source types that NewIrType maps, so a new opcode needs an entry here and in
        /// NewIrType, and also in NewBit when it has a paired form or a bit. Rule_Change_Elan_F and
        /// Rule_Change_Elan_R receive this instance and config, and Rule_Elan_JUMP receives this
        /// instance. The remaining rules are built with no argument or with the constant 0xFF.
        /// </summary>
        protected override Dictionary<IrType, IConvertRule> ConvertInstructionRuleCollection(ConvertConfig config)
        {
            // A new dictionary with new rule instances is returned on each call, so rule objects
            // from different calls are never the same instance.
            return new Dictionary<IrType, IConvertRule>
            {
                //CONTW special process
                { IrType.CONTW, new Rule_Elan_CONTW() },
                { IrType.CONTR, new Rule_Elan_CONTR() },

                //前面7bit就是不作變化的IR

                //MSB,     隨意  NEW_IR
                { IrType.NOP, new Rule_Normal_New(0xFF) },
                { IrType.SLEP, new Rule_Normal_New(0xFF) },
                { IrType.WDTC, new Rule_Normal_New(0xFF) },
                { IrType.ENI, new Rule_Normal_New(0xFF) },
                { IrType.RET, new Rule_Normal_New(0xFF) },
                { IrType.RETI, new Rule_Normal_New(0xFF) },
                { IrType.DAA, new Rule_Normal_New(0xFF) },
                { IrType.DISI, new Rule_Normal_New(0xFF) },
                { IrType.CLRA, new Rule_Normal_New(0xFF) },
                { IrType.INT, new Rule_Normal_New(0xFF) },
                { IrType.INT_, new Rule_Normal_New(0xFF) },

                //IR,         1000 0000 K
                { IrType.RETL_K, new Rule_Normal_New(0xFF) },

                //IR,         1000 0000 K
                { IrType.MOV_A_K, new Rule_Normal_New(0xFF) },
                { IrType.AND_A_K, new Rule_Normal_New(0xFF) },
                { IrType.OR_A_K, new Rule_Normal_New(0xFF) },
                { IrType.XOR_A_K, new Rule_Normal_New(0xFF) },
                { IrType.ADD_A_K, new Rule_Normal_New(0xFF) },
                { IrType.SUB_A_K, new Rule_Normal_New(0xFF) },

                //隨意,       1000 0000 Q
                { IrType.DW,    new Rule_Normal_New(0xFF) },

                //0000 0000 F
                { IrType.IOR_R, new Rule_Change_Elan_F(this ,config) },
                { IrType.IOW_R, new Rule_Change_Elan_F(this ,config)},

                //前面4bit就是有不作變化的IR
                //0001 01x0 R,        W=?
                { IrType.MOV_R_A, new Rule_Change_Elan_R(this,config) },
                { IrType.MOV_R_R, new Rule_Change_Elan_R(this,config) },
                { IrType.MOV_A_R, new Rule_Change_Elan_R(this ,config)},

                //0001 1110 R, 0111  0000
                { IrType.CLR_R, new Rule_Change_Elan_R(this ,config) },

                //0011 00x0 R,      W=?
                { IrType.ADD_R_A, new Rule_Change_Elan_R(this ,config)},
                { IrType.ADD_A_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.SUB_R_A, new Rule_Change_Elan_R(this ,config)},
                { IrType.SUB_A_R, new Rule_Change_Elan_R(this ,config)},

                //前面5bit就是不作變化的IR,中間1bit是赋值的
                //0010 100b R,      b=1
                { IrType.INC_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.INCA_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.DEC_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.DECA_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.COM_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.COMA_R, new Rule_Change_Elan_R(this ,config)},

                //0010 111x R,      W=?
                { IrType.AND_R_A, new Rule_Change_Elan_R(this ,config)},
                { IrType.AND_A_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.OR_R_A, new Rule_Change_Elan_R(this ,config)},
                { IrType.OR_A_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.XOR_R_A, new Rule_Change_Elan_R(this ,config)},
                { IrType.XOR_A_R, new Rule_Change_Elan_R(this ,config)},

                { IrType.RRCA_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.RRC_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.RLCA_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.RLC_R, new Rule_Change_Elan_R(this ,config)},

                { IrType.SWAP_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.SWAPA_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.JZA_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.JZ_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.DJZA_R, new Rule_Change_Elan_R(this ,config)},
                { IrType.DJZ_R, new Rule_Change_Elan_R(this ,config)},

                { IrType.JBS_R_B, new Rule_Change_Elan_R(this ,config)},     //前8bit樣
                { IrType.JBC_R_B, new Rule_Change_Elan_R(this ,config)},     //可套用R
                { IrType.BS_R_B, new Rule_Change_Elan_R(this ,config)},      //IR的R Rule
                { IrType.BC_R_B, new Rule_Change_Elan_R(this ,config)},

                //Convert最後6bit
                { IrType.TBL, new Rule_Elan_TBL() }, 
                {IrType.BANK, new Rule_Elan_BANK()},

                //Jmp修正特例，10bit專用
                { IrType.CALL_K, new Rule_Elan_JUMP(this) },
                { IrType.JMP_K, new Rule_Elan_JUMP(this) }
            };

        }
    }
}

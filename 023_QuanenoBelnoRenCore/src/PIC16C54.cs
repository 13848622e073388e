/*
 * Converts a PIC16C54-style instruction stream for a target body. ConvertAction first assigns each
 * instruction its target instruction type and bit, and checks it against any rule held for its
 * source type. It stops at the first rule that rejects an instruction. Otherwise it hands the
 * whole list to BaseConvertAction with the target id. One table maps each source mnemonic to its
 * target mnemonic, a second supplies per-instruction rules, and a third picks a
 * register-conversion definition for each target mask ROM id.
 */
namespace Quaneno.BelnoRen.Core {
    using Rule;
    using Quaneno.Core;
    using Collection;
    using System.Collections.Generic;

    /// <summary>
    /// 該当型番:HT80C4854 
    /// 該当型番:HT80C3854
    /// Target IC QUANENO_PIC_Body_Define
    /// 該当IP:HT80C4854-MSKIP-0.8-SLD-CN1-GDS2 HT80C3854-MSKIP-0.9-SLD-CN1-GDS2
    /// </summary>
    internal class PIC16C54 : IcBody {
        /// <summary>
        /// Returns false as soon as one checked instruction fails, so later instructions in the
        /// list get no new type or bit and BaseConvertAction is never called.
        /// </summary>
        protected override bool ConvertAction(Instructions instructions, bool isLongAddress, MaskRomId id) {
            foreach (Instruction i in instructions) {
                // Instruction types outside the mapping get null here.
                i.NewIrType = NewIrType(i);
                // The bit operand is carried over unchanged for every instruction.
                i.NewBit = i.Bit;
                // Only instructions whose source type has an entry in InstructionCollection are
                // checked. Types without an entry pass without any check.
                if (InstructionCollection.ContainsKey(i.IrType) && (!(InstructionCollection[i.IrType].Excuse(i)))) {
                    return false;
                }
            }
            // Reached only when every checked instruction was accepted.
            return BaseConvertAction(instructions, isLongAddress, id);
        }

        /// <summary>
        /// Builds a new list on each read, holding the four types CALL, GOTO, LCALL and LGOTO.
        /// </summary>
        protected override List<IrType> MoveIr => new List<IrType>() { IrType.CALL, IrType.GOTO, IrType.LCALL, IrType.LGOTO };

        /// <summary>
        /// Maps a source instruction type to its target type. DW, NOP, SLEEP, CLRWDT, CALL and GOTO
        /// keep their type. The literal forms ending in LW become IA forms, for example MOVLW
        /// becomes MOVIA. The file-register forms become R or AR forms, for example ADDWF becomes
        /// ADDAR and INCFSZ becomes INCRSZ. The bit tests and sets become BTR or BR forms.
        /// </summary>
        protected virtual IrType? NewIrType(IInstruction instruction) {
            switch (instruction.IrType) {
                case IrType.DW:
                    return IrType.DW;
                case IrType.NOP:
                    return IrType.NOP;
                case IrType.SLEEP:
                    return IrType.SLEEP;
                case IrType.CLRWDT:
                    return IrType.CLRWDT;
                // OPTION and TRIS are the two mappings whose target names share no stem with the
                // source: they become T0MD and SFUN.
                case IrType.OPTION:
                    return IrType.T0MD;
                case IrType.IORLW:
                    return IrType.IORIA;
                case IrType.XORLW:
                    return IrType.XORIA;
                case IrType.TRIS:
                    return IrType.SFUN;
                case IrType.MOVWF:
                    return IrType.MOVAR;
                case IrType.MOVF:
                    return IrType.MOVR;
                case IrType.CLRW:
                    return IrType.CLRA;
                case IrType.CLRF:
                    return IrType.CLRR;
                case IrType.ADDWF:
                    return IrType.ADDAR;
                case IrType.SUBWF:
                    return IrType.SUBAR;
                case IrType.INCF:
                    return IrType.INCR;
                case IrType.DECF:
                    return IrType.DECR;
                case IrType.COMF:
                    return IrType.COMR;
                case IrType.ANDWF:
                    return IrType.ANDAR;
                case IrType.IORWF:
                    return IrType.IORAR;
                case IrType.XORWF:
                    return IrType.XORAR;
                case IrType.RRF:
                    return IrType.RRR;
                case IrType.RLF:
                    return IrType.RLR;
                case IrType.SWAPF:
                    return IrType.SWAPR;
                case IrType.INCFSZ:
                    return IrType.INCRSZ;
                case IrType.DECFSZ:
                    return IrType.DECRSZ;
                case IrType.RETLW:
                    return IrType.RETIA;
                case IrType.MOVLW:
                    return IrType.MOVIA;
                case IrType.ANDLW:
                    return IrType.ANDIA;
                case IrType.CALL:
                    return IrType.CALL;
                case IrType.GOTO:
                    return IrType.GOTO;
                case IrType.BTFSS:
                    return IrType.BTRSS;
                case IrType.BTFSC:
                    return IrType.BTRSC;
                case IrType.BSF:
                    return IrType.BSR;
                case IrType.BCF:
                    return IrType.BCR;
                // Any type not listed, including LCALL, LGOTO and T0MD itself, yields null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Selects the register-conversion definition by target mask ROM id. Fifteen ids use
        /// PIC16C54_NY8A051A. K1 uses the 052E variant; B, D2, F2 and L1 use the 053A variant; G,
        /// I, J and S use the 054A variant; and C1 uses the 056A variant. The dictionary and every
        /// definition are built anew on each read from the current MoveRegisterTable,
        /// RegisterStatus and Config. A repeated key would make the initializer throw.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<MaskRomId, AbstractConversionDefinition>() {
            {MaskRomId.NY8A051A_A, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_C, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_E, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_0, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_4, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_6, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_D, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_K, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_L, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_R, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_U, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_D1, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_E1, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_F1, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_G1, new PIC16C54_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_K1, new PIC16C54_NY8A052E(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_B, new PIC16C54_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_D2, new PIC16C54_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_F2, new PIC16C54_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_L1, new PIC16C54_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_G, new PIC16C54_NY8A054A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_I, new PIC16C54_NY8A054A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_J, new PIC16C54_NY8A054A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_S, new PIC16C54_NY8A054A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_C1, new PIC16C54_NY8A056A(MoveRegisterTable,RegisterStatus,Config)},
        };

        /// <summary>
        /// Convert Instruction Rules.
        /// </summary>
        protected override Dictionary<IrType, IConvertRule> ConvertInstructionRuleCollection(ConvertConfig config) {
            // Keys are source instruction types, except T0MD, which is a target type and shares
            // the T0MD rule with OPTION through a separate instance. Literal and no-operand
            // instructions use Rule_Normal_New(255). CALL and GOTO get their own rules. Every
            // file-register and bit instruction gets a Rule_Change_Microchip_R bound to this body,
            // and TRIS gets the S variant. All rules are created fresh on each call with the given
            // config, not the Config property.
            return new Dictionary<IrType, IConvertRule>() {
                {IrType.ANDLW, new Rule_Normal_New(255)},
                {IrType.CLRWDT, new Rule_Normal_New(255)},
                {IrType.IORLW, new Rule_Normal_New(255)},
                {IrType.MOVLW, new Rule_Normal_New(255)},
                {IrType.RETLW, new Rule_Normal_New(255)},
                {IrType.SLEEP, new Rule_Normal_New(255)},
                {IrType.XORLW, new Rule_Normal_New(255)},
                {IrType.NOP, new Rule_Normal_New(255)},
                {IrType.CLRW, new Rule_Normal_New(255)},
                {IrType.T0MD, new Rule_Microchip_T0MD(RegisterStatus, config)},
                {IrType.OPTION, new Rule_Microchip_T0MD(RegisterStatus, config)},
                {IrType.DW, new Rule_Normal_New(255)},
                {IrType.CALL, new Rule_Microchip_CALL()},
                {IrType.GOTO, new Rule_Microchip_GOTO()},
                {IrType.ADDWF, new Rule_Change_Microchip_R(this, config)},
                {IrType.ANDWF, new Rule_Change_Microchip_R(this, config)},
                {IrType.CLRF, new Rule_Change_Microchip_R(this, config)},
                {IrType.COMF, new Rule_Change_Microchip_R(this, config)},
                {IrType.DECF, new Rule_Change_Microchip_R(this, config)},
                {IrType.DECFSZ, new Rule_Change_Microchip_R(this, config)},
                {IrType.INCF, new Rule_Change_Microchip_R(this, config)},
                {IrType.INCFSZ, new Rule_Change_Microchip_R(this, config)},
                {IrType.IORWF, new Rule_Change_Microchip_R(this, config)},
                {IrType.MOVF, new Rule_Change_Microchip_R(this, config)},
                {IrType.MOVWF, new Rule_Change_Microchip_R(this, config)},
                {IrType.RLF, new Rule_Change_Microchip_R(this, config)},
                {IrType.RRF, new Rule_Change_Microchip_R(this, config)},
                {IrType.SUBWF, new Rule_Change_Microchip_R(this, config)},
                {IrType.SWAPF, new Rule_Change_Microchip_R(this, config)},
                {IrType.XORWF, new Rule_Change_Microchip_R(this, config)},
                {IrType.BCF, new Rule_Change_Microchip_R(this, config)},
                {IrType.BSF, new Rule_Change_Microchip_R(this, config)},
                {IrType.BTFSC, new Rule_Change_Microchip_R(this, config)},
                {IrType.BTFSS, new Rule_Change_Microchip_R(this, config)},
                {IrType.TRIS, new Rule_Change_Microchip_S(this, config)},
            };
        }
    }
}

/*
 * Sets up how MDT10P509 programs are converted: which target mask-ROM IDs are accepted, which
 * mnemonics count as moves of control, what each source mnemonic is renamed to, and which rule
 * checks each source instruction. ConvertAction goes through the instructions once. It stamps each
 * one with its renamed type and its copied bit value, then lets the rule registered for its source
 * type accept or reject it. The full list goes to BaseConvertAction only if no rule rejects. The
 * register-definition table and the move list are expression-bodied, so each read builds new
 * objects.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Tools;
using R = Quaneno.BelnoRen.Core.Rule;
using Quaneno.BelnoRen.Core.Collection;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Overrides the IcBody hooks so that the base conversion uses the tables and the mnemonic
    /// mapping defined in this class.
    /// </summary>
    internal class MDT10P509 : IcBody
    {
        /// <summary>
        /// Each read builds a new dictionary with new definition objects. All 25 target IDs map to
        /// MDT10P509_NY8A050D, built with the same move-register table, register status and Config,
        /// so choosing a different target ID does not change how registers are converted. Bare
        /// Config in the last five entries is the same property as this.Config.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<MaskRomId, AbstractConversionDefinition>
        {
            { MaskRomId.MDS32791 , new MDT10P509_NY8A050D (this.MoveRegisterTable, this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32801 , new MDT10P509_NY8A050D (this.MoveRegisterTable, this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32821 , new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,   this.Config )} ,
            { MaskRomId.MDS32768, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32772, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32774, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32781, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32787, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32788, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32794, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus, this.Config )} ,
            { MaskRomId.MDS32805, new MDT10P509_NY8A050D (this.MoveRegisterTable,this.RegisterStatus,   this.Config )} ,
            { MaskRomId.MDS32813, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus, this.Config )} ,
            { MaskRomId.MDS32814, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus, this.Config )} ,
            { MaskRomId.MDS32815, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus, this.Config )} ,
            { MaskRomId.MDS32816, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32810, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32769, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32773, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32782, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32789, new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  this.Config )} ,
            { MaskRomId.MDS32783 ,new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus, Config ) } ,
            { MaskRomId.MDS32785 ,new MDT10P509_NY8A050D (this.MoveRegisterTable, this.RegisterStatus, Config )} ,
            { MaskRomId.MDS32798 ,new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  Config )} ,
            { MaskRomId.MDS32819 ,new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus, Config )} ,
            { MaskRomId.MDS32770 ,new MDT10P509_NY8A050D (this.MoveRegisterTable,  this.RegisterStatus,  Config )} ,
        };

        /// <summary>
        /// Each read returns a new four-entry list, so a caller that changes it does not affect
        /// later reads.
        /// </summary>
        protected override List<IrType> MoveIr => new List<IrType>
        {
            IrType.CALL,
            IrType.GOTO,
            IrType.LCALL,
            IrType.LGOTO
        };

        /// <summary>
        /// Maps a source mnemonic to the target mnemonic it becomes. Many keep their name, such as
        /// NOP, SLEEP and INCR, while others are renamed, for example LDWI to MOVIA. Any type that
        /// is not listed returns null, and ConvertAction stores that null unchanged. The method is
        /// virtual, so a subclass can change the mapping without rewriting ConvertAction.
        /// </summary>
        protected virtual IrType? NewIrType(IInstruction instruction)
        {
            switch (instruction.IrType)
            {
                case IrType.DW:
                    return IrType.DW;
                case IrType.NOP:
                    return IrType.NOP;
                // Only the spelling differs here: CLRWT becomes CLRWDT.
                case IrType.CLRWT:
                    return IrType.CLRWDT;
                case IrType.SLEEP:
                    return IrType.SLEEP;
                // TMODE becomes T0MD. Its operand is checked separately by Rule_MiconDesign_T0MD.
                case IrType.TMODE:
                    return IrType.T0MD;
                case IrType.RET:
                    return IrType.RET;
                // CPIO becomes IOST and is the only instruction checked by Rule_Change_F rather
                // than Rule_Change_R.
                case IrType.CPIO:
                    return IrType.IOST;
                // STWR becomes MOVAR and LDR becomes MOVR.
                case IrType.STWR:
                    return IrType.MOVAR;
                case IrType.LDR:
                    return IrType.MOVR;
                case IrType.LDWI:
                    return IrType.MOVIA;
                case IrType.SWAPR:
                    return IrType.SWAPR;
                case IrType.INCR:
                    return IrType.INCR;
                case IrType.INCRSZ:
                    return IrType.INCRSZ;
                // Forms that use W take the A spelling on the target. ADDWR becomes ADDAR, and
                // SUBWR, ANDWR, IORWR and XORWR follow the same pattern, as do the immediate
                // forms, where WI becomes IA.
                case IrType.ADDWR:
                    return IrType.ADDAR;
                case IrType.SUBWR:
                    return IrType.SUBAR;
                case IrType.DECR:
                    return IrType.DECR;
                case IrType.DECRSZ:
                    return IrType.DECRSZ;
                case IrType.ANDWR:
                    return IrType.ANDAR;
                case IrType.ANDWI:
                    return IrType.ANDIA;
                case IrType.IORWR:
                    return IrType.IORAR;
                case IrType.IORWI:
                    return IrType.IORIA;
                case IrType.XORWR:
                    return IrType.XORAR;
                case IrType.XORWI:
                    return IrType.XORIA;
                case IrType.COMR:
                    return IrType.COMR;
                case IrType.RRR:
                    return IrType.RRR;
                case IrType.RLR:
                    return IrType.RLR;
                case IrType.CLRW:
                    return IrType.CLRA;
                case IrType.CLRR:
                    return IrType.CLRR;
                case IrType.BCR:
                    return IrType.BCR;
                case IrType.BSR:
                    return IrType.BSR;
                // BTSC becomes BTRSC and BTSS becomes BTRSS. The bit number is carried over
                // separately in ConvertAction.
                case IrType.BTSC:
                    return IrType.BTRSC;
                case IrType.BTSS:
                    return IrType.BTRSS;
                case IrType.LCALL:
                    return IrType.LCALL;
                case IrType.LJUMP:
                    return IrType.LJUMP;

                case IrType.CALL:
                    return IrType.CALL;
                // RTIW is mapped to RET, so RTIW and RET end up with the same target type even
                // though each is checked by its own rule.
                case IrType.RTIW:
                    return IrType.RET;
                case IrType.JUMP:
                    return IrType.JUMP;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns false as soon as a rule rejects an instruction. Instructions before that one
        /// already have NewIrType and NewBit set, and later ones do not. BaseConvertAction runs
        /// only when every checked instruction passes, and it receives isLongAddress and id
        /// unchanged.
        /// </summary>
        protected override bool ConvertAction(Instructions instructions, bool isLongAddress, MaskRomId id)
        {

            foreach (Instruction i in instructions)
            {
                // This is set before the rule runs, so the rule sees the mapped type. For example,
                // an LDWI instruction reaches its rule with NewIrType already set to MOVIA.
                i.NewIrType = NewIrType(i);
                // The bit operand is copied unchanged, so BCR, BSR, BTSC and BTSS keep the same
                // bit number on the target.
                i.NewBit = i.Bit;
                // If the source type has no entry in InstructionCollection, the instruction is not
                // checked and passes through, even when NewIrType came out null.
                if (InstructionCollection.ContainsKey(i.IrType))
                {
                    if (!InstructionCollection[i.IrType].Excuse(i)) { return false; }
                }
            }

            return BaseConvertAction( instructions,  isLongAddress,  id);
        }

        /// <summary>
        /// Built anew on each call from config. Immediate and operand-free instructions use
        /// Rule_Normal_New with the same argument 255. Register-operand instructions use
        /// Rule_Change_R, bound to this body and config.TargetIcBody. CALL and LCALL share the CALL
        /// rule, and JUMP and LJUMP share the GOTO rule. RTIW and TMODE get their own rules, and
        /// the TMODE rule also reads RegisterStatus.
        /// </summary>
        protected override Dictionary<IrType, R.IConvertRule> ConvertInstructionRuleCollection(ConvertConfig config) => new Dictionary<IrType, R.IConvertRule>
        {
            { IrType.ANDWI, new R.Rule_Normal_New(255)} ,
            { IrType.IORWI, new R.Rule_Normal_New(255)} ,
            { IrType.XORWI, new R.Rule_Normal_New(255)} ,
            { IrType.LDWI, new R.Rule_Normal_New(255)} ,
            { IrType.CLRW, new R.Rule_Normal_New(255)} ,
            { IrType.RET, new R.Rule_Normal_New(255)} ,
            { IrType.RTIW, new R.Rule_MiconDesign_RTIW()} ,

            { IrType.SLEEP, new R.Rule_Normal_New(255)} ,
            { IrType.NOP, new R.Rule_Normal_New(255)} ,

            { IrType.CLRWT, new R.Rule_Normal_New(255) },

            { IrType.TMODE, new R.Rule_MiconDesign_T0MD(RegisterStatus,config) },

            { IrType.DW, new R.Rule_Normal_New(255) },

            {IrType.CALL , new R.Rule_MiconDesign_CALL() },
            {IrType.JUMP , new R.Rule_MiconDesign_GOTO()},


            {IrType.LCALL , new R.Rule_MiconDesign_CALL() },
            {IrType.LJUMP , new R.Rule_MiconDesign_GOTO() },

            {IrType.CPIO , new R.Rule_Change_F(this,config.TargetIcBody)},
            
            {IrType.COMR , new R.Rule_Change_R(this,config.TargetIcBody) },
            {IrType.ADDWR , new R.Rule_Change_R(this,config.TargetIcBody) },
            {IrType.ANDWR , new R.Rule_Change_R(this,config.TargetIcBody) },
            {IrType.IORWR , new R.Rule_Change_R(this,config.TargetIcBody) },
            {IrType.XORWR , new R.Rule_Change_R(this,config.TargetIcBody) },
            
            { IrType.CLRR ,new R.Rule_Change_R(this,config.TargetIcBody)},

            { IrType.STWR , new R.Rule_Change_R(this,config.TargetIcBody)},
            { IrType.LDR , new R.Rule_Change_R (this,config.TargetIcBody)},
            { IrType.SWAPR , new R.Rule_Change_R(this,config.TargetIcBody)},
            { IrType.SUBWR , new R.Rule_Change_R(this,config.TargetIcBody)},
            { IrType.INCR , new R.Rule_Change_R (this,config.TargetIcBody)},
            { IrType.DECR , new R.Rule_Change_R (this,config.TargetIcBody)},
            { IrType.INCRSZ , new R.Rule_Change_R(this,config.TargetIcBody)},
            { IrType.DECRSZ , new R.Rule_Change_R(this,config.TargetIcBody)},
            { IrType.RRR , new R.Rule_Change_R (this,config.TargetIcBody)},
            { IrType.RLR , new R.Rule_Change_R (this,config.TargetIcBody)},
            { IrType.BCR , new R.Rule_Change_R (this,config.TargetIcBody)},
            { IrType.BSR , new R.Rule_Change_R(this, config.TargetIcBody)},
            { IrType.BTSC , new R.Rule_Change_R(this,config.TargetIcBody)},
            { IrType.BTSS , new R.Rule_Change_R(this,config.TargetIcBody)},

        };
    }
}

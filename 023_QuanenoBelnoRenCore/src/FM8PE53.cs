/*
 * Supplies one IcBody variant's instruction check and its conversion tables. ConvertAction asks
 * the InstructionCollection entry for each instruction's IrType whether it can take that
 * instruction, and it passes the batch to BaseConvertAction only when none refuse.
 * ConvertRegisterRuleCollections maps each MaskRomId to a register-conversion definition, and
 * ConvertInstructionRuleCollection maps each IrType to a rule. Both build new objects on every
 * access, so they share only the MoveRegisterTable, RegisterStatus and Config members handed to
 * the constructors.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// FM8PE54 and FM8PE55 derive from this class and replace only the register map, so this
    /// class's ConvertAction, MoveIr and instruction rules also apply to both of them.
    /// </summary>
    internal class FM8PE53 : IcBody
    {
        /// <summary>
        /// Returns false without calling BaseConvertAction when any checked instruction is refused.
        /// Otherwise it returns whatever BaseConvertAction gives for the same three arguments,
        /// which are passed through unchanged.
        /// </summary>
        protected override bool ConvertAction(Instructions instructions, bool isLongAddress, MaskRomId id)
        {
            // Instructions whose IrType has no InstructionCollection entry are filtered out, so
            // they never block conversion. An empty sequence makes Any false, so it falls through
            // to the base call. Any stops at the first false Excuse: for CALL then MOVR, if the
            // CALL entry returns false, Excuse is never called for MOVR and the method returns
            // false.
            if (instructions.Where(instruction => InstructionCollection.ContainsKey(instruction.IrType))
                            .Any(instruction => !InstructionCollection[instruction.IrType].Excuse(instruction)))
            {
                // 変換対象のアドレスに、変換できない命令があったら諦める
                return false;
            }
            // Reached only after every instruction that has an entry returned true from Excuse.
            return BaseConvertAction(instructions, isLongAddress, id);
        }

        /// <summary>
        /// Of these seven values, CALL, GOTO, FCALL and FGOTO have rules in
        /// ConvertInstructionRuleCollection, while RETI, LCALL and LGOTO have none there.
        /// </summary>
        protected override List<IrType> MoveIr
        {
            get
            {
                // A new list is returned on every read, so a caller that adds or removes items
                // changes only its own copy.
                return new List<IrType>
                { IrType.RETI, IrType.CALL, IrType.GOTO, IrType.FCALL, IrType.FGOTO, IrType.LCALL, IrType.LGOTO };
            }
        }
        /// <summary>
        /// Twenty-five ids share nine definition classes. NY8A050D, F and H use the 050D class, and
        /// eleven NY8A051 ids use the 051A class, while NY8A051D uses the 051C class. The four
        /// NY8A053 ids use 053A, NY8A054E and G use 054E, and the rest map to their same-named
        /// class.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections
        {
            get
            {
                // Each read builds fresh definitions from the current MoveRegisterTable,
                // RegisterStatus and Config. The collection initializer calls Add, so a repeated
                // key throws ArgumentException when this getter runs.
                return new Dictionary<MaskRomId, AbstractConversionDefinition>()
                {
                    { MaskRomId.NY8A050D  , new FM8PE53_NY8A050D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A050F  , new FM8PE53_NY8A050D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A050H  , new FM8PE53_NY8A050D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051A  , new FM8PE53_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051C  , new FM8PE53_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051D  , new FM8PE53_NY8A051C(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051F  , new FM8PE53_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051G  , new FM8PE53_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051J  , new FM8PE53_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051K  , new FM8PE53_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051N  , new FM8PE53_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051O  , new FM8PE53_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051P  , new FM8PE53_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051Q  , new FM8PE53_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051R  , new FM8PE53_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A052E  , new FM8PE53_NY8A052E(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053A  , new FM8PE53_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053C  , new FM8PE53_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053F  , new FM8PE53_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053H  , new FM8PE53_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054A  , new FM8PE53_NY8A054A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054D  , new FM8PE53_NY8A054D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054E  , new FM8PE53_NY8A054E(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054G  , new FM8PE53_NY8A054E(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A056A  , new FM8PE53_NY8A056A(MoveRegisterTable, RegisterStatus, Config)  },
                 };
            }
        }

        /// <summary>
        /// Every key gets its own rule instance, even where classes repeat, as with CALL and FCALL.
        /// Fourteen types use Rule_Normal(0xFF), the 22 register operations use
        /// Rule_Change_Feeling_R, and IOST and IOSTR use Rule_Change_Feeling_F. The R and F rules
        /// receive this instance and the config argument.
        /// </summary>
        protected override Dictionary<IrType, IConvertRule> ConvertInstructionRuleCollection(ConvertConfig config)
        {
            // DAS, BANK and PAGE take RegisterStatus and the Config member instead of the config
            // parameter. OPTION, RETURN, RETFIE and TBL take no arguments. A repeated IrType key
            // throws ArgumentException when the dictionary is built.
            return new Dictionary<IrType, IConvertRule>()
            {
                {IrType.NOP,    new Rule_Normal(0xFF)},
                {IrType.SLEEP,  new Rule_Normal(0xFF)},
                {IrType.CLRWDT, new Rule_Normal(0xFF)},
                {IrType.CLRA,   new Rule_Normal(0xFF)},
                {IrType.DAA,    new Rule_Normal(0xFF)},
                {IrType.INT,    new Rule_Normal(0xFF)},
                {IrType.RETIA,  new Rule_Normal(0xFF)},
                {IrType.MOVIA,  new Rule_Normal(0xFF)},
                {IrType.ANDIA,  new Rule_Normal(0xFF)},
                {IrType.IORIA,  new Rule_Normal(0xFF)},
                {IrType.XORIA,  new Rule_Normal(0xFF)},
                {IrType.ADDIA,  new Rule_Normal(0xFF)},
                {IrType.SUBIA,  new Rule_Normal(0xFF)},
                {IrType.DW,     new Rule_Normal(0xFF)},

                {IrType.CALL,   new Rule_Feeling_CALL() },
                {IrType.FCALL,  new Rule_Feeling_CALL() },
                {IrType.FGOTO,  new Rule_Feeling_GOTO() },
                {IrType.GOTO,   new Rule_Feeling_GOTO() },
                {IrType.IOST,   new Rule_Change_Feeling_F( this, config) },
                {IrType.IOSTR,  new Rule_Change_Feeling_F( this, config) },

                {IrType.MOVAR,  new Rule_Change_Feeling_R( this, config) },
                {IrType.CLRR,   new Rule_Change_Feeling_R( this, config) },
                {IrType.MOVR,   new Rule_Change_Feeling_R( this, config) },
                {IrType.ADDAR,  new Rule_Change_Feeling_R( this, config) },
                {IrType.SUBAR,  new Rule_Change_Feeling_R( this, config) },
                {IrType.INCR,   new Rule_Change_Feeling_R( this, config) },
                {IrType.DECR,   new Rule_Change_Feeling_R( this, config) },
                {IrType.COMR,   new Rule_Change_Feeling_R( this, config) },
                {IrType.ANDAR,  new Rule_Change_Feeling_R( this, config) },
                {IrType.IORAR,  new Rule_Change_Feeling_R( this, config) },
                {IrType.XORAR,  new Rule_Change_Feeling_R( this, config) },
                {IrType.RRR,    new Rule_Change_Feeling_R( this, config) },
                {IrType.RLR,    new Rule_Change_Feeling_R( this, config) },
                {IrType.SWAPR,  new Rule_Change_Feeling_R( this, config) },
                {IrType.INCRSZ, new Rule_Change_Feeling_R( this, config) },
                {IrType.DECRSZ, new Rule_Change_Feeling_R( this, config) },
                {IrType.ADCAR,  new Rule_Change_Feeling_R( this, config) },
                {IrType.SBCAR,  new Rule_Change_Feeling_R( this, config) },
                {IrType.BCR,    new Rule_Change_Feeling_R( this, config) },
                {IrType.BSR,    new Rule_Change_Feeling_R( this, config) },
                {IrType.BTRSC,  new Rule_Change_Feeling_R( this, config) },
                {IrType.BTRSS,  new Rule_Change_Feeling_R( this, config) },

                {IrType.OPTION, new Rule_Feeling_OPTION()},
                {IrType.RETURN, new Rule_Feeling_RETURN()},
                {IrType.RETFIE, new Rule_Feeling_RETFIE()},
                {IrType.DAS,    new Rule_Feeling_DAS(RegisterStatus, Config)},
                {IrType.TBL,    new Rule_Feeling_TBL()},
                {IrType.BANK,   new Rule_Feeling_BANK(RegisterStatus, Config)},
                {IrType.PAGE,   new Rule_Feeling_PAGE(RegisterStatus, Config)},
            };
        }
    }
}

/*
 * Defines the same three 16-entry register rule tables as FM8PE53_NY8A050D, keyed by R0_INDF
 * through RF_TRIMVALUE and built from the move table, status lists and config handed to
 * AbstractConversionDefinition. The only differences are three bytes in RegisterR: RC_TRISC and
 * RD_TRISD pass 0x3F instead of 0x37, and RF_TRIMVALUE passes 0xB7 instead of 0xFF. RegisterF and
 * RegisterS match the other file entry for entry. Every getter read returns a new dictionary with
 * new rule objects.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection {
    class FM8PE53_NY8A051A : AbstractConversionDefinition {
        /// <summary>
        /// Only forwards its arguments to the base constructor. The getters read them back as
        /// MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        internal FM8PE53_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) {
        }
        /// <summary>
        /// The layout matches FM8PE53_NY8A050D. Rule_Move_R is used for R5_PORTA and R7_PORTC only,
        /// and Rule_UnMove with fixed bytes is used for R0, R1, R2, R6, R9, RA and RB. The
        /// Rule_Feeling variants cover R3, R4, R8, RC, RD, RE and RF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR {
            get {
                // 0x3F differs from the 0x37 used in FM8PE53_NY8A050D only in bit 3 (0x08). 0xB7
                // differs from 0xFF in bits 6 and 3 (0xFF − 0xB7 = 0x48). R4_FSR is still the only
                // Rule_Feeling entry with the flag set to true.
                return new Dictionary<byte, IConvertRule>(){ 
                        { Register.R0_INDF,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                        { Register.R1_TMR0,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                        { Register.R2_PCL,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                        { Register.R3_STATUS,new Rule_Feeling_R3(RegisterStatus,Config,0x7F,false)},
                        { Register.R4_FSR,new Rule_Feeling_R4(RegisterStatus,Config,0xC0,true)},
                        { Register.R5_PORTA,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R6_PORTB, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                        { Register.R7_PORTC,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R8_PIR1,new Rule_Feeling_R8_First(RegisterStatus,Config) },
                        { Register.R9_PCLATH, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                        { Register.RA_INTCON, new Rule_UnMove(RegisterStatus, Config, 0x03) },
                        { Register.RB_ADCON0,new Rule_UnMove(RegisterStatus,Config,0xF0)},
                        { Register.RC_TRISC,new Rule_Feeling_RC(RegisterStatus,Config,0x3F,false)},
                        { Register.RD_TRISD,new Rule_Feeling_RD(RegisterStatus,Config,0x3F,false)},
                        { Register.RE_IOCB,new Rule_Feeling_RE_First(RegisterStatus,Config) },
                        { Register.RF_TRIMVALUE,new Rule_Feeling_RF(RegisterStatus,Config,0xB7,false)}        
                };
            }
        }

        /// <summary>
        /// Identical to the F table of FM8PE53_NY8A050D. Every register gets Rule_Move_F except
        /// R3_STATUS, which gets Rule_Feeling_F3, and R6_PORTB, which stays Rule_UnMove with 0xFF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF {
            get {
                return new Dictionary<byte, IConvertRule>(){ 
                        { Register.R0_INDF,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R1_TMR0,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R2_PCL,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R3_STATUS,new Rule_Feeling_F3(RegisterStatus,Config)},
                        { Register.R4_FSR,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R5_PORTA,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R6_PORTB, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                        { Register.R7_PORTC,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R8_PIR1,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R9_PCLATH,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RA_INTCON,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RB_ADCON0,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RC_TRISC,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RD_TRISD,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RE_IOCB,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RF_TRIMVALUE ,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                };
            }
        }

        /// <summary>
        /// Identical to the S table of FM8PE53_NY8A050D. All 16 registers, R6_PORTB included, get
        /// Rule_Move_S built from MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS {
            get {
                // Since each read builds new rule objects, a caller that reads the table once and
                // keeps it holds its own instances. Those instances still share the same
                // RegisterStatus and MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>(){ 
                        { Register.R0_INDF,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R1_TMR0,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R2_PCL,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R3_STATUS,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R4_FSR,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R5_PORTA,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R6_PORTB, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                        { Register.R7_PORTC,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R8_PIR1,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.R9_PCLATH,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RA_INTCON,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RB_ADCON0,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RC_TRISC,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RD_TRISD,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RE_IOCB,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                        { Register.RF_TRIMVALUE ,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                };
            }
        }

    }
}
